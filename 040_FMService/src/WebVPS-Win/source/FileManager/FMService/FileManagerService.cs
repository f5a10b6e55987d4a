/*
 * Exposes a remotable file manager service that works on a per-session area of the local file
 * system and on IIS site settings. Clients first register a session with CreateSID (or CreateURL),
 * which stores the session's file-system root, directory path, site indexes and FTP index in a
 * static table shared by all instances. Every file operation then passes its session id to
 * IsWithinFileSystem, which loads the session through getSession and accepts or rejects the path
 * against that root. Sessions idle for more than 20 minutes are dropped, and each getSession call
 * renews the idle timer. Writes are checked against the disk quota of the org admin named in a
 * configuration file above the root, and IIS virtual directories, script maps and ACLs are handled
 * through ADSI and external ACL tools.
 */
using System;
using System.IO;
using System.DirectoryServices;
using System.Diagnostics;
using System.Collections;
using Microsoft.Win32;

using DiskQuotaTypeLibrary;
using SyteFen;

using Minonex.Remoting.FileManager;

namespace Minonex.Services.FileManager
{
	/// <summary>
	/// Summary description for FileManagerRemoteService.
	/// </summary>
	public class FileManagerRemoteService : MarshalByRefObject, FileManagerRemoteInterface
	{
		/// <summary>
		/// Maps a session id string to its FMSessionStruct; being static, every service instance
		/// sees the same sessions. Entries are added by CreateSID and removed by DeleteSID, by
		/// getSession on expiry and by the purge inside CreateSID.
		/// </summary>
		static Hashtable FMSessionHt = new Hashtable();
		public FileManagerRemoteService()
		{
		}

		/// <summary>
		/// Returns its argument unchanged; message keys pass through it and are then used as format
		/// strings, so the key itself is the text the caller receives.
		/// </summary>
		public static string _(string str)
		{
			return str;
		}

		/// <summary>
		/// Site indexes below 1 are refused before IIS is touched; any failure while building the
		/// virtual directory is rethrown keeping only its message.
		/// </summary>
		public void Provision(int IISIndex)
		{
			if (IISIndex<1)
				throw new Exception(string.Format(_("MSGID_WVH_150AC50"),IISIndex.ToString()));

			try
			{
				CreateFMVirtualDirectory(IISIndex);
			}
			catch(Exception e)
			{
				throw new Exception(string.Format(_("MSGID_651"),e.Message));
			}

		}	

		/// <summary>
		/// Mirrors Provision for removal, with the same index check and message wrapping.
		/// </summary>
		public void Destroy(int IISIndex)
		{
			if (IISIndex<1)
				throw new Exception(string.Format(_("MSGID_WVH_150AC50"),IISIndex.ToString()));	

			try
			{
				DeleteFMVirtualDirectory(IISIndex);
			}
			catch(Exception e)
			{
				throw new Exception(string.Format(_("MSGID_651"),e.Message));
			}
		}
		
		/// <summary>
		/// Returns the upload limit in bytes: the registry value MaxFileUploadSizeKB times 1024,
		/// e.g. 2048 gives 2097152. The 7 MB default (7340032 bytes) is used when the key or value
		/// is missing, the value is not an integer, or reading fails; a key that exists but holds
		/// no values at all leaves the result at 0.
		/// </summary>
		public int GetMaximumAllowedSize()
		{
			int default_max = 7*1024*1024;// initialize to 7 MB
			int ret_val = 0;
			try
			{
				string rkUsersPath = "SOFTWARE\\Minonex\\Minonex Unify\\ServiceComponents\\FileManager";
				// OpenSubKey returns null for a missing key, so the next call throws and the outer
				// catch supplies the default.
				RegistryKey userProfile = Registry.LocalMachine.OpenSubKey(rkUsersPath, false);
				string[] names=userProfile.GetValueNames();
				
				bool found = false;
				if(names.Length != 0 )
				{
					for(int i=0; i <names.Length; i++)
					{
						// Value names are matched without regard to case.
						if(names[i].ToUpper() == "MaxFileUploadSizeKB".ToUpper())
						{
							found = true;
							string maxsizekbstr = userProfile.GetValue("MaxFileUploadSizeKB").ToString();
							try
							{
								ret_val = 1024 * Convert.ToInt32(maxsizekbstr);
								break;
							}
							catch(Exception ex)
							{
								ret_val = default_max;
								break;
							}
						}						
					}
					if(!found)
						ret_val = default_max;
				}
			}
			catch(Exception e)
			{
				ret_val = default_max;
			}
			return ret_val;
		}

		/// <summary>
		/// Returns the byte total of a directory tree or the length of a file, and -1 for an empty
		/// path or one that names nothing. Because the check demands exactly 0, the session root
		/// itself is refused along with anything outside it.
		/// </summary>
		public long GetSize(string fullpath, string sid)
		{
			if(fullpath == null || fullpath == "")
				return (long)-1;
			string vFullpath = Path.GetFullPath(fullpath);
			if(IsWithinFileSystem(vFullpath,sid) != 0)
				throw new Minonex.Remoting.FileManager.OutOfFileSystemException(vFullpath);
			if(Directory.Exists(fullpath))
				return GetDirectorySizeRecursively(fullpath,0);
			else if(File.Exists(fullpath))
				return GetFileSize(fullpath);
			else
				return (long)-1;
		}
		/// <summary>
		/// Strips a trailing backslash so the DirectoryInfo names the folder itself, e.g. D:\a\b\
		/// becomes D:\a\b. No session check is made here.
		/// </summary>
		public DirectoryInfo GetDirectory(string fullPath)
		{
			string fullp = Path.GetFullPath(fullPath);
			string dirpath;
			if(fullp.EndsWith("\\"))
				dirpath = fullp.TrimEnd('\\');
			else
				dirpath = fullp;
			return (new DirectoryInfo(dirpath));
		}
		/// <summary>
		/// Same trimming as GetDirectory, then returns the parent's full path, so D:\a\b\ yields
		/// D:\a. For a drive root Parent is null and the call throws.
		/// </summary>
		public String GetParent(string fullPath)
		{
			string fullp = Path.GetFullPath(fullPath);
			string dirpath;
			if(fullp.EndsWith("\\"))
				dirpath = fullp.TrimEnd('\\');
			else
				dirpath = fullp;
			DirectoryInfo thisdir = new DirectoryInfo(dirpath);

			DirectoryInfo parentdir = thisdir.Parent;
			return parentdir.FullName;
		}
		/// <summary>
		/// Unlike most methods here only -1 is rejected, so listing the session root itself (result
		/// 1) is allowed.
		/// </summary>
		public FMDirectoryInfo[] GetDirectories(string fullPath, string sid)
		{
			if(-1 == IsWithinFileSystem(fullPath,sid))
				throw new Minonex.Remoting.FileManager.OutOfFileSystemException(fullPath);
			FMDirectoryInfo thisdir = new FMDirectoryInfo(fullPath);
			return thisdir.GetDirectories();
		}
		/// <summary>
		/// Same rule as GetDirectories: the root itself may be listed.
		/// </summary>
		public FMFileInfo[] GetFiles(string fullPath, string sid)
		{
			if(-1 == IsWithinFileSystem(fullPath,sid))
				throw new Minonex.Remoting.FileManager.OutOfFileSystemException(fullPath);
			FMDirectoryInfo thisdir = new FMDirectoryInfo(fullPath);
			return thisdir.GetFiles();
		}

