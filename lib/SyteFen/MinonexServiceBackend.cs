using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.DirectoryServices;
using System.IO;
using System.Management;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters.Soap;
using System.Security.Principal;
using System.ServiceProcess;
using System.Text;
using System.Threading;
using LanmeFen.Backend;
using Microsoft.Win32;
using Minonex.Stubs;
using Minonex.WVH;

namespace SyteFen
{
	/// <summary>
	/// The per-server agent: what a service plug-in or a remoting server asks of the machine it
	/// manages (IIS metabase, files and links, local users and groups, disk quotas, IP addresses,
	/// services, performance counters, programs). Created in-process in appliance mode, else reached
	/// at tcp://server:19638/MinonexServiceBackend. File-system members work on any host; the
	/// others call the Windows facility they stand for (ADSI, WMI, the LSA, the service control
	/// manager) and fail elsewhere with that facility's own error.
	/// </summary>
	public class MinonexServiceBackend : MarshalByRefObject, ServiceBackendInterface
	{
		private const string c_localhost = "localhost";

		private FileManager m_files = new FileManager();

		public MinonexServiceBackend()
		{
		}

		#region IIS metabase

		public void CreateMetaObject(string parentpath, string name, string schemaclass)
		{
			DirectoryEntry parent = new DirectoryEntry(parentpath);
			try
			{
				// The child exists only once committed; the parent is closed in the finally even
				// when Add throws.
				DirectoryEntry child = parent.Children.Add(name, schemaclass);
				child.CommitChanges();
				child.Close();
			}
			finally
			{
				parent.Close();
			}
		}

		public void RemoveMetaObject(string parentpath, string name, string schemaclass)
		{
			MetabaseManager.RemoveMetaObject(parentpath, name, schemaclass);
		}

		/// <summary>
		/// The names of the children of path whose metabase class is schemaclass (the class
		/// names are compared without case, as the metabase does).
		/// </summary>
		public ArrayList ListMetaObjects(string path, string schemaclass)
		{
			ArrayList names = new ArrayList();
			DirectoryEntry entry = new DirectoryEntry(path);
			try
			{
				// Every child is closed, matching or not; a path with no match gives an empty
				// list.
				foreach (DirectoryEntry child in entry.Children)
				{
					if (String.Compare(child.SchemaClassName, schemaclass, true) == 0)
					{
						names.Add(child.Name);
					}
					child.Close();
				}
			}
			finally
			{
				entry.Close();
			}
			return names;
		}

		public object GetProperty(string path, string property)
		{
			DirectoryEntry entry = new DirectoryEntry(path);
			try
			{
				return MetabaseManager.GetProperty(entry, property);
			}
			finally
			{
				entry.Close();
			}
		}

		public void SetProperty(string path, string property, object val)
		{
			DirectoryEntry entry = new DirectoryEntry(path);
			try
			{
				MetabaseManager.SetProperty(entry, property, val);
				// DirectoryEntry holds changes in its cache until CommitChanges writes them to the
				// metabase.
				entry.CommitChanges();
			}
			finally
			{
				entry.Close();
			}
		}

		public Hashtable GetMetaProperties(string path, string[] properties)
		{
			return MetabaseManager.GetMetaProperties(path, properties);
		}

		public void SetMetaProperties(string path, Hashtable properties)
		{
			MetabaseManager.SetMetaProperties(path, properties);
		}

		/// <summary>
		/// The values of a multi-string property (ServerBindings, HttpErrors...).
		/// </summary>
		public ArrayList GetMultiszProperty(string path, string property)
		{
			DirectoryEntry entry = new DirectoryEntry(path);
			try
			{
				return MetabaseManager.Bindings2ArrayList(entry, property);
			}
			finally
			{
				entry.Close();
			}
		}

		public void SetMultiszProperty(string path, string property, ArrayList values)
		{
			DirectoryEntry entry = new DirectoryEntry(path);
			try
			{
				MetabaseManager.ArrayList2Bindings(entry, values, property);
			}
			finally
			{
				entry.Close();
			}
		}

