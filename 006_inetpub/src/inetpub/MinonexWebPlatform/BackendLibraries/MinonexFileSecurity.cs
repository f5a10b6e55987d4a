/*
 * Translates between a simple permission model (an AccessMask, an InheritanceFlags case, a deny
 * flag and a trustee name) and Windows ACE data from Microsoft.Win32.Security, and applies it to
 * files and folders. PermissionsInfo converts both ways: the name-based constructors resolve a Sid
 * and compute the ACE access type and flags, while the Ace constructor maps them back and records
 * whether the mapping was supported. FSPermissions turns a PermissionsInfo array into a DACL:
 * SetFSPermissions writes a freshly built DACL, while AddFSPermissions and RemoveFSPermissions
 * edit each object's existing DACL. Recursive walks cover files and subfolders, skip reparse
 * points, and skip names given to SetFSFilter.
 */
using System;
using System.IO;
using System.Collections;
using Microsoft.Win32.Security;

namespace SyteFen
{
	/// <summary>
	/// Bit flags that may be combined; only an exact FullControl value gets special treatment when
	/// mapped to ACE rights.
	/// </summary>
	[Flags]
	public enum AccessMask : uint
	{
		Read	= 0x00000001,
		Write	= 0x00000002,
		Execute	= 0x00000004,
		Modify	= 0x00000008,
		FullControl	= 0x00000010,
		Traverse	= 0x00000020,
	}
	/// <summary>
	/// Not flags: each value is one case that MapInheritanceToAceFlags maps to a fixed AceFlags
	/// combination; None and ContainerInherit are aliases for the first two values.
	/// </summary>
	public enum InheritanceFlags
	{
		Thisfolderonly				= 0x00000000,
		Thisfolderandsubfolders		= 0x00000001,
		Thisfolderandsubfoldersandfiles	= 0x00000002,
		Thisfolderandfiles =		0x00000003,

		filesandsubfolders =		0x00000004,
		filesonly =					0x00000005,
		subfoldersonly =			0x00000006,
		None =						Thisfolderonly,
		ContainerInherit =			Thisfolderandsubfolders,
	}

	public class PermissionsInfo
	{
		private string				m_trusteename;
		private	AccessMask			m_accessmask;
		private	InheritanceFlags	m_inheritanceflags;
		private bool				m_bInherited;
		private bool				m_bDeny;
		/// <summary>
		/// Only the Ace constructor sets this; the name-based constructors leave it at its default
		/// of false.
		/// </summary>
		private bool				m_bsupported;


