using System;
using System.IO;
using System.DirectoryServices;
using System.Runtime.Serialization;
using WVH = Minonex.WVH;

namespace Minonex.Remoting.FileManager
{
	/// <summary>
	/// Has only getters, so the flags and trustee names are fixed once a constructor has run.
	/// </summary>
	[Serializable]
	public struct FMACEStruct
	{
		private bool _read;
		private bool _write;
		private bool _execute;
		private bool _fullcontrol;
		private string _trustee_user_name;
		private string _trustee_display_name;

		/// <summary>
		/// Sets all four flags to b, and uses the trustee as both user name and display name.
		/// </summary>
		public FMACEStruct(string trustee, bool b)
		{
			this._read = b;
			this._write = b;
			this._execute = b;
			this._fullcontrol = b;
			this._trustee_user_name = trustee;
			this._trustee_display_name = trustee;
		}

		public FMACEStruct(string trusteeUserName, string  trusteeDisplayName, string ACL)
		{
			// Upper-casing makes the codes case-insensitive. A null ACL throws
			// NullReferenceException here.
			string acl = ACL.ToUpper();

			bool r, w, e, f;
			// The letters must appear in the order R, W, X. For example, "rw" becomes "RW", which
			// gives read and write with no execute or full control. "WR" matches no case and
			// grants nothing. "F" sets all four flags.
			switch (acl)
			{
				case "NULL":	f=false;	e=false;	w=false;	r=false;	break;
				case "F":	f=true;		e=true;		w=true;		r=true;		break;
				case "R":	f=false;	e=false;	w=false;	r=true;		break;
				case "RW":	f=false;	e=false;	w=true;		r=true;		break;
				case "RWX":	f=false;	e=true;		w=true;		r=true;		break;
				case "RX":	f=false;	e=true;		w=false;	r=true;		break;
				case "W":	f=false;	e=false;	w=true;		r=false;	break;
				case "WX":	f=false;	e=true;		w=true;		r=false;	break;
				case "X":	f=false;	e=true;		w=false;	r=false;	break;
				// For old users ACLs, we grant them Read-Only access.
				case "": f=false;	e=false;	w=false;	r=true;		break;
				// Any other text, such as "XR" or "RWXF", denies all four permissions. This
				// differs from the empty string, which grants read.
				default:					f=false;	e=false;	w=false;	r=false;	break;
			}
			this._read = r;
			this._write = w;
			this._execute = e;
			this._fullcontrol = f;
			this._trustee_user_name = trusteeUserName;
			this._trustee_display_name = trusteeDisplayName;
		}

		public FMACEStruct(string trusteeUserName,  string trusteeDisplayName, bool b)
		{
			_read = b;
			_write = b;
			_execute = b;
			_fullcontrol = b;
			this._trustee_user_name = trusteeUserName;
			this._trustee_display_name = trusteeDisplayName;
		}

		/// <summary>
		/// Sets each flag on its own, and uses the trustee as both user name and display name.
		/// </summary>
		public FMACEStruct(string trustee, bool r, bool w, bool e, bool f)
		{
			this._read = r;
			this._write = w;
			this._execute = e;
			this._fullcontrol = f;
			this._trustee_user_name = trustee;
			this._trustee_display_name = trustee;
		}

		public FMACEStruct(string trusteeUserName,  string trusteeDisplayName, bool r, bool w, bool e, bool f)
		{
			this._read = r;
			this._write = w;
			this._execute = e;
			this._fullcontrol = f;
			this._trustee_user_name = trusteeUserName;
			this._trustee_display_name = trusteeDisplayName;
		}
		
		public bool Read
		{
			get {return this._read;}
		}

		public bool Write
		{
			get {return this._write;}
		}

		public bool Execute
		{
			get {return this._execute;}
		}

		public bool FullControl
		{
			get {return this._fullcontrol;}
		}
		
		public string TrusteeUserName
		{
			get {return this._trustee_user_name;}
		}
		
		public string TrusteeDisplayName
		{
			get {return this._trustee_display_name;}
		}
	}
	

	[Serializable]
	public struct DomainStruct
	{
		public string _DomainName;
		private int _IISIndex;
		private string _webFolder;
		private string _webLogFolder;