		public int FindAvailableSiteID(string service, string schemaclass)
		{
			return MetabaseManager.FindAvailableSiteID(c_localhost, service, schemaclass);
		}

		public void StartServiceInstance(string service, int index)
		{
			MetabaseManager.StartServiceInstance(c_localhost, service, index);
		}

		public void StopServiceInstance(string service, int index)
		{
			MetabaseManager.StopServiceInstance(c_localhost, service, index);
		}

		/// <summary>
		/// The bindings (ServerBindings, SecureBindings) of site index of the service.
		/// </summary>
		public ArrayList Bindings2ArrayList(string service, int index, string property)
		{
			return GetMultiszProperty(SitePath(service, index), property);
		}

		public void ArrayList2Bindings(string service, int index, ArrayList bindings, string property)
		{
			SetMultiszProperty(SitePath(service, index), property, bindings);
		}

		/// <summary>
		/// Makes the virtual directory at path an application (pooled) named name.
		/// </summary>
		public void CreateApplication(string path, string name)
		{
			DirectoryEntry entry = new DirectoryEntry(path);
			try
			{
				entry.Invoke("AppCreate2", new object[] { 2 });
				MetabaseManager.SetProperty(entry, "AppFriendlyName", name);
				entry.CommitChanges();
			}
			finally
			{
				entry.Close();
			}
		}

		/// <summary>
		/// Maps each extension to the script engine mapping ("dll path,flags,verbs") in the
		/// ScriptMaps of path, replacing the extension's old mapping.
		/// </summary>
		public void AddApplicationMappings(string path, string[] extensions, string mapping)
		{
			DirectoryEntry entry = new DirectoryEntry(path);
			try
			{
				Hashtable maps = MetabaseManager.AppMapping2Hashtable(entry);
				foreach (string extension in extensions)
				{
					// Keyed by extension, the stored value repeats it in front: ".asp" with
					// "dll,flags,verbs" becomes ".asp,dll,flags,verbs".
					maps[extension] = extension + "," + mapping;
				}
				MetabaseManager.Hashtable2AppMapping(entry, maps);
			}
			finally
			{
				entry.Close();
			}
		}

		public void RemoveApplicationMappings(string path, string[] extensions)
		{
			DirectoryEntry entry = new DirectoryEntry(path);
			try
			{
				Hashtable maps = MetabaseManager.AppMapping2Hashtable(entry);
				foreach (string extension in extensions)
				{
					// Removing an extension that has no mapping is no error.
					maps.Remove(extension);
				}
				MetabaseManager.Hashtable2AppMapping(entry, maps);
			}
			finally
			{
				entry.Close();
			}
		}

		/// <summary>
		/// The class id of a log module ("W3C Extended Log File Format"...), the one a site's
		/// LogPluginClsid takes, or with uiid the id of its settings dialog.
		/// </summary>
		public string GetLogModuleID(string logmodule, bool uiid)
		{
			DirectoryEntry entry = new DirectoryEntry("IIS://" + c_localhost + "/Logging/" + logmodule);
			try
			{
				return (string)MetabaseManager.GetProperty(entry, uiid ? "LogModuleUiId" : "LogModuleId");
			}
			finally
			{
				entry.Close();
			}
		}

		private static string SitePath(string service, int index)
		{
			return "IIS://" + c_localhost + "/" + service + "/" + index;
		}

		#endregion

		#region File system

		/// <summary>
		/// Creates every directory among the values (name -> path).
		/// </summary>
		public void CreateDirectories(Hashtable directories)
		{
			// Only the values are used; the names are ignored, and an empty table does nothing.
			foreach (string dir in directories.Values)
			{
				m_files.CreateDir(WindowsPath.Local(dir));
			}
		}

		/// <summary>
		/// Deletes every directory among the values (name -> path) with its contents.
		/// </summary>
		public void DeleteDirectories(Hashtable directories)
		{
			foreach (string dir in directories.Values)
			{
				m_files.DeleteDir(WindowsPath.Local(dir));
			}
		}