		private Sid					m_sid;
		private FileAccessType		m_accesstype;
		private AceFlags			m_aceflags;

		
		/// <summary>
		/// Map the AccessMask enum to AceAccessType
		/// </summary>
		private void MapAccessMaskToAceAccessType()
		{
			// Starts from zero so only bits from the current mask are OR'd in; FullControl must
			// match exactly, so Read|FullControl (0x11) skips this branch, drops the FullControl
			// bit and yields only FILE_GENERIC_READ.
			m_accesstype	= 0;
			if (m_accessmask == AccessMask.FullControl)
			{
				m_accesstype = FileAccessType.FILE_ALL_ACCESS;
				return;
			}
			// Each remaining flag adds its own right independently, e.g. Read|Write (0x3) gives
			// FILE_GENERIC_READ | FILE_GENERIC_WRITE.
			if ((m_accessmask & AccessMask.Read) == AccessMask.Read)
			{
				m_accesstype |= FileAccessType.FILE_GENERIC_READ;
			}
			if ((m_accessmask & AccessMask.Write) == AccessMask.Write)
			{
				m_accesstype |= FileAccessType.FILE_GENERIC_WRITE;
			}
			if ((m_accessmask & AccessMask.Execute) == AccessMask.Execute)
			{
				m_accesstype |= FileAccessType.FILE_GENERIC_EXECUTE;
			}
			if ((m_accessmask & AccessMask.Modify) == AccessMask.Modify)
			{
				m_accesstype |= FileAccessType.FILE_GENERIC_MODIFY;
			}
			if ((m_accessmask & AccessMask.Traverse) == AccessMask.Traverse)
			{
				m_accesstype |= FileAccessType.FILE_TRAVERSE;
			}
		}
		/// <summary>
		/// Map the InheritanceFlags to corresponding AceFlags
		/// </summary>
		private void MapInheritanceToAceFlags()
		{
			// Cases that exclude this folder add INHERIT_ONLY_ACE so the ACE is only inherited by
			// children; the default of zero is reached only by values outside 0 to 6, such as a
			// cast integer.
			switch (m_inheritanceflags)
			{
				case InheritanceFlags.Thisfolderonly:
					m_aceflags	= AceFlags.NO_PROPAGATE_INHERIT_ACE;
					break;
				case InheritanceFlags.Thisfolderandsubfolders:
					m_aceflags	= AceFlags.CONTAINER_INHERIT_ACE;
					break;
				case InheritanceFlags.Thisfolderandsubfoldersandfiles:
					m_aceflags	= AceFlags.OBJECT_INHERIT_ACE | AceFlags.CONTAINER_INHERIT_ACE;
					break;
				case InheritanceFlags.Thisfolderandfiles:
					m_aceflags	= AceFlags.OBJECT_INHERIT_ACE ;
					break;
				case InheritanceFlags.filesandsubfolders:
					m_aceflags	= AceFlags.OBJECT_INHERIT_ACE | AceFlags.CONTAINER_INHERIT_ACE | AceFlags.INHERIT_ONLY_ACE;
					break;
				case InheritanceFlags.filesonly:
					m_aceflags	= AceFlags.OBJECT_INHERIT_ACE | AceFlags.INHERIT_ONLY_ACE;
					break;
				case InheritanceFlags.subfoldersonly:
					m_aceflags	= AceFlags.CONTAINER_INHERIT_ACE | AceFlags.INHERIT_ONLY_ACE;
					break;
				default:
					m_aceflags	= (AceFlags)0;
					break;
			}
		}
		/// <summary>
		/// Convert PermissionsInfo to  corresponding AceInfo
		/// Initialize the Sid, AccessType, and Flags
		/// </summary>
		private void PermissionInfoToAceInfo()
		{
			// The Sid is resolved first, then both mappings run on the fields the constructor has
			// already stored, so those fields must be assigned before this is called.
			m_sid		= new Sid(m_trusteename);
			MapAccessMaskToAceAccessType();
			MapInheritanceToAceFlags();
		}
		/// <summary>
		/// Map the FileAccessType of Ace to corresponding AccessMask.
		/// </summary>
		private void MapAceAccessTypeToAccessMask()
		{
			// Reverse mapping: full access needs every FILE_ALL_ACCESS bit; Modify and Traverse
			// are never produced here, and an access type covering none of the three generic sets
			// leaves the mask zero and marks the entry unsupported.
			m_accessmask	= 0;
			if ((m_accesstype & FileAccessType.FILE_ALL_ACCESS) == FileAccessType.FILE_ALL_ACCESS)
			{
				m_accessmask	= AccessMask.FullControl;
				return;
			}
			if ((m_accesstype & FileAccessType.FILE_GENERIC_READ) == FileAccessType.FILE_GENERIC_READ)
			{
				m_accessmask |= AccessMask.Read;
			}
			if ((m_accesstype & FileAccessType.FILE_GENERIC_WRITE) == FileAccessType.FILE_GENERIC_WRITE)
			{
				m_accessmask |= AccessMask.Write;
			}
			if ((m_accesstype & FileAccessType.FILE_GENERIC_EXECUTE) == FileAccessType.FILE_GENERIC_EXECUTE)
			{
				m_accessmask |= AccessMask.Execute;
			}
			if (m_accessmask == 0)
			{
				m_bsupported	= false;
			}
		}
		/// <summary>
		/// Map the AceFlags of ACE to corresponding InheritanceFlags
		/// </summary>
		private void MapAceFlagsToInheritance()
		{
			// Only the four inheritance bits are kept, so INHERITED_ACE and other bits do not
			// change the result; combinations not listed mark the entry unsupported and leave the
			// inheritance at its default of Thisfolderonly.
			switch ((AceFlags)(m_aceflags & (AceFlags.OBJECT_INHERIT_ACE | AceFlags.CONTAINER_INHERIT_ACE
											| AceFlags.NO_PROPAGATE_INHERIT_ACE | AceFlags.INHERIT_ONLY_ACE)))
			{
				case AceFlags.CONTAINER_INHERIT_ACE:
					m_inheritanceflags	= InheritanceFlags.Thisfolderandsubfolders;
					break;
				case AceFlags.NO_PROPAGATE_INHERIT_ACE:
					m_inheritanceflags	= InheritanceFlags.Thisfolderonly;
					break;
				case AceFlags.OBJECT_INHERIT_ACE:
					m_inheritanceflags = InheritanceFlags.Thisfolderandfiles;
					break;
				case AceFlags.OBJECT_INHERIT_ACE | AceFlags.CONTAINER_INHERIT_ACE:
					m_inheritanceflags = InheritanceFlags.Thisfolderandsubfoldersandfiles;
					break;
				case AceFlags.OBJECT_INHERIT_ACE | AceFlags.CONTAINER_INHERIT_ACE | AceFlags.INHERIT_ONLY_ACE:
					m_inheritanceflags = InheritanceFlags.filesandsubfolders;
					break;
				case AceFlags.CONTAINER_INHERIT_ACE | AceFlags.INHERIT_ONLY_ACE:
					m_inheritanceflags = InheritanceFlags.subfoldersonly;
					break;
				case AceFlags.OBJECT_INHERIT_ACE | AceFlags.INHERIT_ONLY_ACE:
					m_inheritanceflags = InheritanceFlags.filesonly;
					break;
				case AceFlags.OBJECT_ONLY_ACE:
					break;
				default:
					m_bsupported	= false;
					break;

			}
		}