		// this function returns the first valid folder parent of 
		// say for example if call getValidParent("D:\\data\\mytest\\mydir")
		// if D:\data\mytest\mydir doesn't exist then the next level folder
		// D:\data\mytest is checked for existence. This goes on until it 
		// finds any valid directory.
		public string GetValidParent(string FullName,string sid)
		{
			string parentName=null;
			FMSessionStruct FmSession = getSession(sid);
			if(FullName == null || "" == FullName)
				return FmSession.FileSystemRoot;
			// if this path is not within the file system of the session
			// then return the file system root.
			if(-1 == IsWithinFileSystem(FullName,sid))
				return FmSession.FileSystemRoot; 

			bool EndOfBatch = false;
			// Bounds the upward walk; once the counter drops below zero the root is used and the
			// loop ends.
			int beginparent = 1000; // max 1000 iterations
			parentName = FullName;
			while(!EndOfBatch)
			{
				if(beginparent < 0) // if max itarations reached then return file system root
				{
					parentName = FmSession.FileSystemRoot;
					EndOfBatch = true;
				}
				else	
					beginparent--;

				try
				{
					if(Directory.Exists(parentName))
					{
						EndOfBatch = true;
					}
					else
					{
						// Cuts off the last backslash segment, e.g. D:\data\mytest\mydir becomes
						// D:\data\mytest, and the loop tests again.
						parentName = FullName.Substring(0,parentName.LastIndexOf("\\"));
					}
				}
				catch(Exception e)
				{
					// When the existence check or the cut throws, the cut is retried on parentName
					// directly.
					parentName = parentName.Substring(0,parentName.LastIndexOf("\\"));
				}
			}
			
			// The result is rechecked against the session, so a walk that climbed above the root
			// returns the root instead.
			if(-1 != IsWithinFileSystem(parentName,sid))
				return parentName;
			else
				return FmSession.FileSystemRoot;
		}