		public void CreateDirectory(string dir)
		{
			m_files.CreateDir(WindowsPath.Local(dir));
		}

		public void DeleteDir(string dir)
		{
			m_files.DeleteDir(WindowsPath.Local(dir));
		}

		public bool ExistsDir(string dir)
		{
			return m_files.ExistsDir(WindowsPath.Local(dir));
		}

		public bool ExistsFile(string file)
		{
			return m_files.ExistsFile(file);
		}

		/// <summary>
		/// Writes the lines to file (UTF-8), replacing what it held.
		/// </summary>
		public void CreateFile(string file, string[] lines)
		{
			StringBuilder text = new StringBuilder();
			foreach (string line in lines)
			{
				// Every line ends with the host's newline, the last one too; no lines gives an
				// empty file.
				text.Append(line).Append(Environment.NewLine);
			}
			// Encoding.UTF8.GetBytes writes no byte order mark.
			m_files.CreateFile(file, Encoding.UTF8.GetBytes(text.ToString()));
		}

		/// <summary>
		/// Copies srcdir into destdir (created if missing, files in it overwritten), leaving out
		/// the files and directories named in excludelist (full paths, compared without case
		/// as the Windows servers wrote them) and links, whose targets are copied where they are.
		/// </summary>
		public void RecursiveDirectoryCopy(string srcdir, string destdir, string[] excludelist)
		{
			srcdir = WindowsPath.Local(m_files.ConvertRemotePath(srcdir));
			destdir = WindowsPath.Local(m_files.ConvertRemotePath(destdir));
			Directory.CreateDirectory(destdir);
			// Files are copied before the directories are descended into.
			foreach (string file in Directory.GetFiles(srcdir))
			{
				if (!IsLink(file) && !IsExcluded(file, excludelist))
				{
					// An existing file of the same name in destdir is overwritten.
					File.Copy(file, Path.Combine(destdir, Path.GetFileName(file)), true);
				}
			}
			foreach (string dir in Directory.GetDirectories(srcdir))
			{
				if (!IsLink(dir) && !IsExcluded(dir, excludelist))
				{
					RecursiveDirectoryCopy(dir, Path.Combine(destdir, Path.GetFileName(dir)), excludelist);
				}
			}
		}

		/// <summary>
		/// Makes link a symbolic link to the directory target, creating link's parent if needed.
		/// </summary>
		public void CreateLink(string link, string target)
		{
			link = WindowsPath.Local(m_files.ConvertRemotePath(link));
			target = WindowsPath.Local(m_files.ConvertRemotePath(target));
			string parent = Path.GetDirectoryName(link);
			// GetDirectoryName gives null or "" at a root, where there is no parent to create.
			if (parent != null && parent != "" && !Directory.Exists(parent))
			{
				Directory.CreateDirectory(parent);
			}
			// -T treats link as the link's own name: an existing directory there is not entered,
			// so no link is made inside it. The paths are quoted for spaces.
			Util.Run("ln", "-sT \"" + target + "\" \"" + link + "\"", 0);
		}

		/// <summary>
		/// When the directory is there under a name of another case only, gives it the name the caller writes too
		/// (a link beside it), as NTFS finds a name in any case: for code that opens the path through the
		/// framework, which matches names by case here.
		/// </summary>
		public void NameDirectoryAsWritten(string dir)
		{
			string local = WindowsPath.Local(m_files.ConvertRemotePath(dir));
			string[] parts = dir.Split('\\', '/');
			// The last part of the path as the caller wrote it, taken before any conversion.
			string written = parts[parts.Length - 1];
			if (Directory.Exists(local) && Path.GetFileName(local) != written)
			{
				// The target is the bare name, so the link resolves beside it in the same parent.
				Util.Run("ln", "-sT \"" + Path.GetFileName(local) + "\" \"" + Path.Combine(Path.GetDirectoryName(local), written) + "\"", 0);
			}
		}