		/// <summary>
		/// Constructor for PermissionsInfo given
		/// </summary>
		/// <param name="trusteename"></param>
		/// <param name="accessmask"></param>
		/// <param name="inheritanceflags"></param>
		/// <param name="bDeny"></param>
		public PermissionsInfo(string trusteename, AccessMask accessmask, InheritanceFlags inheritanceflags, bool bDeny)
		{
			// Fields are stored before PermissionInfoToAceInfo runs because it reads them to build
			// the Sid, access type and ACE flags.
			m_trusteename		= trusteename;
			m_accessmask		= accessmask;
			m_inheritanceflags	= inheritanceflags;
			m_bDeny				= bDeny;
			PermissionInfoToAceInfo();
		}

		/// <summary>
		/// Constructor for PermissionsInfo.
		/// Supplied Default values are
		///	AccessMask			= Full Control
		///	InheritanceFlags	= Thisfolderandsubfoldersandfiles
		///	Deny				= false
		/// </summary>
		/// <param name="trusteename"></param>
		public PermissionsInfo(string trusteename)
		{
			// Defaults to an allow entry with FullControl that applies to this folder, its
			// subfolders and its files.
			m_trusteename		= trusteename;
			m_accessmask		= AccessMask.FullControl;
			m_inheritanceflags	= InheritanceFlags.Thisfolderandsubfoldersandfiles;
			m_bDeny				= false;
			PermissionInfoToAceInfo();
		}
		/// <summary>
		/// Constructor for PermissionsInfo given
		/// </summary>
		/// <param name="trusteename"></param>
		/// <param name="accessmask"></param>
		public PermissionsInfo(string trusteename, AccessMask accessmask)
		{
			m_trusteename		= trusteename;
			m_accessmask		= accessmask;
			m_inheritanceflags	= InheritanceFlags.Thisfolderandsubfoldersandfiles;
			m_bDeny				= false;
			PermissionInfoToAceInfo();
		}
		/// <summary>
		/// Constructor for PermissionsInfo given
		/// </summary>
		/// <param name="ace"></param>
		public PermissionsInfo(Ace ace)
		{
			// Builds the simple model from an existing ACE; issupported starts true and is cleared
			// by an unknown ACE type, an unmappable access type or an unlisted flag combination,
			// so callers should check it before reusing the entry.
			m_sid				= ace.Sid;

			m_trusteename		= ace.Sid.AccountName;

			m_bsupported		= true;

			switch (ace.Type)
			{
				case AceType.ACCESS_ALLOWED_ACE_TYPE:
					m_bDeny		= false;
					break;
				case AceType.ACCESS_DENIED_ACE_TYPE:
					m_bDeny		= true;
					break;
				default:
					m_bsupported = false;
					break;
			}
			m_accesstype		= (FileAccessType)(ace.AccessType);
			m_aceflags			= ace.Flags;
			MapAceAccessTypeToAccessMask();
			MapAceFlagsToInheritance();
			// Inheritance from a parent is read from the raw ACE flags, because
			// MapAceFlagsToInheritance masks INHERITED_ACE out.
			if ((byte)(ace.Flags & Microsoft.Win32.Security.AceFlags.INHERITED_ACE) != 0)
			{
				m_bInherited	= true;
			}
			else
			{
				m_bInherited	= false;
			}

		}