		/// <summary>
		/// Makes no IIS lookup. The index becomes -1, the name is empty, and both folders point at
		/// the given root.
		/// </summary>
		public DomainStruct(string root)
		{
			_DomainName = "";
			_IISIndex = -1;
			_webFolder = _webLogFolder = root;
		}

		public DomainStruct(int index)
		{
			_IISIndex = index;

			// A zero or negative index skips the metabase. The index is kept as given, the name is
			// empty and both folders are null.
			if (index <= 0)
			{
				_DomainName = "";
				_webFolder = _webLogFolder = null;
			}
			else
			{
				string loc = "IIS://localhost/w3svc/" + index.ToString();
				DirectoryEntry dir = null;
				try
				{
					dir = new DirectoryEntry(loc);
					// Errors reading the site comment or the ROOT path are rethrown, so the
					// constructor fails. Errors reading the log directory are only recorded as a
					// null log folder.
					_DomainName = dir.Properties["ServerComment"].Value.ToString();
				}
				catch(System.Exception)
				{
					_DomainName = null;
					throw;
				}

				try 
				{ 
					dir = new DirectoryEntry(loc + "/ROOT");
					PropertyValueCollection pvc = dir.Properties["Path"];
					// The Path property of the site's ROOT virtual directory is used as its
					// content folder.
					_webFolder = pvc[0].ToString();
				}
				catch(System.Exception)
				{
					_webFolder = null;
					throw;
				}

				try
				{
					dir = new DirectoryEntry(loc);
					PropertyValueCollection pvc = dir.Properties["LogFileDirectory"];
					// A LogFileDirectory of "C:\Logs" with index 3 gives "C:\Logs\W3SVC3".
					_webLogFolder = pvc[0].ToString() + @"\W3SVC" + index.ToString();
				}
				catch (System.Exception) 
				{
					_webLogFolder = null;
				}
			}
		}
		public int IISIndex
		{
			get {return _IISIndex;}
		}
		public string WebFolder
		{
			get {return _webFolder;}
		}
		public string WebLogFolder
		{
			get {return _webLogFolder;}
		}
		public string DomainName
		{
			get {return this._DomainName;}
		}
	}

	[Serializable]
	public struct FMSessionStruct
	{
		private bool isValid;
		private string _CssFile;
		private string helpUrlHost;
		private string historytrail;
		private FolderOperations _folderOperation;
		private FileManagerAction _fmAction;
		private string _fmCurrDir;
		private string _fmCurrFile;
		private string adpath;
		private string fstRoot;
		private DateTime mTime;
		
		private int ftpIndex;
		private string ftpFolder;
		private string ftpLogFolder;
		private string orgadmin;

		/// <summary>
		/// Element 0 is the parent domain. ParentDomain, WebFolder, WebLogFolder and IISIndex all
		/// read only that element.
		/// </summary>
		private DomainStruct[] domains;
		
		/// <summary>
		/// Follows the DomainStruct lookup for the FTP site. Each of the two lookups falls back to
		/// fstRoot on its own if it fails, and neither throws.
		/// </summary>
		private void GetFtpInfo( int msftp ) 
		{
			if (msftp <= 0)
			{
				// fstRoot already ends in a backslash at this point, because the constructor sets
				// it first. For example, "D:\site" becomes "D:\site\" for both FTP folders.
				ftpLogFolder = ftpFolder = fstRoot;
				return;
			}
			else
			{
				string loca = "IIS://localhost/msftpsvc/" + msftp.ToString();
				try
				{
					DirectoryEntry dir = new DirectoryEntry (loca );
					PropertyValueCollection pvc = dir.Properties["LogFileDirectory"];
					// A LogFileDirectory of "C:\Logs" with FTP index 1 gives "C:\Logs\MSFTPSVC1".
					ftpLogFolder = pvc[0].ToString() + @"\MSFTPSVC" + msftp.ToString();
				} 
				catch (System.Exception) {ftpLogFolder = fstRoot;}

				try 
				{
					loca = "IIS://localhost/msftpsvc/" + msftp.ToString() + "/ROOT";
					DirectoryEntry dir = new DirectoryEntry (loca);
					PropertyValueCollection pvc = dir.Properties["Path"];
					ftpFolder = pvc[0].ToString();
				}
				catch (System.Exception) { ftpFolder = fstRoot; }
			}
		}

