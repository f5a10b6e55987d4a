using System;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Management;
using System.Runtime;


namespace SyteFen
{
	/// <summary>
	/// file and directory operations
	/// </summary>
	public class FileManager : System.MarshalByRefObject
	{
		private string	pathToMonitor						= null;

		public FileManager()
		{
        }

        public static String _(string str)
        {
            return str;
        }

		/// <summary>
		/// copies one directory to another
		/// </summary>
		/// <param name="strSourceDir">Source Directory</param>
		/// <param name="strDestDir">Destination Directory</param>
		public void XcopyDir(string strSourceDir, string strDestDir)
        {
            // UNC paths on "localhost" become local paths: the prefix "\\localhost\" is 12
            // characters, so "\\localhost\C:\data" becomes "C:\data". Other UNC paths get every
            // ':' turned into '$', so "\\srv\C:\data" becomes "\\srv\C$\data". A null path throws
            // here.
            strSourceDir = ConvertRemotePath(strSourceDir);
            if (!Directory.Exists(strSourceDir))
			{
				throw	new	System.IO.FileNotFoundException(string.Format(_("MSGID_WVH_19676CF0"), strSourceDir), strSourceDir);
			}
            // The destination is always deleted first, so anything already in it is lost.
            // DeleteDir ignores failures, so a missing destination is fine.
            DeleteDir(strDestDir);
			if (!Directory.Exists(strDestDir))
			{
				CreateDir(strDestDir);
			}

			/// Copies files in Source directory to destimation directory
			string[] Files = Directory.GetFiles(strSourceDir);
			foreach (string Filename in Files)
			{
				FileInfo fi = new FileInfo(Filename);
				string destFile = strDestDir + "\\" + fi.Name;
                // File.Copy does not overwrite, so this relies on the destination having just been
                // emptied.
                CopyFile(Filename, destFile);
			}


			/// Copies all sub directory files recursively
			string[] SubDirs = Directory.GetDirectories(strSourceDir);
			foreach (string subdir in SubDirs)
			{
				DirectoryInfo di = new DirectoryInfo(subdir);
				string destDir = strDestDir + "\\" + di.Name;
                XcopyDir(subdir, destDir);
        }
        }

		/// <summary>
		/// create a dir 
		/// </summary>
		/// <param name="strDir">dir to create</param>
		public void CreateDir(string strDir)
		{
			try
			{
				strDir	 = ConvertRemotePath(strDir);
				Directory.CreateDirectory(strDir);
			} 
			catch (Exception e) // Have to catch or else TestFramework hangs
            {
                // Only the message survives; the original exception type and stack are dropped.
                throw new Exception(String.Format(_("MSGID_651"), e.Message));
			}
		}

        /// <summary>
        /// Creates the file and copies the buffer contents to the created file.
        /// </summary>
        /// <param name="strFilePath"></param>
        /// <param name="Buffer"></param>
        public void CreateFile(String strFilePath, Byte[] Buffer)
        {
            try
            {
                strFilePath = ConvertRemotePath(strFilePath);

                // FileMode.Create truncates an existing file.
                FileStream oFileStream = new FileStream(strFilePath, FileMode.Create);
                oFileStream.Write(Buffer, 0, Buffer.Length);
                oFileStream.Close();
            }
            catch (Exception e) // Have to catch or else TestFramework hangs
            {
                throw new Exception(String.Format(_("MSGID_651"), e.Message));
            }
        }

		/// <summary>
		/// copies a file from src to dest
		/// </summary>
		/// <param name="strSrcFileName">source file name</param>
		/// <param name="strDesFileName">dest file name</param>
		public void CopyFile(string strSrcFileName, string strDesFileName)
		{
			try
			{
				strSrcFileName = ConvertRemotePath(strSrcFileName);
				strDesFileName = ConvertRemotePath(strDesFileName);
				File.Copy(strSrcFileName,strDesFileName);
			} 
			catch (Exception e) // Have to catch or else TestFramework hangs
            {
                throw new Exception(String.Format(_("MSGID_651"), e.Message));
			}
		}

		/// <summary>
		/// deletes a dir
		/// </summary>
		/// <param name="dirname">name of the directory</param>
		public void DeleteDir(string dirname)
		{
			try
			{
				dirname = ConvertRemotePath(dirname);
				Directory.Delete(dirname, true);
			}
			catch
			{
			}
		}