		public bool IsDenied
		{
			get
			{
				return m_bDeny;
			}
		}
		public Sid sid
		{
			get
			{
				return m_sid;
			}
		}
		/// <summary>
		/// Casts the file-specific access type to the general AccessType that the ACE classes in
		/// BuildDACL take.
		/// </summary>
		public AccessType accesstype
		{
			get
			{
				return (AccessType)m_accesstype;
			}
		}
		public AceFlags aceflags
		{
			get
			{
				return m_aceflags;
			}
		}
		/// <summary>
		/// Property to get the TrustName
		/// </summary>
		public string	trusteename
		{
			get {return m_trusteename;}
		}
		/// <summary>
		/// Property to get the AccessMask
		/// </summary>
		public AccessMask accessmask
		{
			get {return	m_accessmask;}
		}
		/// <summary>
		/// Property to get the InheritanceFlags
		/// </summary>
		public InheritanceFlags	inheritanceflags
		{
			get {return	m_inheritanceflags;}
		}
		/// <summary>
		/// Property to determine whether it is inherited from parent
		/// </summary>
		public bool	isinherited
		{
			get {return	m_bInherited;}
		}
		/// <summary>
		/// Property to determine whether it is a supported AccessType
		/// </summary>
		public bool	issupported
		{
			get {return	m_bsupported;}
		}

	};
	/// <summary>
	/// Wrapper for Security Descriptor of type SD_OWNER_DACL_GROUP
	/// </summary>
	public class FSPermissions
	{
		/// <summary>
		/// The filter list is only read while m_bFilter is true; SetFSFilter sets both fields
		/// together.
		/// </summary>
		String[] m_filterlist;
		bool	m_bFilter;

		public FSPermissions()
		{
			m_bFilter = false;
		}