		/// <summary>
		/// A new session is valid, set to FILEOP with UPLOAD, positioned at the root folder, and
		/// has no current file.
		/// </summary>
		public FMSessionStruct(string adp, string fr, DateTime t, DomainStruct[] _domains, int msftp)
		{
			this._CssFile = "";
			this.historytrail = "";
			this.isValid = true;
			this.helpUrlHost = null;
			this._folderOperation = FolderOperations.UPLOAD;
			this._fmAction = FileManagerAction.FILEOP;
			this.adpath = adp;
			// Adds a trailing backslash so the root can be joined with names. A null fr throws
			// here.
			this.fstRoot = (fr.EndsWith(@"\")) ? fr : fr + @"\";
			this._fmCurrFile = null;
			this._fmCurrDir = this.fstRoot;
			this.mTime = t;
			// A struct constructor must assign every field before it calls an instance method.
			// That is why these raw values are set before GetFtpInfo runs.
			this.ftpLogFolder = fr;
			this.ftpFolder = fr;
			this.ftpIndex = msftp;
			this.domains = _domains;
			this.orgadmin = "";

			// Replaces the two FTP folder values set just above, using the metabase or fstRoot.
			GetFtpInfo(msftp);
		}
		
		// properties implementation as per specified criteria
		public FolderOperations FolderOperation
		{
			get {return this._folderOperation;}
			set {this._folderOperation = value;}
		}

		public string HelpUrlHost
		{
			get {return this.helpUrlHost;}
			set {this.helpUrlHost = value;}
		}

		public string HistoryTrail
		{
			get {return this.historytrail;}
			set {this.historytrail = value;}
		}

		public string CSSFile
		{
			get {return this._CssFile;}
			set {this._CssFile = value;}
		}

		public string OrgAdmin
		{
			get {return this.orgadmin;}
			set {this.orgadmin = value;}
		}
		public string FMCurrDir
		{
			get {return this._fmCurrDir;}
			set {this._fmCurrDir = value;}
		}
		public string FMCurrFile
		{
			get {return this._fmCurrFile;}
			set {this._fmCurrFile = value;}
		}
		public FileManagerAction FMAction
		{
			get {return this._fmAction;}
			set {this._fmAction = value;}
		}
		public DateTime ModificationTime
		{
			get {return this.mTime;}
			set {this.mTime = value;}
		}
		public DomainStruct[] AllDomains
		{
			get {return this.domains;}
			set {this.domains = value;}
		}
		public DomainStruct ParentDomain
		{
			// Unlike WebFolder and IISIndex, this has no null check. A null array throws
			// NullReferenceException, and an empty array throws IndexOutOfRangeException.
			get {return this.domains[0];}
		}
		public bool IsValid
		{
			get {return this.isValid;}
			set {this.isValid = value;}
		}
		public string FileSystemRoot
		{
			get {return this.fstRoot;}
			set {this.fstRoot = value;}
		}
		public string WebFolder
		{
			get 
			{
				if (domains == null) return null;
				else return domains[0].WebFolder;	
			}
		}

		public string WebLogFolder
		{
			get 
			{
				if (domains == null) return null;
				else return domains[0].WebLogFolder;	
			}
		}
		public string FTPFolder
		{
			get {return ftpFolder;}
		}
		public string FTPLogFolder
		{
			get {return ftpLogFolder;}
		}
		public string ADPath
		{
			get {return this.adpath;}
			set {this.adpath = value;}
		}

		public int FTPIndex
		{
			get {return ftpIndex;}
		}
		public int IISIndex
		{
			// Returns -1 when there are no domains, the same value a DomainStruct built from a
			// root reports.
			get {return domains == null ? -1 : domains[0].IISIndex;}
		}

	} // end of struct

	[Serializable]
	public struct FMDirectoryInfo
	{
		string _FullName;
		string _Name;

		public FMDirectoryInfo(string FullPath)
		{
			// Any failure while building the DirectoryInfo, such as a bad path or denied access,
			// is reported as CannotReadException carrying the requested path.
			try
			{
				DirectoryInfo directory = new DirectoryInfo(FullPath);
				_FullName = directory.FullName;
				_Name = directory.Name;
			} 
			catch (System.Exception)
			{
				// if FileInfo cannot be reached it implies PermissionsException means that session did not have read rights
				throw new CannotReadException(FullPath);
			}
		}
		public string FullName
		{
			get {return _FullName;}
			set {_FullName = value;}
		}
		public string Name
		{
			get {return _Name;}
			set {_Name = value;}
		}
		/// <summary>
		/// Reads the disk again from _FullName on each call, so the result reflects the folder's
		/// current contents.
		/// </summary>
		public FMDirectoryInfo[] GetDirectories()
		{
			DirectoryInfo dti = new DirectoryInfo(this._FullName);
			DirectoryInfo[] dirs = dti.GetDirectories();
			FMDirectoryInfo[] fmdirs = new FMDirectoryInfo[dirs.Length];
			for (int i = 0 ; i < dirs.Length ; i++)
			{
				// save each one as a plain vanilla FMDirectoryInfo Object.
				fmdirs[i].FullName = dirs[i].FullName;
				fmdirs[i].Name = dirs[i].Name;
			}
			return fmdirs;
		}
		public FMFileInfo[] GetFiles()
		{
			// Errors from listing the folder propagate unchanged. Each file then goes through the
			// FMFileInfo constructor.
			FileInfo[] files = new DirectoryInfo(this._FullName).GetFiles();
			FMFileInfo[] fmfiles = new FMFileInfo[files.Length];
			for (int i = 0 ; i < files.Length ; i++)
				fmfiles[i] = new FMFileInfo(files[i].FullName);
			return fmfiles;
		}
	}

	[Serializable]
	public struct FMFileInfo
	{
		string _FullName;
		string _Name;
		string _Extension;
		string _directoryName;

		public FMFileInfo(string fullPath)
		{
			FileInfo file = new FileInfo(fullPath);
			_FullName = file.FullName;
			_Name = file.Name;
			// FileInfo.Extension keeps the dot, so "a.txt" gives ".txt", and a name without an
			// extension gives an empty string.
			_Extension = file.Extension;
			_directoryName = file.DirectoryName;
		}
		public string FullName
		{
			get {return _FullName;}
			set {_FullName = value;}
		}
		public string Name
		{
			get {return _Name;}
			set {_Name = value;}
		}
		public string Extension
		{
			get {return _Extension;}
		}
		public string DirectoryName
		{
			get { return _directoryName; }
		}
	}

	[Serializable]
	public class OutOfFileSystemException : System.Exception
	{
		public string filepath;
		public OutOfFileSystemException(string s) { filepath = s; }
		public OutOfFileSystemException(SerializationInfo info, StreamingContext context)
			: base(info, context) 
		{
			filepath = info.GetString("filepath");
		}
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info,context);
			info.AddValue("filepath", filepath);
		}
	}
	
