using Minonex.CP;
using Minonex.WVH.ServiceFrontendPlugin;
using LanmeFen.WVH;
using Minonex.WVH.Interfaces.BasicServices.file;

namespace Minonex.Services.msftpsvc
{
	public class MsFtpSvcVSCBackend : VirtualServiceComponentBackendWrapper 
	{
		
		public MSFTPVSCConfig Config = null;


		/// <summary>
		/// Get Log file of MSFTP service 
		/// </summary>
		/// <returns> URL to view log</returns>

		public string GetLogFileURL()
		{
			return (string) Invoke("GetViewLogURL");
		}

		/// <summary>
		/// GetUserDiskUsage
		/// </summary>
		public EDictionary GetUserDiskUsage()
		{
			return (EDictionary)Invoke("GetUserDiskUsage", null);
		}


		/// <summary>
		/// Create a Virtual Directory with the given parameters
		/// </summary>
		public void CreateVirtualDirectory(EDictionary ed)
		{
			object[] args = new object[1];
			args[0] = ed;
			Invoke("CreateVirtualDirectory", args);
		}


		/// <summary>
		/// Set Virtual Directory Physical Path
		/// </summary>
		/// <param name="vDirInfo">MetaProperties</param>
		public void SetVirtualDirectoryPath(EDictionary vDirInfo)
		{
			object[] args = new object[1];
			args[0] = vDirInfo;
			Invoke("SetVirtualDirectoryPath", args);
		}
		

		/// <summary>
		/// Get VirtualDirectory path for the given paths
		/// </summary>
		public VirtualDirectoryInfo GetVirtualDirectoryPath(string parentPath, string vDirName)
		{
			object[] args = new object[2];
			args[0] = parentPath;
			args[1] = vDirName;
			return (VirtualDirectoryInfo) Invoke("GetVirtualDirectoryPath", args);
		}

			
		/// <summary>
		/// Removes the virtual directory.
		/// </summary>
		/// <param name="parentpath">Virtual Directory ParentPath</param>
		/// <param name="name">Virtual Directory Name</param>
		public void RemoveVirtualDirectory(string parentpath, string name)
		{
			object[] args = new object[2];
			args[0] = parentpath;
			args[1] = name;
			Invoke("RemoveVirtualDirectory", args);
		}

		/// <summary>
		/// List Virtual Directories with given path
		/// </summary>
		public EDictionary ListVirtualDirectory(string currdir)
		{
			object[] args = new object[1];
			args[0] = currdir;
			return (EDictionary) Invoke("ListVirtualDirectory", args);
		}


		/// <summary>
		/// Set ftp service log schedule for the given site.
		/// </summary>
		public void SetLogSchedule(int intSiteIndex, int intLogFilePeriod, int intFileSize)
		{
			Invoke("SetLogSchedule", intSiteIndex, intLogFilePeriod, intFileSize);
		}
		


		/// <summary>
		/// Get ftp service log schedule for the given site.
		/// </summary>
		/// <returns>Log Schedule for the given site</returns>
		public int GetLogSchedule(int intSiteIndex)
		{
			return (int) Invoke("GetLogSchedule", intSiteIndex);
		}

		
		/// <summary>
		/// Get ftp service log file size for the given site.
		/// </summary>
		/// <param name="intSiteIndex">the ftp site index</param>
		/// <returns>Log size for the given site</returns>
		public int GetLogFileSize(int intSiteIndex)
		{
			return (int) Invoke("GetLogFileSize", intSiteIndex);
		}
	}
}