		/// <summary>
		/// delete dir's contents
		/// </summary>
		/// <param name="dirname">dirname whose contents must be deleted</param>
		/// <returns></returns>
		public bool DeleteDirContents(string dirname)
		{
			try
			{
				dirname				= ConvertRemotePath(dirname);
				DirectoryInfo diDir = new DirectoryInfo(dirname);

				// Each entry is deleted on its own, so one failure does not stop the rest.
				foreach (DirectoryInfo subDir in diDir.GetDirectories())
				{
					string pDir = subDir.FullName;

					try
					{
						Directory.Delete(pDir, true);
					}
					catch
					{
					}
				}

				foreach (FileInfo file in diDir.GetFiles())
				{
					string pName = file.FullName;

					try
					{
						File.Delete(pName);
					}
					catch
					{
					}
				}
			}
			catch
			{
				// Failure is never reported: the result is true even when the directory cannot be
				// read.
				return true;
			}

			return true;
		}



		/// <summary>
		/// Create a share 
		/// </summary>
		/// <param name="server">server name</param>
		/// <param name="dirname">directory name</param>
		/// <param name="sharename">share name</param>
		/// <param name="security">securtiy</param>
		public void CreateShare(string server, string dirname, string sharename, ManagementClass security)
		{
			ManagementClass mc = new ManagementClass("\\\\" + server + "\\root\\cimv2", "Win32_Share", null);
			ManagementBaseObject inParams = mc.GetMethodParameters("Create");
			inParams["Name"]	= sharename;
			inParams["Path"]	= dirname;
			// Win32_Share type 0 is a disk drive share. The path is taken as given, relative to
			// the target server, and is not passed through ConvertRemotePath.
			inParams["Type"]	= 0;
			inParams["Access"]	= security;
			ManagementBaseObject inParam = mc.InvokeMethod("Create", inParams, null);

			uint ret = (uint)inParam.Properties["ReturnValue"].Value;

			if (ret != 0)
			{
				throw new Exception(_("MSGID_WVH_E88A239"));
			}

			mc.Dispose();
		}



        public string ConvertRemotePath(string dir)
        {
            if (dir.StartsWith("\\\\localhost\\"))
            {
                dir = dir.Remove(0, 12);
            }
            else if (dir.StartsWith("\\\\"))
            {
                dir = dir.Replace(':', '$');
            }
			return dir;
		}

		/// <summary>
		/// determines whether a dir exists
		/// </summary>
		/// <param name="strDir">dir name</param>
		/// <returns>true if exists, false otherwise</returns>
		public bool ExistsDir(string strDir)
		{
			strDir = ConvertRemotePath(strDir);
			return Directory.Exists(strDir);
		}

		/// <summary>
		/// determines whether a file exists
		/// </summary>
		/// <param name="strFile">file name</param>
		/// <returns>true if exists, false otherwise</returns>
		public bool ExistsFile(string strFile)
		{
			strFile = ConvertRemotePath(strFile);
			return File.Exists(strFile);
		}



		#region DirSizeCheckingFns

		/// <summary>
		/// pathToMonitor is instance state that every recursive call overwrites, so one FileManager
		/// must not size two trees at once. A null argument reuses whatever path was stored last.
		/// </summary>
		public long GetDirectorySize( FileSystemInfo fsInfo )
		{
			if( null != fsInfo )
			{
				pathToMonitor = fsInfo.FullName;
			}
			
			// This check is outside the try, so a missing directory throws instead of returning
			// -1.
			if (Directory.Exists (pathToMonitor) == false)
			{
				throw new Exception(String.Format(_("Specified directory \"{0}\" doesnot exists."),pathToMonitor));
			}

			DirectoryInfo	dirInfo			 = null;
			FileSystemInfo[] fsInfoArray	 = null;
			long			 ret_val		 = 0;
			try
			{
				dirInfo						 = new DirectoryInfo(pathToMonitor);
				fsInfoArray					 = dirInfo.GetFileSystemInfos();				
				ret_val						 = 0;
				foreach (FileSystemInfo cfsInfo in fsInfoArray)
				{
					// An entry without the Directory attribute bit is treated as a file.
					if ((((int)(cfsInfo.Attributes)) & ((int)(FileAttributes.Directory))) <= 0)
					{
						ret_val	+=	((FileInfo)cfsInfo).Length;
					}
					else
					{
						// This name is skipped at any depth, not just at a volume root.
						if (cfsInfo.Name == "System Volume Information")
							continue;
						ret_val				+= GetDirectorySize(cfsInfo);
					}
				}
			}
			catch(Exception)
			{
				// Any failure while enumerating this level makes its result -1.
				ret_val = -1;
			}
			return ret_val;
		}
		public long GetDirectorySize(String orgPath)
		{
			// Only the empty string is rejected here; null reaches Directory.Exists and then
			// throws.
			if (orgPath == "")
			{
				return -1;
			}
			pathToMonitor		 = orgPath;
			return GetDirectorySize((FileSystemInfo)null);
		}


		#endregion DirSizeChecking Fns

	}
}
