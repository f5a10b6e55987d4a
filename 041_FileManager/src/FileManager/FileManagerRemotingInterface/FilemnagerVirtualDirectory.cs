using System;
using System.DirectoryServices;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using Microsoft.Win32;
using Minonex.WVH;

namespace Minonex.Remoting.FileManager
{
	/// <summary>
	/// Location of the file manager web folder.
	/// </summary>
	public class FilemnagerVirtualDirectory
	{
		//
		// This stores location of the FMWeb directory.  We
		// look by default where the SDP installed it.
		//
		private static string installPath = null;
		public static string InstallPath
		{
			get
			{
				if (Constants.APPLIANCE_MODE)
				{
					if (installPath != null) //hope the paths are all valid
						return installPath;
					else
						return GetFMWebPath();
				}
				else
				{
					// With SystemDrive "C:" this yields "C:\FMWeb".
					String s = Environment.GetEnvironmentVariable("SystemDrive");
					s += @"\FMWeb";
					return s;
				}
			}
		}
		//
		// The registry is preferred over the IIS metabase to determine where FMWeb is installed.
		//
		private static String GetFMWebPath()
		{
			try
			{
				RegistryKey HKLMkey = Registry.LocalMachine;
				RegistryKey SDPKKey = HKLMkey.OpenSubKey(Constants.SDPKEY);
				String[] names = SDPKKey != null ? SDPKKey.GetValueNames() : new String[0];
				foreach (String s in names)
				{
					if (s.Equals("InstallPath"))
					{
						// The registry value is joined without a separator, so it must end in a
						// backslash, e.g. "D:\SDP\" gives "D:\SDP\cp\admin\...\FMWeb".
						installPath = SDPKKey.GetValue(s).ToString() + @"cp\admin\siteadmin\ServiceComponents\FileManager\FMWeb";
					}
				}
				// The IIS metabase is read only when the registry key or its InstallPath value is
				// absent.
				if (installPath == null)
				{
					DirectoryEntry dir = new DirectoryEntry("IIS://localhost/w3svc/1/ROOT/FMWeb");
					installPath = (String)dir.Invoke("Get", new object[] { "Path" });
				}
				return installPath;
			}
			catch(System.Exception)
			{
				// Any registry or IIS error surfaces as this one message; the inner exception is
				// not kept.
				throw new System.Exception(_("MSGID_WVH_317CC7EE"));
			}
		}
		public static string _(string str)
		{
			return str;
		}
		public static string VDName
		{
			get
			{
				return "FMWeb";
			}
		}
	}
}