	[Serializable]
	public class CannotReadException : System.Exception
	{
		public string filepath;
		public CannotReadException(string s) { filepath = s; }
		//constructor needed for serialization when exception propagates from a remoted server.
		public CannotReadException(SerializationInfo info, StreamingContext context)
			: base(info, context) 
		{
			filepath = info.GetString("filepath");
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info,context);
			info.AddValue("filepath", filepath);
		}
	}

	[Serializable]
	public class NonEmptyFolderException:System.Exception
	{
		/// <summary>
		/// Stored under the key "folderpath", which the serialization constructor reads back.
		/// </summary>
		public string folderpath;

		public NonEmptyFolderException(string s) { folderpath = s; }
		//constructor needed for serialization when exception propagates from a remoted server.
		public NonEmptyFolderException(SerializationInfo info, StreamingContext context)
			: base(info, context) 
		{
			folderpath = info.GetString("folderpath");
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info,context);
			info.AddValue("folderpath", folderpath);
		}
	}

	[Serializable]
	public class QuotaExceededException:System.Exception
	{
		public long quotavalue;
		/// <summary>
		/// Both values are written as long and read back with GetInt64, so they keep their full
		/// 64-bit range after serialization.
		/// </summary>
		public long usedvalue;

		public QuotaExceededException(long qval,long uval) {quotavalue=qval;usedvalue=uval;}
		//constructor needed for serialization when exception propagates from a remoted server.
		public QuotaExceededException(SerializationInfo info, StreamingContext context)
			: base(info, context) 
		{
			quotavalue = info.GetInt64("quotavalue");
			usedvalue = info.GetInt64("usedvalue");
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info,context);
			info.AddValue("quotavalue", quotavalue);
			info.AddValue("usedvalue", usedvalue);
		}
	}

}