		/// <summary>
		/// Returns 1 when the target name is already taken, -1 when the move throws, and 0
		/// otherwise, which includes a source that is neither file nor folder. Both names must lie
		/// strictly below the root.
		/// </summary>
		public int RenameFileFolder(string orig, string renameto,string sid)
		{
			int ret_val = 0;
			string original_file = Path.GetFullPath(orig);
			if(IsWithinFileSystem(original_file,sid) != 0)
				throw new Minonex.Remoting.FileManager.OutOfFileSystemException(original_file);
			string rename_to_file = Path.GetFullPath(renameto);
			if(IsWithinFileSystem(rename_to_file,sid) != 0)
				throw new Minonex.Remoting.FileManager.OutOfFileSystemException(rename_to_file);
			try
			{
				if(File.Exists(rename_to_file) || Directory.Exists(rename_to_file))
					ret_val = 1;
				else
				{
					if(File.Exists(original_file))
					{
						File.Move(original_file,rename_to_file);
					}
					else if(Directory.Exists(original_file))
					{
						Directory.Move(original_file,rename_to_file);
					}
					ret_val = 0;
				}
			}
			catch(Exception e)
			{
				ret_val = -1;
			}
			return ret_val;
		}
		/// <summary>
		/// Returns 1 if the folder exists, 0 once created (CreateDirectory also builds missing
		/// parents), -1 on failure; the root itself is refused before any of this.
		/// </summary>
		public int CreateFolder(string folder,string sid)
		{
			int ret_val = 0;			
			string new_folder_name = Path.GetFullPath(folder);
			if(IsWithinFileSystem(new_folder_name,sid) != 0)
				throw new Minonex.Remoting.FileManager.OutOfFileSystemException(new_folder_name);
			try
			{
				if(Directory.Exists(new_folder_name))
					ret_val = 1;
				else
				{
					Directory.CreateDirectory(new_folder_name);
					ret_val = 0;
				}
			}
			catch(Exception e)
			{
				ret_val = -1;
			}
			return ret_val;
		}
		/// <summary>
		/// Deletes a file or folder strictly below the root; a path that names nothing is left
		/// alone without error.
		/// </summary>
		public void DeleteFileFolder(string filefolder, bool recurse,string sid)
		{
			string deletefilefolder = Path.GetFullPath(filefolder);
			if(IsWithinFileSystem(deletefilefolder,sid) != 0)
				throw new Minonex.Remoting.FileManager.OutOfFileSystemException(deletefilefolder);
			try
			{
				if(File.Exists(deletefilefolder))
					File.Delete(deletefilefolder);
				else if(Directory.Exists(deletefilefolder))
				{
					// A folder with any entry needs recurse set; otherwise NonEmptyFolderException
					// carries the path as the caller passed it.
					if(Directory.GetFileSystemEntries(deletefilefolder).Length > 0 && !recurse)
						throw new Minonex.Remoting.FileManager.NonEmptyFolderException(filefolder);
					// The trailing backslash is removed before deleting.
					Directory.Delete(deletefilefolder.TrimEnd('\\'),recurse);
				}
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Reads up to count bytes starting at byte offset startpoint; near the end of the file
		/// fewer bytes come back. FileShare.ReadWrite lets the read proceed while another process
		/// has the file open for writing.
		/// </summary>
		public byte[] ReadBytesFromFile(string filePath,string sid,long startpoint,int count)
		{
			string f = Path.GetFullPath(filePath);
			if(IsWithinFileSystem(f,sid) != 0)
				throw new Minonex.Remoting.FileManager.OutOfFileSystemException(f);
			FileStream fs = new FileStream(f,FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
			BinaryReader br = new BinaryReader(fs);
			br.BaseStream.Seek(startpoint,SeekOrigin.Begin);
			byte[] File_bytes = br.ReadBytes(count);							
			br.Close();
			return File_bytes;
		}

		/// <summary>
		/// Reads the whole file as one string; the path must lie strictly below the root and errors
		/// reach the caller.
		/// </summary>
		public string ReadTextFromFile(string filePath,string sid)
		{
			
			string f = Path.GetFullPath(filePath);
			if(IsWithinFileSystem(f,sid) != 0)
				throw new Minonex.Remoting.FileManager.OutOfFileSystemException(f);
			string strText = null;
			try
			{
				FileStream file = new FileStream(f,FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
				StreamReader sr = new StreamReader(file);
				sr.BaseStream.Seek(0, SeekOrigin.Begin);
				strText = sr.ReadToEnd();
				sr.Close();
			}
			catch(Exception e)
			{
				throw e;
			}
			return strText;
		}

		/// <summary>
		/// Creates a new file holding the given bytes after a quota check; FileMode.CreateNew makes
		/// this fail when the file already exists.
		/// </summary>
		public void WriteByteArrayToFile(string filePath,byte[] content,string sid)
		{
			string f = Path.GetFullPath(filePath);
			if(IsWithinFileSystem(f,sid) != 0)
				throw new Minonex.Remoting.FileManager.OutOfFileSystemException(f);

			// load fstroot size
			long fstsize = GetFSTSize(sid);
			// load current file size.
			long filesize = GetFileSize(f);
			// calaculate the new file size
			long newfilesize = fstsize - filesize + content.Length;
			// get the disk quota for the user
			long diskQuota;
			
			// check for exceeding the quota limit.

			try
			{
				// Any failure in the quota lookup, such as a root without a drive letter or a
				// missing admin-name file, becomes -1 below.
				diskQuota = GetDiskQuota(sid);
			}
			catch(Exception ex)
			{
				diskQuota = -1; // implies error
			}
			// Projected usage is the tree size minus the file's current length plus the new
			// length; e.g. tree 900, file 100, content 300 gives 1100, which exceeds a quota of
			// 1000. A file that does not exist yet counts as 0, and the check is skipped when the
			// lookup gave -1.
			if(diskQuota > -1 && newfilesize > diskQuota)
				throw new Minonex.Remoting.FileManager.QuotaExceededException(diskQuota,fstsize);

			try
			{
				FileStream fs = new FileStream(f, FileMode.CreateNew);
				BinaryWriter bw = new BinaryWriter(fs);	
				bw.Seek(0, SeekOrigin.Begin);
				bw.Write(content);					
				bw.Close();
			}
			catch(Exception e)
			{
				throw e;
			}
		}

		/// <summary>
		/// Same quota rule as WriteByteArrayToFile, except the new size is taken from the string's
		/// character count.
		/// </summary>
		public void WriteTextToFile(string filePath,string newContent,string sid,string Operation)
		{
			string f = Path.GetFullPath(filePath);
			if(IsWithinFileSystem(f,sid) != 0)
				throw new Minonex.Remoting.FileManager.OutOfFileSystemException(f);

			// load fstroot size
			long fstsize = GetFSTSize(sid);
			// load current file size.
			long filesize = GetFileSize(f);
			// calaculate the new file size
			long newfilesize = fstsize - filesize + newContent.Length;
			// get the disk quota for the user
			long diskQuota;
			
			// check for exceeding the quota limit.

			try
			{
				diskQuota = GetDiskQuota(sid);
			}
			catch(Exception ex)
			{
				diskQuota = -1; // implies error
			}
			if(diskQuota > -1 && newfilesize > diskQuota)
				throw new Minonex.Remoting.FileManager.QuotaExceededException(diskQuota,fstsize);
                                                                                       
			FileStream fs = null;
			try
			{
				// NEW uses CreateNew and fails when the file exists; EDIT and any other value use
				// Create, which truncates an existing file or creates a missing one.
				switch(Operation)
				{
				case "EDIT":			
					fs = new FileStream(f, FileMode.Create);
					break;
				case "NEW":
					fs = new FileStream(f, FileMode.CreateNew);
					break;
				default:
					fs = new FileStream(f, FileMode.Create);
					break;
				}
				StreamWriter sw = new StreamWriter(fs);
				sw.BaseStream.Seek(0, SeekOrigin.Begin);
				sw.Write(newContent);
				sw.Close();
			}
			catch(Exception e)
			{
				throw e;
			}
		}		
		

		/// <summary>
		/// Each setter below reads the session entry, changes one field and stores it back under
		/// the same key. Unknown ids are ignored and, unlike getSession, the idle timer is neither
		/// checked nor renewed.
		/// </summary>
		public void SetOrgAdmin(string sessionId,string orgadmin)
		{
			if(FMSessionHt.Contains(sessionId))
			{
				FMSessionStruct sess = (FMSessionStruct)FMSessionHt[sessionId];
				sess.OrgAdmin = orgadmin;
				FMSessionHt[sessionId] = sess;
			}
		}

		public void SetCssFile(string sessionId,string Filename)
		{
			if(FMSessionHt.Contains(sessionId))
			{
				FMSessionStruct sess = (FMSessionStruct)FMSessionHt[sessionId];
				sess.CSSFile = Filename;
				FMSessionHt[sessionId] = sess;
			}
		}
		public void SetHistoryTrail(string sessionId,string url)
		{

			if(FMSessionHt.Contains(sessionId))
			{
				FMSessionStruct sess = (FMSessionStruct)FMSessionHt[sessionId];
				sess.HistoryTrail = url;
				FMSessionHt[sessionId] = sess;
			}
		}
		public void SetFolderOperation(string sessionId, FolderOperations fo)
		{
			if(FMSessionHt.Contains(sessionId))
			{
				FMSessionStruct sess = (FMSessionStruct)FMSessionHt[sessionId];
				sess.FolderOperation = fo;
				FMSessionHt[sessionId] = sess;
			}
		}
		public void SetHelpUrl(string sessionId,string url)
		{
			if(FMSessionHt.Contains(sessionId))
			{
				FMSessionStruct sess = (FMSessionStruct)FMSessionHt[sessionId];
				sess.HelpUrlHost = url;
				FMSessionHt[sessionId] = sess;
			}
		}
		public void SetFMAction(string sessionId,FileManagerAction act)
		{
			if(FMSessionHt.Contains(sessionId))
			{
				FMSessionStruct sess = (FMSessionStruct)FMSessionHt[sessionId];
				sess.FMAction = act;
				FMSessionHt[sessionId] = sess;
			}
		}
		public void SetFMCurrDir(string sessionId, string dir)
		{
			if(FMSessionHt.Contains(sessionId))
			{
				FMSessionStruct sess = (FMSessionStruct)FMSessionHt[sessionId];
				sess.FMCurrDir = dir;
				FMSessionHt[sessionId] = sess;
			}
		}
		public void SetFMCurrFile(string sessionId, string file)
		{
			if(FMSessionHt.Contains(sessionId))
			{
				FMSessionStruct sess = (FMSessionStruct)FMSessionHt[sessionId];
				sess.FMCurrFile = file;
				FMSessionHt[sessionId] = sess;
			}
		}
		/// <summary>
		/// In UNIFY_MODE the session is registered here and the returned address uses the first IP
		/// found in the registry with only the SID; otherwise no session is created and the address
		/// is built from the host of site 1 with directory path, root and indexes as query
		/// parameters. Returns null when registration fails.
		/// </summary>
		public string CreateURL(string CPSessionId,string ADPath, string fstRoot, int W3SVCIndex,int FTPIndex)
		{
			int[] W3Sscvindex;
			bool ret_val = true;
			W3Sscvindex = new int[1] { W3SVCIndex };
			if(Minonex.WVH.Constants.UNIFY_MODE)
			{
				ret_val = CreateSID(CPSessionId,ADPath,fstRoot,W3Sscvindex,FTPIndex);
			}
			if(ret_val)
			{
				string webhost = GetWebUrl(1);
				string URL;
				URL = webhost + "/FMWeb/FileManager.aspx?SID=" + CPSessionId;
				if(Minonex.WVH.Constants.UNIFY_MODE)
				{
					return "http://" + GetIPAddress() + "/FMWeb/FileManager.aspx?SID=" + CPSessionId ;
				}
				URL = URL + "&ADPath=" + ADPath;
				URL = URL + "&FSTRoot=" + fstRoot;
				URL = URL + "&w3svc=" + W3SVCIndex;
				URL = URL + "&ftp=" + FTPIndex;
				return URL;
			}
			else
				return null;
		}

		/// <summary>
		/// Wraps the single site index in a one-element array for the overload below.
		/// </summary>
		public bool CreateSID(string CPSessionId,string ADPath, string fstRoot, int W3SVCIndex,int FTPIndex)
		{
			int[] W3Sscvindex;
			W3Sscvindex = new int[1] { W3SVCIndex };
			return CreateSID(CPSessionId,ADPath,fstRoot,W3Sscvindex,FTPIndex);
		}

		/// <summary>
		/// Registers a session keyed by CPSessionId. An empty or null root returns false; trailing
		/// backslashes are trimmed, so D:\sites\org\ is stored as D:\sites\org.
		/// </summary>
		public bool CreateSID(string CPSessionId,string ADPath, string fstRoot, int[] W3SVCIndex,int FTPIndex)
		{
			bool ret_val = true;
			if(fstRoot == null || fstRoot == "")
				return false;
			fstRoot = fstRoot.TrimEnd('\\');

			try
			{
				DomainStruct[] domains = new DomainStruct[W3SVCIndex.Length];
				for(int i = 0; i < W3SVCIndex.Length; i++)
					domains[i] = new DomainStruct(W3SVCIndex[i]);
				FMSessionStruct newsess = new FMSessionStruct(ADPath,fstRoot,
					DateTime.Now, domains,FTPIndex);

				// Entries idle for more than 20 minutes are collected first and removed after the
				// loop, because a Hashtable cannot be changed while its keys are being enumerated.
				ArrayList entriestoremove = new ArrayList(FMSessionHt.Count);
				foreach(object entry in FMSessionHt.Keys)
				{
					FMSessionStruct existingsess = (FMSessionStruct)FMSessionHt[entry];
					if((DateTime.Now - existingsess.ModificationTime).TotalMinutes > 20)
						entriestoremove.Add(entry);
				}

				foreach(object entry in entriestoremove)
				{
					FMSessionHt.Remove(entry);
				}
				// Hashtable.Add throws for a key already present, which the catch turns into
				// false; a stale entry with the same id has already been purged above.
				FMSessionHt.Add(CPSessionId,newsess);
				ret_val = true;
			}
			catch (Exception ex)
			{
				ret_val = false;
			}
			return ret_val;
		}
		/// <summary>
		/// Removing an absent id does nothing.
		/// </summary>
		public void DeleteSID(string CPSessionId)
		{
			try
			{
				FMSessionHt.Remove(CPSessionId);
			}
			catch(Exception ex)
			{
			}
		}

		/// <summary>
		/// Returns the session for id and renews its ModificationTime. A null, empty or unknown id
		/// throws; an entry idle for more than 20 minutes is removed and a separate expiry message
		/// is thrown, so that id must be registered again.
		/// </summary>
		public FMSessionStruct getSession(string id)
		{
			FMSessionStruct FMSession = new FMSessionStruct();
			if(id == null || id == "")
				throw new Exception(_("MSGID_WVH_20C89D06"));
			if(FMSessionHt.ContainsKey(id))
			{
				FMSession = (FMSessionStruct)FMSessionHt[id];
				if((DateTime.Now - FMSession.ModificationTime).TotalMinutes > 20)
				{
					FMSessionHt.Remove(id);
					throw new Exception(_("MSGID_WVH_93AC3EF"));
				}
				FMSession.ModificationTime = DateTime.Now;
				FMSessionHt[id] = FMSession;
			}
			else
				throw new Exception(_("MSGID_WVH_20C89D06"));

			return FMSession;
		}

		/// <summary>
		/// Returns null rather than throwing when the session is invalid, has no FTP index, or the
		/// IIS lookup fails.
		/// </summary>
		public string getFTPAnonUser(string sid)
		{
			string ftpanonuser=null;
			try
			{
				FMSessionStruct FMSession = getSession(sid);
				if(FMSession.FTPIndex < 1)
					return null;
				ftpanonuser = GetFTPVisitor(FMSession.FTPIndex);
			}
			catch(Exception e)
			{
				ftpanonuser = null;
			}
			return ftpanonuser;
		}



		/// <summary>
		/// Same pattern as getFTPAnonUser, using the session's web site index.
		/// </summary>
		public string getWebAnonUser(string sid)
		{
			string webanonuser=null;
			try
			{
				FMSessionStruct FMSession = getSession(sid);
				if(FMSession.IISIndex < 1)
					return null;
				webanonuser = GetWEBVisitor(FMSession.IISIndex);
			}
			catch(Exception e)
			{
				webanonuser = null;
			}
			return webanonuser;
		}

		/// <summary>
		/// Session errors and a null directory path raise the same message, while search failures
		/// return null. Each result gives its userPrincipalName, which is null for accounts that
		/// lack one.
		/// </summary>
		public string []	getADUsers(string sid)
		{
			string [] userarray=null;
			FMSessionStruct FMSession;
			try
			{
				FMSession = getSession(sid);
			}
			catch(Exception e)
			{
				throw new Exception(_("MSGID_WVH_29271EF7"));
			}

			if(FMSession.ADPath == null)
				throw new Exception(_("MSGID_WVH_29271EF7"));

			try
			{
				DirectoryEntry de = new DirectoryEntry(FMSession.ADPath);
				DirectorySearcher ds = new DirectorySearcher(de,"(objectclass=user)");
				SearchResultCollection src = ds.FindAll();
				userarray = new string[src.Count];
				for (int i = 0;i<src.Count;i++)
				{
					DirectoryEntry entry = src[i].GetDirectoryEntry();
					userarray[i] = (string)entry.Properties["userPrincipalName"].Value;
				}
				
			}
			catch(Exception e)
			{
				return null;
			}
			return userarray;
		}
		public string []	getOrgUsers(string sid)
		{
			string []	userarray=null;
			string temp="";
			FMSessionStruct FMSession;

			try
			{
				FMSession = getSession(sid);
			}
			catch(Exception e)
			{
				throw new Exception("Invalid session");
			}
			// The group is looked up on the local machine through the WinNT provider, named
			// Allusers@ followed by the session's directory path.
			string groupName = "Allusers@" + FMSession.ADPath;
			string machineName = System.Environment.MachineName;

			try
			{
				DirectoryEntry rootEntry = new DirectoryEntry("WinNT://" + machineName + "/" + groupName);
				Object members = rootEntry.Invoke("Members", (Object [])null);
				// Member names are joined with / and split again; a group with no members
				// therefore yields a one-element array holding an empty string.
				foreach (object member in (IEnumerable)members)
				{
					DirectoryEntry m = new DirectoryEntry(member);
					string name = m.Name;
					if(temp == "")
						temp += name;
					else
						temp = temp + "/" + name;
				}
				userarray = temp.Split(new char[] {'/'}); 
			}
			catch(Exception e)
			{
				return null;
			}
			return userarray;
		}

		/// <summary>
		/// Returns the same two names whatever the session id.
		/// </summary>
		public string []	getADGroups(string sid)
		{
			string [] userarray;
			String[] arr = new String[] {"admins@domain", "users@domain"} ;
			userarray =arr;

			return userarray;
		}



		/// <summary>
		/// Turns a mask into a letter code; only the listed combinations are recognised, and any
		/// other mask, including 0, gives an empty string.
		/// </summary>
		private string MapMaskToString(AccessMask accessmask)
		{
			string aceString;
			switch(accessmask)
			{
				case AccessMask.Read:
					aceString = "R";
					break;
				case AccessMask.Write:
					aceString = "W";
					break;
				case AccessMask.Execute:
					aceString = "X";
					break;
				case AccessMask.Read | AccessMask.Write:
					aceString = "RW";
					break;
				case AccessMask.Read | AccessMask.Execute:
					aceString = "RX";
					break;
				case AccessMask.Read | AccessMask.Write | AccessMask.Execute:
					aceString = "RWX";
					break;
				case AccessMask.Write | AccessMask.Execute:
					aceString = "WX";
					break;
				case AccessMask.FullControl:
					aceString = "F";
					break;
				default:
					aceString = "";
					break;					
			}
			return aceString;
			}

		/// <summary>
		/// Reports a trustee's rights on a path as a letter code; the root itself is allowed. When
		/// several supported entries match the trustee the last one wins, and no match gives an
		/// empty string.
		/// </summary>
		public FMACEStruct getACE(string trusteeUserName,string trusteeDisplayName ,bool local, string fullPath,string sid)
		{
			if(-1 == IsWithinFileSystem(Path.GetFullPath(fullPath),sid))
				throw new Minonex.Remoting.FileManager.OutOfFileSystemException(fullPath);
			string SystemRoot = Environment.GetEnvironmentVariable("SystemRoot");
			string perm="";
			string cmd = "\"" + fullPath.TrimEnd('\\') + "\" " + trusteeUserName ;	

			FSPermissions fsp = new FSPermissions();
			PermissionsInfo [] permsoutput = fsp.GetFSPermissions(fullPath.TrimEnd('\\'));
			foreach(PermissionsInfo psinfo in permsoutput)
			{
				if(psinfo.issupported &&
					psinfo.trusteename == trusteeUserName)
					perm = MapMaskToString(psinfo.accessmask);
			}
			
			FMACEStruct fma = new FMACEStruct(trusteeUserName,trusteeDisplayName,perm);
			return fma;
		}
		/// <summary>
		/// FullControl overrides the separate flags; otherwise Read, Write and Execute are OR-ed,
		/// so Read plus Execute becomes the mask shown as RX. The trustee's entry is removed before
		/// the new one is added, passing false for a file and true for anything else.
		/// </summary>
		public void setACE(FMACEStruct ace,bool local,string fullPath,string sid)
		{

			string SystemRoot = Environment.GetEnvironmentVariable("SystemRoot");
			FSPermissions fsp = new FSPermissions();
			AccessMask perm;

			if(ace.FullControl == true)
				perm = AccessMask.FullControl;
			else
			{
				perm = 0;
				if (ace.Read == true)
					perm = perm | AccessMask.Read;

				if (ace.Write == true)
					perm = perm | AccessMask.Write;

				if (ace.Execute == true)
					perm = perm | AccessMask.Execute;
			}

			PermissionsInfo [] permsinput = new PermissionsInfo[] 
				{ new PermissionsInfo(ace.TrusteeUserName,perm)}; 
			string fulpath = Path.GetFullPath(fullPath);
			if(-1 == IsWithinFileSystem(fulpath,sid))
				throw new Minonex.Remoting.FileManager.OutOfFileSystemException(fullPath);
			if(File.Exists(fulpath))
			{
				fsp.RemoveFSPermissions(fulpath,false,permsinput);
				fsp.AddFSPermissions(fulpath,false,permsinput);
			}
			else
			{
				fsp.RemoveFSPermissions(fulpath,true,permsinput);
				fsp.AddFSPermissions(fulpath,true,permsinput);
			}
		}

		/// <summary>
		/// Runs xcacls on the root granting full control to administrators, system, the admin group
		/// and the org admin, then, for indexes of 1 or more, setacl grants to the web and FTP
		/// anonymous users. Every step runs even after an earlier one failed; the result is false
		/// if any step threw or exited non-zero.
		/// </summary>
		public bool	SetMinonexDefaultsOnDomainFS(string root,string AdminGroup, string orgadmin, int w3cindex, int ftpindex)
		{
			string cacls = Environment.GetEnvironmentVariable("windir") + "\\System32\\xcacls.exe";
			string setacl = Environment.GetEnvironmentVariable("windir") + "\\System32\\setacl.exe";
			bool ret_val = true;
			try
			{
				string command = cacls;
				string args = QuoteArgument(root) + " /T /P administrators:F system:F " + QuoteArgument(AdminGroup + ":F") + " " + QuoteArgument(orgadmin + ":F") + " /Y";
				string cacl_output;
				if(Execute(command,args,out cacl_output) != 0)
					ret_val = false;
			}
			catch(Exception e)
			{
				ret_val = false;
			}

			if(w3cindex >= 1)
			{
				try
				{
					string webanon = GetWEBVisitor(w3cindex);
					string webfolder = GetWebFolder(w3cindex);

					string command = setacl;
					string args = QuoteArgument(webfolder) + " " + QuoteArgument(webanon) + " -grant RX CO -r";
					string cacl_output;
					if(Execute(command,args,out cacl_output) != 0)
						ret_val = false;
				}
				catch(Exception e)
				{
					ret_val = false;
				}
			}
			
			if(ftpindex >= 1)
			{
				try
				{
					string ftpanon = GetFTPVisitor(ftpindex);
					string ftpfolder = GetFTPFolder(ftpindex);
					// The FTP anonymous user gets one grant on the FTP folder and a recursive one
					// on its anonymous subfolder.
					string inshare = ftpfolder + "\\anonymous";

					string command = setacl;
					string args = QuoteArgument(ftpfolder) + " " + QuoteArgument(ftpanon) + " -grant RX CN";
					string cacl_output;
					if(Execute(command,args,out cacl_output) != 0)
						ret_val = false;

					command = setacl;
					args = QuoteArgument(inshare) + " " + QuoteArgument(ftpanon) + " -grant RX CO -r";
					if(Execute(command,args,out cacl_output) != 0)
						ret_val = false;
					
				}
				catch(Exception e)
				{
					ret_val = false;
				}
			}
				
			return ret_val;
		}

		/// <summary>
		/// Wraps a value in double quotes after removing any quotes inside it, so a"b becomes "ab"
		/// and null becomes an empty quoted pair; each value stays one argument.
		/// </summary>
		private static string QuoteArgument(string value)
		{
			if(value == null)
				return "\"\"";
			return "\"" + value.Replace("\"", "") + "\"";
		}
		
		/// <summary>
		/// Makes sure the FMWeb application of the site has a script map for .aspx, adding one when
		/// none exists. Returns false for an index below 1 or on any ADSI failure.
		/// </summary>
		private bool EnsureASPXMapping(int index)
		{
			bool retVal = false;

			if(index < 1)
				return false;

			bool found = false;
			DirectoryEntry de=null;
			try
			{
				string path = "IIS://localhost/w3svc/" + index + "/ROOT/FMWeb";
				de = new DirectoryEntry(path);

				PropertyValueCollection PropValues = (PropertyValueCollection ) de.Properties["ScriptMaps"];
				char[] sep;

				sep = (new string(',',1)).ToCharArray();

				foreach (string mapping in PropValues)
				{
                    // Each entry is split only at its first comma, so parms[0] is the extension,
                    // compared case-insensitively.
                    string[] parms = mapping.Split(sep, 2);
					if( parms[0].ToLower() == ".aspx")
					{
						found = true;
						break;						
					}
					
				}

				if(!found)
				{
					string aspxmapping = GetASPXMapping() ;
					de.Properties["ScriptMaps"].Add(aspxmapping);
					de.CommitChanges();
				}
				de.Close();
				retVal = true;
			}
			catch(Exception ex)
			{
				if(de != null)
					de.Close();
				retVal = false;
			}
			return retVal;
		}

		/// <summary>
		/// Builds the mapping from the Windows directory, the ASP.NET ISAPI path, a flags field and
		/// the allowed verbs.
		/// </summary>
		private string GetASPXMapping()
		{
			string WinDir = Environment.ExpandEnvironmentVariables("%windir%");	
			string mapping = ".aspx," + WinDir + "\\Microsoft.NET\\Framework\\v1.1.4322\\aspnet_isapi.dll,1,GET,HEAD,POST,DEBUG" ;
			return mapping;
		}

		/// <summary>
		/// Reads the first AnonymousUserName value of the FTP site node; errors reach the caller.
		/// </summary>
		private string GetFTPVisitor(int index)
		{
			string anonuser = null;

			string ftppath = "IIS://localhost/msftpsvc/" + index;
			DirectoryEntry ftpentry = new DirectoryEntry(ftppath);

			PropertyValueCollection user = (PropertyValueCollection)ftpentry.Properties["AnonymousUserName"];
			anonuser = user[0].ToString();

			return anonuser;
		}

		/// <summary>
		/// Reads the anonymous user from the web site's ROOT node; errors reach the caller.
		/// </summary>
		private string GetWEBVisitor(int index)
		{
			string anonuser = null;

			string ftppath = "IIS://localhost/w3svc/" + index + "/ROOT";
			DirectoryEntry ftpentry = new DirectoryEntry(ftppath);

			PropertyValueCollection user = (PropertyValueCollection)ftpentry.Properties["AnonymousUserName"];
			anonuser = user[0].ToString();

			return anonuser;
		}



		/// <summary>
		/// Returns the physical path of the site's ROOT; failures are rethrown with a message
		/// naming the index.
		/// </summary>
		private string GetWebFolder(int W3SVCIndex)
		{
			string folder = null;

			if(W3SVCIndex < 1)
				throw new Exception(string.Format(_("MSGID_WVH_12687E02"),W3SVCIndex.ToString()));
			
			try
			{
				string webpath = "IIS://localhost/w3svc/" + W3SVCIndex + "/ROOT";
				DirectoryEntry webentry = new DirectoryEntry(webpath);

				PropertyValueCollection foldercol = (PropertyValueCollection)webentry.Properties["Path"];
				folder = foldercol[0].ToString();
				webentry.Close();
			}
			catch(Exception e)
			{
				throw new Exception(string.Format(_("MSGID_WVH_BC6B0F0"),W3SVCIndex.ToString()));
			}
			return folder;
		}

		/// <summary>
		/// Appends the per-site subfolder to the log directory, e.g. index 3 adds \W3SVC3.
		/// </summary>
		private string GetWebLogFolder(int W3SVCIndex)
		{
			string folder = null;

			if(W3SVCIndex < 1)
				throw new Exception(string.Format(_("MSGID_WVH_12687E02"),W3SVCIndex.ToString()));
			
			try
			{
				string webpath = "IIS://localhost/w3svc/" + W3SVCIndex + "/ROOT";
				DirectoryEntry webentry = new DirectoryEntry(webpath);

				PropertyValueCollection foldercol = (PropertyValueCollection)webentry.Properties["LogFileDirectory"];
				folder = foldercol[0].ToString() + "\\W3SVC" + W3SVCIndex ;
				webentry.Close();
			}
			catch(Exception e)
			{
				throw new Exception(string.Format(_("MSGID_WVH_BC6B0F0"),W3SVCIndex.ToString()));
			}
			return folder;
		}


		/// <summary>
		/// FTP counterpart of GetWebFolder, reading Path from the FTP site's ROOT.
		/// </summary>
		private string GetFTPFolder(int FTPIndex)
		{
			string folder = null;

			if(FTPIndex < 1)
				throw new Exception(string.Format(_("MSGID_WVH_20402CB4"),FTPIndex.ToString()));
			
			try
			{
				string ftppath = "IIS://localhost/msftpsvc/" + FTPIndex + "/ROOT";
				DirectoryEntry ftpentry = new DirectoryEntry(ftppath);

				PropertyValueCollection foldercol = (PropertyValueCollection)ftpentry.Properties["Path"];
				folder = foldercol[0].ToString();
				ftpentry.Close();
			}
			catch(Exception e)
			{
				throw new Exception(string.Format(_("MSGID_WVH_F462867"),FTPIndex.ToString()));
			}
			return folder;
		}

		/// <summary>
		/// Appends the per-site subfolder, e.g. index 2 adds \MSFTPSVC2.
		/// </summary>
		private string GetFTPLogFolder(int FTPIndex)
		{
			string folder = null;

			if(FTPIndex < 1)
				throw new Exception(string.Format(_("MSGID_WVH_20402CB4"),FTPIndex.ToString()));
			
			try
			{
				string ftppath = "IIS://localhost/msftpsvc/" + FTPIndex + "/ROOT";
				DirectoryEntry ftpentry = new DirectoryEntry(ftppath);

				PropertyValueCollection foldercol = (PropertyValueCollection)ftpentry.Properties["LogFileDirectory"];
				folder = foldercol[0].ToString() + "\\MSFTPSVC" + FTPIndex ;
				ftpentry.Close();
			}
			catch(Exception e)
			{
				throw new Exception(string.Format(_("MSGID_WVH_F462867"),FTPIndex.ToString()));
			}
			return folder;
		}
		/// <summary>
		/// Builds a base address from the first server binding that names a host. A binding splits
		/// as IP:port:host, so :8080:host gives the protocol prefix, host and :8080, while for
		/// https the port is left out. Returns an empty string when no binding has a host or
		/// reading fails; GetProtocol runs before the try, so its errors propagate.
		/// </summary>
		private string GetWebUrl(int W3SVCIndex)
		{
			string url = "";
			string protocol = GetProtocol(W3SVCIndex);
			try
			{
				
				string webpath = "IIS://localhost/w3svc/" + W3SVCIndex;
				DirectoryEntry webentry = new DirectoryEntry(webpath);

				PropertyValueCollection serbid = (PropertyValueCollection)webentry.Properties["ServerBindings"];

				char[] sep;
				sep = (new string(':',1)).ToCharArray();
				foreach (string sb in serbid)
				{
					string[] f = sb.Split(sep,3);
					if(f[2]!="")
					{
						if(protocol.ToString() == "https")
							url = protocol + "://" + f[2].Trim();
						else
							url = protocol + "://" + f[2].Trim() + ":" + f[1];
						break;
					}
				}
				
				webentry.Close();
			}
			catch(Exception e)
			{
				url = "";
			}
			return url;
		}

		/// <summary>
		/// Walks the NetworkCards keys in order, follows each card's ServiceName to its Tcpip
		/// parameters and returns the first string of the first IPAddress value found. Returns null
		/// when the key is missing, a card key cannot be opened, or no card has TCP/IP parameters.
		/// </summary>
		public string GetIPAddress()
		{
			string interfaceKeyName = "SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion\\NetworkCards";
			String NETSVCS = "SYSTEM\\CurrentControlSet\\Services\\";

			RegistryKey HKLM =  Registry.LocalMachine ;
			RegistryKey HKLMinterface = HKLM.OpenSubKey(interfaceKeyName);
			if(HKLMinterface == null)
				return null;
			
			string [] subKeys = HKLMinterface.GetSubKeyNames();
			HKLMinterface.Close();
			foreach(string subKey in subKeys)
			{
				string HKLMinterfaceSubKey=interfaceKeyName + "\\" + subKey;
				RegistryKey RKnetcards = 
					HKLM.OpenSubKey(HKLMinterfaceSubKey); 
				if(RKnetcards == null)
					return null;
				string product = (string)RKnetcards.GetValue ("ServiceName"); 
				string TCPPath = NETSVCS + product + "\\Parameters\\Tcpip";
				RegistryKey ip = 
					HKLM.OpenSubKey(TCPPath); 
				if(ip != null)
				{
					string[] k = (string[])ip.GetValue("IPAddress");
					ip.Close();
					HKLM.Close();
					return k[0];
				}
			}
			return null;
		}

		/// <summary>
		/// Classifies path against the session root: 1 when it is the root (compared ignoring
		/// case), 0 when it lies below it, -1 otherwise or when the session cannot be loaded. With
		/// root D:\org, D:\org\web gives 0 and D:\orgx gives -1, since the prefix test demands the
		/// separator.
		/// </summary>
		public int IsWithinFileSystem(string path,string sid)
		{
			string filepath = Path.GetFullPath(path);
			int return_val = -1;
			try
			{
				// Loading the session here also renews its idle timer.
				FMSessionStruct FMSession = getSession(sid);
				string fstRoot = Path.GetFullPath(FMSession.FileSystemRoot);
				if(filepath.ToUpper() == fstRoot.ToUpper())
					return_val = 1;
				else if(filepath.StartsWith(fstRoot.TrimEnd('\\', Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar))
					return_val = 0;
				else
					return_val = -1;
			}
			catch(Exception e)
			{
				return_val = -1;
			}
			return return_val;
		}
		
		/// <summary>
		/// Returns https only when AccessSSLFlags of the site's ROOT is exactly 8; an index below 1
		/// gives http.
		/// </summary>
		private string GetProtocol(int W3SVCIndex)
		{
			string protocol = "http";
			int ssl=0;
			if(W3SVCIndex < 1)
				protocol = "http";
			else
			{
				DirectoryEntry entry = new DirectoryEntry("IIS://localhost/W3SVC/"+ W3SVCIndex + "/ROOT");
				ssl = (int) entry.Properties["AccessSSLFlags"][0];
				if(ssl == 8)
					protocol = "https";
				else
					protocol = "http";
			}
			return protocol;
		}

		private void EnableFM(int ind)
		{
			EnableDisableFM(ind,true);
		}

		private void DisableFM(int ind)
		{
			EnableDisableFM(ind,false);
		}

		/// <summary>
		/// Sets accessread on FMWeb to the flag; indexes below 1 are ignored and failures are
		/// rethrown naming the index.
		/// </summary>
		private void EnableDisableFM(int W3SVCIndex,bool read)
		{
			if(W3SVCIndex < 1)
				return;
			try
			{
				string filemanpath =  "IIS://localhost/w3svc/" + W3SVCIndex + "/ROOT/FMWeb";
				DirectoryEntry fmweb = new DirectoryEntry(filemanpath);
				fmweb.Invoke("Put", new object[] {"accessread",read});
				fmweb.CommitChanges();
			}
			catch(Exception e)
			{
				throw new Exception(string.Format(_("MSGID_WVH_BC6B0F0"),W3SVCIndex));
			}
		}
		/// <summary>
		/// Runs a program without the shell and returns its exit code with trimmed standard output.
		/// Output is read to the end before WaitForExit so that a child filling its output pipe
		/// does not block both sides. A launch failure returns -99 with the error text in output.
		/// </summary>
		private static int Execute(string command,string args,out string output)
		{
			int ret_val = 0;
			try
			{
				Process runProcess = new Process();
				runProcess.StartInfo.FileName = command;
				runProcess.StartInfo.UseShellExecute = false;
				runProcess.StartInfo.RedirectStandardOutput = true;
				runProcess.StartInfo.Arguments = args;

				runProcess.Start();
				output = runProcess.StandardOutput.ReadToEnd().Trim();
				runProcess.WaitForExit();
				ret_val = runProcess.ExitCode;
				runProcess.Close();
			}
			catch(Exception e)
			{
				ret_val = -99;
				output = "Error executing " + command + " : " + e.Message.ToString();                                                 
			}
			return ret_val;
		}	

		/// <summary>
		/// An existing virtual directory of that name is removed first; Find throws when nothing
		/// matches, which the empty catch absorbs. The new one is then added, pointed at the
		/// install path, made an application, and committed before its parent.
		/// </summary>
		private void	CreateFMVirtualDirectory (int index)
		{
			string path = "IIS://localhost/w3svc/" + index + "/ROOT";
			DirectoryEntry de= new DirectoryEntry(path);
			try
			{
				DirectoryEntry newde = (DirectoryEntry)de.Children.Find(FilemnagerVirtualDirectory.VDName,"IIsWebVirtualDir");
				if(newde != null)
					DeleteFMVirtualDirectory(index);
			}
			catch(Exception e)
			{
			}

			DirectoryEntry vd = de.Children.Add(FilemnagerVirtualDirectory.VDName, "IIsWebVirtualDir");
			vd.Invoke("Put", new Object[] { "Path", FilemnagerVirtualDirectory.InstallPath });
			vd.Invoke("Put", new Object[] { "AppFriendlyName", "Minonex File Manager" });
			vd.Invoke("AppCreate2", new Object[] { 2 });
			vd.Invoke("Put", new Object[] { "KeyType", "IIsWebVirtualDir" });
			vd.CommitChanges();
			de.CommitChanges();
		}
		/// <summary>
		/// Removes the virtual directory if present; lookup and removal errors are ignored.
		/// </summary>
		private void	DeleteFMVirtualDirectory (int index)
		{
			string path = "IIS://localhost/w3svc/" + index + "/ROOT";
			DirectoryEntry de= new DirectoryEntry(path);
			try
			{
				DirectoryEntry newde = (DirectoryEntry)de.Children.Find(FilemnagerVirtualDirectory.VDName,"IIsWebVirtualDir");
				if(newde != null)
					de.Children.Remove(newde);
			}
			catch(Exception e)
			{
			}
		}

		/// <summary>
		/// Sums file lengths under fullpath. Missing or empty paths and levels above 10000 give 0,
		/// and an exception anywhere in a directory's listing makes that directory count as 0.
		/// Folders named System Volume Information are skipped.
		/// </summary>
		private long GetDirectorySizeRecursively(string fullpath, int level)
		{
			if(level > 10000 || fullpath == null || fullpath == "")
			{
				return 0;
			}
			if(!Directory.Exists(fullpath))
			{
				return 0;
			}
			try
			{
				DirectoryInfo di = new DirectoryInfo(fullpath);
				FileSystemInfo [] FSinfoarray = di.GetFileSystemInfos();
				long size = 0;
				foreach(FileSystemInfo fsinfo in FSinfoarray)
				{
					if((FileAttributes.Directory & fsinfo.Attributes) > 0)
					{
						// we dont want to recurse infinitely due to some symlink bugs like in windows var
						if(fsinfo.Name == "System Volume Information")
						{
						}
						else
						{
							size += GetDirectorySizeRecursively(fsinfo.FullName, ++level);
						}
					}
					else
					{
						size += ((FileInfo)fsinfo).Length;
					}
				}
				return size;
			}
			catch(Exception e)
			{
				return (long)0;
			}
		}

		/// <summary>
		/// Returns 0 when the length cannot be read, including for a file that does not exist.
		/// </summary>
		private long GetFileSize(string path)
		{
			long size=0;
			try
			{
				System.IO.FileInfo fi = new FileInfo(path);
				size = fi.Length;
			}
			catch(Exception e)
			{
				size = 0;
			}
			return size;
		}
		
		/// <summary>
		/// Finds the org admin's quota limit on the drive holding the root. If quotas are disabled
		/// on that drive, tracking is switched on before the lookup.
		/// </summary>
		private long GetDiskQuota(string sid)
		{
			char dletter = GetDriveLetter(sid);
			
			string driveletter = new string(dletter,1);
			driveletter += ":\\" ;
			string orgadmin = GetOrgAdmin(sid);
			try
			{
				DiskQuotaControl diskQuotaControl = new DiskQuotaTypeLibrary.DiskQuotaControlClass();
				diskQuotaControl.Initialize(driveletter,true);
				if(diskQuotaControl.QuotaState == QuotaStateConstants.dqStateDisable)
					diskQuotaControl.QuotaState = QuotaStateConstants.dqStateTrack;
				
				DIDiskQuotaUser diskQuotaUser = diskQuotaControl.FindUser
					(diskQuotaControl.TranslateLogonNameToSID(orgadmin));
				long userQuotaLimit = (long)diskQuotaUser.QuotaLimit;
				return userQuotaLimit ;
			}
			catch(Exception e)
			{
				throw e;
			}
		}
		
		/// <summary>
		/// Current size of the whole session tree, measured from its root.
		/// </summary>
		private long GetFSTSize(string sid)
		{
			FMSessionStruct session = getSession(sid);
			string fullpath = Path.GetFullPath(session.FileSystemRoot);
			return GetDirectorySizeRecursively(fullpath,0);
		}

		/// <summary>
		/// Needs a root of the form X:\; anything else throws, and a root shorter than three
		/// characters fails on indexing.
		/// </summary>
		private char GetDriveLetter(string sid)
		{
			FMSessionStruct session = getSession(sid);
			char dletter = session.FileSystemRoot[0];
			if(session.FileSystemRoot[1]== ':' 
				&& session.FileSystemRoot[2]=='\\')
				return dletter;
			else
				throw new Exception(_("MSGID_WVH_2EB62E8"));
		}
		/// <summary>
		/// Reads the first line of Config\orgadminname two levels above the root: for root
		/// D:\a\b\c, Directory is D:\a\b and its Parent D:\a, giving D:\a\Config\orgadminname.
		/// </summary>
		private string GetOrgAdmin(string sid)
		{
			FMSessionStruct session = getSession(sid);
			FileInfo fi = new FileInfo(session.FileSystemRoot);
			string filepath = fi.Directory.Parent.FullName + "\\Config\\orgadminname";
			FileStream file = new FileStream(filepath,FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
			TextReader tr = new StreamReader(file);
			string orgname = tr.ReadLine().Trim();
			return orgname;
		}
		
		
	
	}

}