		/// <summary>
		/// Appends one line per call to a fixed log file; unauthorized and IO errors are swallowed
		/// so logging never stops a permission change, while other exceptions still propagate.
		/// </summary>
		private	void Log(string message)
		{
			StreamWriter	wr;
			try
			{
				wr = new StreamWriter(@"c:\perm.log", true);
				wr.WriteLine(message);
				wr.Close();
			}
			catch (UnauthorizedAccessException)
			{
			}
			catch (IOException)
			{
			}
		}
		/// <summary>
		/// With a null olddacl a new DACL is built; otherwise the passed DACL is changed in place
		/// and returned. In remove mode, every ACE of each entry's Sid is removed whatever its
		/// access or deny setting; otherwise one allow or deny ACE is added per entry, in array
		/// order.
		/// </summary>
		private Dacl	BuildDACL(Dacl	olddacl, PermissionsInfo[] perminfo, bool bRemove)
		{
			Dacl	dacl;

			if (olddacl == null)
			{
				dacl	= new Dacl();
			}
			else
			{
				dacl	= olddacl;
			}
			for (int i = 0; i < perminfo.Length; i++)
			{
				if (bRemove == true)
				{
					/// Remove this ace
					dacl.RemoveAces(perminfo[i].sid);
					continue;
				}
				if (perminfo[i].IsDenied == true)
				{
					dacl.AddAce(new AceAccessDenied(
												perminfo[i].sid, 
												perminfo[i].accesstype, 
												perminfo[i].aceflags
												)
							   );
				}
				else
				{
					dacl.AddAce(new AceAccessAllowed(
												perminfo[i].sid,
												perminfo[i].accesstype,
												perminfo[i].aceflags
												)
							);

				}
			}
			return dacl;
		}
		/// <summary>
		/// Compares only the last path segment, case-insensitively; e.g. "C:\site\Bin" yields
		/// "bin", which matches a filter entry "BIN".
		/// </summary>
		private	bool ShouldIIgnore(string	path)
		{
			string	[]elements = path.Split(new char[] {'\\'});
	
			string	fName = elements [ elements.Length -1 ].ToLower();
		
			foreach (string	name in m_filterlist)
			{
				if (name.ToLower()	 == fName)
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Filtered paths are skipped silently; otherwise the current descriptor is read and only
		/// its DACL is replaced before it is written back.
		/// </summary>
		private void SetSecurity(string path, Dacl dacl)
		{
			if (m_bFilter == true)
			{
				if (ShouldIIgnore(path) == true)
				{
					return;
				}
			}
			SecurityDescriptor sd = SecurityDescriptor.GetFileSecurity(
																path,
																SECURITY_INFORMATION.DACL_SECURITY_INFORMATION
																);
			sd.SetDacl(dacl);
			sd.SetFileSecurity(
						path,
						SECURITY_INFORMATION.DACL_SECURITY_INFORMATION
						);
			
		}
		/// <summary>
		/// The same DACL object is applied to every file and folder. The root gets it before the
		/// reparse check, so a link itself is changed but not walked into; files are filtered
		/// inside SetSecurity and folders before recursing.
		/// </summary>
		private void SetSecurityRecursive(string path, Dacl dacl)
		{
			SetSecurity(path, dacl);
			FileAttributes	attributes	= File.GetAttributes(path);
			if ((attributes & FileAttributes.ReparsePoint) != 0)
			{
				/// This is a sym link dont walk into it's subfiles and folders
				return;
			}
			
			string[] files		= Directory.GetFiles(path);
			foreach (string fileName in files)
			{
				SetSecurity(fileName, dacl);
			}

			string[] folders	= Directory.GetDirectories(path);
			foreach (string folderName in folders)
			{
				if (m_bFilter == true)
				{
					if (ShouldIIgnore(folderName) == true)
					{
						continue;
					}
				}
				SetSecurityRecursive(folderName, dacl);
			}
		}

		/// <summary>
		/// Reads this object's own DACL, so additions and removals merge with whatever entries each
		/// object already has, unlike SetSecurity, which writes the DACL it is given.
		/// </summary>
		private void EditSecurity(string path, PermissionsInfo[] perminfo, bool bRemove)
		{
			Dacl		dacl;
			SecurityDescriptor sd = SecurityDescriptor.GetFileSecurity(
																path,
																SECURITY_INFORMATION.DACL_SECURITY_INFORMATION
																);
			dacl	= BuildDACL(sd.Dacl, perminfo, bRemove);
			SetSecurity(path, dacl);

		}

		/// <summary>
		/// Same walk as SetSecurityRecursive, but each file and folder is edited from its own
		/// current DACL rather than receiving a shared one.
		/// </summary>
		private void EditSecurityRecursive(string path, PermissionsInfo[] perminfo, bool bRemove)
		{
			EditSecurity(path, perminfo, bRemove);
			FileAttributes	attributes	= File.GetAttributes(path);
			if ((attributes & FileAttributes.ReparsePoint) != 0)
			{
				/// This is a sym link dont walk into it's subfiles and folders
				return;
			}

			string[] files		= Directory.GetFiles(path);
			foreach (string fileName in files)
			{
				EditSecurity(fileName, perminfo, bRemove);
			}

			string[] folders	= Directory.GetDirectories(path);
			foreach (string folderName in folders)
			{
				if (m_bFilter == true)
				{
					if (ShouldIIgnore(folderName) == true)
					{
						continue;
					}
				}
				EditSecurityRecursive(folderName, perminfo, bRemove);
			}
		}

		/// <summary>
		/// API to set fs file/dir permissions params passed
		/// through PermissionsInfo
		/// </summary>
		/// <param name="path">
		/// path of file/dir on which the permissions
		/// have to be set
		/// </param>
		/// <param name="brecurse">
		/// boolean indicating whether to apply permissions recursively
		/// </param>
		/// <param name="perminfo">
		/// array of permission info objects
		/// </param>
		public void SetFSPermissions(string path, bool brecurse, PermissionsInfo[] perminfo)
		{
			Log("SetFSPermissions: " + path + " " + ((brecurse == true)?"True":"False") );
			Dacl		dacl;
			// Starting from a null DACL means the written DACL holds only the entries in perminfo,
			// replacing the object's previous DACL.
			dacl =  BuildDACL(null, perminfo, false);
			if (brecurse == true)
			{
				SetSecurityRecursive(path, dacl);
			}
			else
			{
				SetSecurity(path, dacl);
			}

		}
		/// <summary>
		/// Adds the entries as new ACEs alongside the existing ones on the path, and on everything
		/// below it when brecurse is true.
		/// </summary>
		public void AddFSPermissions(string path, bool brecurse, PermissionsInfo[] perminfo)
		{
			Log("AddFSPermissions: " + path + " " + ((brecurse == true)?"True":"False") );
			if (brecurse == true)
			{
				EditSecurityRecursive(path, perminfo, false);
			}
			else
			{
				EditSecurity(path, perminfo, false);
			}
		}
		/// <summary>
		/// Removal matches only on each entry's Sid; access mask, inheritance and deny settings in
		/// perminfo are not used.
		/// </summary>
		public void RemoveFSPermissions(string path, bool brecurse, PermissionsInfo[] perminfo)
		{
			Log("RemoveFSPermissions: " + path + " " + ((brecurse == true)?"True":"False") );
			if (brecurse == true)
			{
				EditSecurityRecursive(path, perminfo, true);
			}
			else
			{
				EditSecurity(path, perminfo, true);
			}
		}
		public PermissionsInfo[] GetFSPermissions(string path)
		{
			Log("GetFSPermissions: " + path );
			SecurityDescriptor sd = SecurityDescriptor.GetFileSecurity(
																path,
																SECURITY_INFORMATION.DACL_SECURITY_INFORMATION
																);

			ArrayList	ar	= new ArrayList();
			PermissionsInfo pi;
			// Yields one entry per ACE in DACL order, including inherited and unsupported ones, so
			// callers can filter on isinherited and issupported.
			foreach (Ace ace in sd.Dacl)
			{
				pi	= new PermissionsInfo(ace);
				ar.Add(pi);
			}
			PermissionsInfo[] 	perminfos = (PermissionsInfo[])ar.ToArray(typeof(PermissionsInfo));
			
			return perminfos;
		}

		/// <summary>
		/// Set the Filters that need to be ignored while setting Permissions
		/// </summary>
		/// <param name="filterlist"></param>
		public void SetFSFilter(string[] filterlist)
		{
			// The filter then applies to every later set, add or remove call on this instance;
			// nothing in this class sets m_bFilter back to false.
			m_filterlist = filterlist;
			m_bFilter    = true;
		}


	}
}