		/// <summary>
		/// Removes the link (never its target); a missing link is no error, a real file or
		/// directory in its place is.
		/// </summary>
		public void DeleteLink(string link)
		{
			link = WindowsPath.Local(m_files.ConvertRemotePath(link));
			if (IsLink(link))
			{
				// On a link File.Delete removes the link itself, not what it points to.
				File.Delete(link);
			}
			else if (File.Exists(link) || Directory.Exists(link))
			{
				throw new IOException(link + " is not a link");
			}
		}

		/// <summary>
		/// True when path exists (as a file if isfile, else as a directory) and, if
		/// insidebasepath, lies in basepath or below it.
		/// </summary>
		public bool IsExistingFSPath(string path, string basepath, bool isfile, bool insidebasepath)
		{
			path = m_files.ConvertRemotePath(path);
			bool exists = isfile ? File.Exists(path) : Directory.Exists(path);
			if (!exists || !insidebasepath)
			{
				return exists;
			}
			// Trailing separators are trimmed so "/a/b/" and "/a/b" are the same path.
			string full = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar);
			string root = Path.GetFullPath(m_files.ConvertRemotePath(basepath)).TrimEnd(Path.DirectorySeparatorChar);
			// The separator is appended so that basepath "/a/b" admits "/a/b/c" but not "/a/bc".
			// The comparison keeps case.
			return full == root || full.StartsWith(root + Path.DirectorySeparatorChar);
		}

		/// <summary>
		/// The bytes held by the files in dir and below, links not followed (each file is
		/// counted once, at its own place).
		/// </summary>
		public long GetDirectoryDiskUsage(string dir)
		{
			long total = 0;
			DirectoryInfo info = new DirectoryInfo(m_files.ConvertRemotePath(dir));
			foreach (FileSystemInfo item in info.GetFileSystemInfos())
			{
				// Links and junctions are skipped: a link to an ancestor cannot loop, and a linked
				// tree is not counted twice.
				if ((item.Attributes & FileAttributes.ReparsePoint) != 0)
				{
					continue;
				}
				if (item is DirectoryInfo)
				{
					total += GetDirectoryDiskUsage(item.FullName);
				}
				else
				{
					total += ((FileInfo)item).Length;
				}
			}
			return total;
		}

		/// <summary>
		/// Writes the object graph to file as SOAP XML (the export files are .xml).
		/// </summary>
		public void SerializeToFile(string file, object graph)
		{
			// FileMode.Create truncates a file that is already there.
			FileStream stream = new FileStream(m_files.ConvertRemotePath(file), FileMode.Create);
			try
			{
				new SoapFormatter().Serialize(stream, graph);
			}
			finally
			{
				stream.Close();
			}
		}

		public object DeserializeFromFile(string file)
		{
			FileStream stream = new FileStream(m_files.ConvertRemotePath(file), FileMode.Open, FileAccess.Read);
			try
			{
				return new SoapFormatter().Deserialize(stream);
			}
			finally
			{
				stream.Close();
			}
		}

		private static bool IsLink(string path)
		{
			FileAttributes attributes = new FileInfo(path).Attributes;
			// Attributes is -1 for a path that does not exist. Every bit is set then, so without
			// this check a missing path would count as a link.
			return (int)attributes != -1 && (attributes & FileAttributes.ReparsePoint) != 0;
		}

		private bool IsExcluded(string path, string[] excludelist)
		{
			// A null list excludes nothing.
			if (excludelist == null)
			{
				return false;
			}
			// Both sides are full paths with the trailing separator trimmed, so "C:\a\" matches
			// "C:\a".
			string full = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar);
			foreach (string excluded in excludelist)
			{
				string other = Path.GetFullPath(m_files.ConvertRemotePath(excluded)).TrimEnd(Path.DirectorySeparatorChar);
				if (String.Compare(full, other, true) == 0)
				{
					return true;
				}
			}
			return false;
		}

		#endregion

		#region Local users and groups

		/// <summary>
		/// Creates the local account with its comment and UserFlags (UF_* bits).
		/// </summary>
		public void CreateUser(string username, string password, string description, int flags)
		{
			// The account is created in no groups.
			DirectoryEntry user = UserUtil.CreateUser(username, password, new string[0]);
			try
			{
				user.Invoke("Put", new object[] { "Description", description });
				user.Invoke("Put", new object[] { "UserFlags", flags });
				user.CommitChanges();
			}
			finally
			{
				user.Close();
			}
		}

		public void DeleteUser(string username)
		{
			UserUtil.RemoveUser(username);
		}

		public void CreateGroup(string groupname, string description)
		{
			DirectoryEntry computer = LocalComputer();
			try
			{
				DirectoryEntry group = computer.Children.Add(groupname, "group");
				group.Invoke("Put", new object[] { "Description", description });
				group.CommitChanges();
				group.Close();
			}
			finally
			{
				computer.Close();
			}
		}

		public void DeleteGroup(string groupname)
		{
			DirectoryEntry computer = LocalComputer();
			try
			{
				// Find throws when no such group exists.
				computer.Children.Remove(computer.Children.Find(groupname, "group"));
			}
			finally
			{
				computer.Close();
			}
		}

		/// <summary>
		/// Adds the user to the local group; a user already in it stays (the FrontPage user's Provision adds the
		/// site's anonymous user to the site's FrontPage group, where the site's Provision put it).
		/// </summary>
		public void AddUserToGroup(string username, string groupname)
		{
			try
			{
				ChangeGroup(username, groupname, "Add");
			}
			catch (System.Reflection.TargetInvocationException e)
			{
				COMException error = e.InnerException as COMException;
				// Any other failure is rethrown unchanged.
				if (error == null || error.ErrorCode != c_MemberInAlias)
				{
					throw;
				}
			}
		}

		/// <summary>HRESULT of ERROR_MEMBER_IN_ALIAS: the account is already a member of the group.</summary>
		private const int c_MemberInAlias = unchecked((int) 0x80070562);

		public void DeleteUserFromGroup(string username, string groupname)
		{
			ChangeGroup(username, groupname, "Remove");
		}

		/// <summary>
		/// Grants (or revokes) the account right or privilege (SeAssignPrimaryTokenPrivilege...)
		/// through the local security authority; returns the Win32 error code, 0 on success.
		/// </summary>
		public long SetRight(string username, string right, bool grant)
		{
			SecurityIdentifier sid = new Microsoft.Win32.Security.Sid(username).Identifier;
			byte[] sidbytes = new byte[sid.BinaryLength];
			sid.GetBinaryForm(sidbytes, 0);

			Lsa.ObjectAttributes attributes = new Lsa.ObjectAttributes();
			IntPtr policy;
			uint status = Lsa.LsaOpenPolicy(IntPtr.Zero, ref attributes, Lsa.POLICY_CREATE_ACCOUNT | Lsa.POLICY_LOOKUP_NAMES, out policy);
			if (status == 0)
			{
				Lsa.UnicodeString[] rights = new Lsa.UnicodeString[1];
				rights[0].Buffer = right;
				// Lengths are in bytes of UTF-16, not characters; MaximumLength adds the
				// terminating null. "SeServiceLogonRight", 19 characters, gives 38 and 40.
				rights[0].Length = (ushort)(right.Length * 2);
				rights[0].MaximumLength = (ushort)(right.Length * 2 + 2);
				if (grant)
				{
					status = Lsa.LsaAddAccountRights(policy, sidbytes, rights, 1);
				}
				else
				{
					status = Lsa.LsaRemoveAccountRights(policy, sidbytes, false, rights, 1);
				}
				// Closed before the status is converted; the close's own status is not returned.
				Lsa.LsaClose(policy);
			}
			// When the policy could not be opened, that failure's status is what is returned.
			return Lsa.LsaNtStatusToWinError(status);
		}

		private void ChangeGroup(string username, string groupname, string method)
		{
			DirectoryEntry computer = LocalComputer();
			try
			{
				DirectoryEntry group = computer.Children.Find(groupname, "group");
				group.Invoke(method, new object[] { "WinNT://" + Environment.MachineName + "/" + username });
				group.Close();
			}
			finally
			{
				computer.Close();
			}
		}

		private static DirectoryEntry LocalComputer()
		{
			return new DirectoryEntry("WinNT://" + Environment.MachineName + ",computer");
		}

		#endregion

		#region Disk quotas, IP addresses, services, counters

		/// <summary>
		/// Sets the user's disk quota (megabytes) on the volume of drive ("C:\"), creating the
		/// quota entry if the user has none.
		/// </summary>
		public void SetDiskQuotaEntry(string drive, string username, double quotamb)
		{
			ManagementClass quotas = new ManagementClass(@"root\cimv2", "Win32_DiskQuota", null);
			ManagementObject quota = quotas.CreateInstance();
			quota["QuotaVolume"] = VolumePath(drive);
			quota["User"] = AccountPath(username);
			// The limit is in bytes: 1.5 MB becomes 1572864; fractions of a byte are cut off.
			quota["Limit"] = (ulong)(quotamb * 1024 * 1024);
			// Put creates the entry, or updates the limit of the one with the same volume and
			// user.
			quota.Put();
		}

		public void DeleteDiskQuotaEntry(string drive, string username)
		{
			ManagementObject quota = new ManagementObject(@"root\cimv2:Win32_DiskQuota.QuotaVolume="
				+ WmiQuote(VolumePath(drive)) + ",User=" + WmiQuote(AccountPath(username)));
			// Throws when the user has no quota entry on the volume.
			quota.Delete();
		}

		/// <summary>
		/// Adds ip (with its netmask) to the network adapter that holds serverip.
		/// </summary>
		public void AddIPAddress(string serverip, string ip, string netmask)
		{
			ManagementObject adapter = FindAdapter(serverip);
			ArrayList ips = new ArrayList((string[])adapter["IPAddress"]);
			ArrayList masks = new ArrayList((string[])adapter["IPSubnet"]);
			// The masks run parallel to the addresses, one per index.
			ips.Add(ip);
			masks.Add(netmask);
			// EnableStatic replaces the whole list, so the existing addresses are sent again with
			// the new one.
			if (!EnableStatic(adapter, ips, masks))
			{
				throw new AddIP_NetmaskException(ip, Environment.MachineName);
			}
		}

		/// <summary>
		/// Takes ip off the network adapter that holds it.
		/// </summary>
		public void DeleteIPAddress(string ip)
		{
			ManagementObject adapter = FindAdapter(ip);
			ArrayList ips = new ArrayList((string[])adapter["IPAddress"]);
			ArrayList masks = new ArrayList((string[])adapter["IPSubnet"]);
			// FindAdapter only returns an adapter that holds ip, so the index is always found.
			int index = ips.IndexOf(ip);
			ips.RemoveAt(index);
			masks.RemoveAt(index);
			if (!EnableStatic(adapter, ips, masks))
			{
				throw new Exception(String.Format("Unable to remove IP address {0} from server {1}", ip, Environment.MachineName));
			}
		}

		/// <summary>
		/// This server's address, as the installation recorded it (ServerIP).
		/// </summary>
		public string GetServerIPAddress()
		{
			return Constants.ServerIP;
		}

		/// <summary>
		/// Starts the Windows service and waits up to timeout seconds for it to run.
		/// </summary>
		public void StartSCMService(string service, int timeout)
		{
			ServiceController controller = new ServiceController(service);
			try
			{
				controller.Start();
				// WaitForStatus throws a timeout exception when the service is not running in
				// time.
				controller.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(timeout));
			}
			finally
			{
				controller.Close();
			}
		}

		public void StopSCMService(string service, int timeout)
		{
			ServiceController controller = new ServiceController(service);
			try
			{
				controller.Stop();
				controller.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(timeout));
			}
			finally
			{
				controller.Close();
			}
		}

		/// <summary>
		/// True when the Windows service is running (timeout is the callers' wait for
		/// Start/Stop and plays no part here).
		/// </summary>
		public bool GetSCMServiceStatus(string service, int timeout)
		{
			ServiceController controller = new ServiceController(service);
			try
			{
				// A service still starting or stopping counts as not running.
				return controller.Status == ServiceControllerStatus.Running;
			}
			finally
			{
				controller.Close();
			}
		}

		/// <summary>
		/// The raw value of a performance counter: for the byte counters the total since the
		/// service started.
		/// </summary>
		public long GetPerformanceCounterValue(string category, string instance, string counter)
		{
			// Opened read-only; nothing is written to the counter.
			PerformanceCounter pc = new PerformanceCounter(category, counter, instance, true);
			try
			{
				return pc.RawValue;
			}
			finally
			{
				pc.Close();
			}
		}

		/// <summary>
		/// The bytes the FTP site (its instance is named after the site) has sent and received.
		/// </summary>
		public long GetFTPStat(string sitename)
		{
			return GetPerformanceCounterValue("FTP Service", sitename, "Bytes Total/sec");
		}

		private static ManagementObject FindAdapter(string ip)
		{
			ManagementObjectSearcher searcher = new ManagementObjectSearcher(@"root\cimv2",
				"select * from Win32_NetworkAdapterConfiguration where IPEnabled=true");
			foreach (ManagementObject adapter in searcher.Get())
			{
				string[] ips = (string[])adapter["IPAddress"];
				// Some adapters report no addresses at all; the match is exact text.
				if (ips != null && Array.IndexOf(ips, ip) >= 0)
				{
					return adapter;
				}
			}
			throw new LocateNetAdapterException(Environment.MachineName);
		}

		/// <summary>
		/// Gives the adapter exactly these addresses; false when Windows refuses them
		/// (0 is done, 1 is done once the machine restarts).
		/// </summary>
		private static bool EnableStatic(ManagementObject adapter, ArrayList ips, ArrayList masks)
		{
			ManagementBaseObject parameters = adapter.GetMethodParameters("EnableStatic");
			parameters["IPAddress"] = (string[])ips.ToArray(typeof(string));
			parameters["SubnetMask"] = (string[])masks.ToArray(typeof(string));
			ManagementBaseObject result = adapter.InvokeMethod("EnableStatic", parameters, null);
			uint code = (uint)result["ReturnValue"];
			return code == 0 || code == 1;
		}

		private static string VolumePath(string drive)
		{
			// "C:\" becomes Win32_LogicalDisk.DeviceID="C:".
			return "Win32_LogicalDisk.DeviceID=" + WmiQuote(drive.TrimEnd('\\'));
		}

		private static string AccountPath(string username)
		{
			return "Win32_Account.Domain=" + WmiQuote(Environment.MachineName) + ",Name=" + WmiQuote(username);
		}

		private static string WmiQuote(string value)
		{
			// Backslashes and quotes are escaped for a WMI object path: a"b becomes "a\"b".
			return "\"" + value.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
		}

		#endregion

		#region Programs and settings

		/// <summary>
		/// Runs command with arguments and hands back its exit code and what it wrote.
		/// </summary>
		public void ExecuteCommand(string command, string arguments, out int exitcode, out string stdout, out string stderr)
		{
			ProcessStartInfo info = new ProcessStartInfo(command, arguments);
			info.UseShellExecute = false;
			info.CreateNoWindow = true;
			info.RedirectStandardOutput = true;
			info.RedirectStandardError = true;
			Process process = Process.Start(info);
			try
			{
				// The drain must start before stdout is read; otherwise a program that fills
				// stderr would block while this thread waits on stdout.
				StreamDrain error = new StreamDrain(process.StandardError);
				stdout = process.StandardOutput.ReadToEnd();
				stderr = error.Text;
				// Both outputs are read to the end first, so the program has closed them; ExitCode
				// is valid only after WaitForExit.
				process.WaitForExit();
				exitcode = process.ExitCode;
			}
			finally
			{
				process.Close();
			}
		}

		/// <summary>
		/// Runs command with arguments and returns its exit code, or -99 when it cannot be run.
		/// </summary>
		public int Execute(string command, string arguments)
		{
			// Output is not redirected, so the program writes to this process's own console.
			ProcessStartInfo info = new ProcessStartInfo(command, arguments);
			info.UseShellExecute = false;
			info.CreateNoWindow = true;
			Process process;
			try
			{
				process = Process.Start(info);
			}
			catch (Win32Exception)
			{
				// Only a failure to start maps to -99; a program that runs always returns its own
				// exit code.
				return -99;
			}
			try
			{
				process.WaitForExit();
				return process.ExitCode;
			}
			finally
			{
				process.Close();
			}
		}

		/// <summary>
		/// The product's installation folder (InstallPath under the product key).
		/// </summary>
		public string GetWebhostingInstallPath()
		{
			return LanmeFen.Backend.RegistryManager.GetValue(Registry.LocalMachine, Constants.SDPKEY, "InstallPath");
		}

		/// <summary>
		/// Reads a stream to its end on a thread of its own, so that a program writing much on
		/// both its outputs never waits on a full pipe.
		/// </summary>
		private class StreamDrain
		{
			private StreamReader m_reader;
			private string m_text;
			private Thread m_thread;

			public StreamDrain(StreamReader reader)
			{
				m_reader = reader;
				m_thread = new Thread(new ThreadStart(Read));
				m_thread.Start();
			}

			private void Read()
			{
				m_text = m_reader.ReadToEnd();
			}

			public string Text
			{
				get
				{
					// Join waits until the stream ends, so m_text is always complete when it is
					// read.
					m_thread.Join();
					return m_text;
				}
			}
		}

		#endregion

		/// <summary>
		/// The local security authority calls that grant and revoke account rights (advapi32's, here
		/// those of the Microsoft.Win32.Security stand-in, which keeps the rights in the hosts' store).
		/// </summary>
		private class Lsa
		{
			public const int POLICY_CREATE_ACCOUNT = 0x00000010;
			public const int POLICY_LOOKUP_NAMES = 0x00000800;

			[StructLayout(LayoutKind.Sequential)]
			public struct ObjectAttributes
			{
				public int Length;
				public IntPtr RootDirectory;
				public IntPtr ObjectName;
				public int Attributes;
				public IntPtr SecurityDescriptor;
				public IntPtr SecurityQualityOfService;
			}

			[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
			public struct UnicodeString
			{
				public ushort Length;
				public ushort MaximumLength;
				[MarshalAs(UnmanagedType.LPWStr)]
				public string Buffer;
			}

			public static uint LsaOpenPolicy(IntPtr systemName, ref ObjectAttributes objectAttributes, int desiredAccess, out IntPtr policyHandle)
			{
				return Microsoft.Win32.Security.Win32.LsaOpenPolicy(systemName, desiredAccess, out policyHandle);
			}

			public static uint LsaAddAccountRights(IntPtr policyHandle, byte[] accountSid, UnicodeString[] userRights, int countOfRights)
			{
				return Microsoft.Win32.Security.Win32.LsaAddAccountRights(policyHandle, accountSid, Names(userRights), countOfRights);
			}

			public static uint LsaRemoveAccountRights(IntPtr policyHandle, byte[] accountSid, bool allRights, UnicodeString[] userRights, int countOfRights)
			{
				return Microsoft.Win32.Security.Win32.LsaRemoveAccountRights(policyHandle, accountSid, allRights, Names(userRights), countOfRights);
			}

			public static uint LsaClose(IntPtr policyHandle)
			{
				return Microsoft.Win32.Security.Win32.LsaClose(policyHandle);
			}

			public static int LsaNtStatusToWinError(uint status)
			{
				return Microsoft.Win32.Security.Win32.LsaNtStatusToWinError(status);
			}

			private static string[] Names(UnicodeString[] rights)
			{
				string[] names = new string[rights.Length];
				for (int i = 0; i < rights.Length; i++)
				{
					names[i] = rights[i].Buffer;
				}
				return names;
			}
		}
	}
}
