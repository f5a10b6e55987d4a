// Part of the stand-in for Microsoft.Win32.Security (moved here from lib/): an entry of an access list, as the callers build
// and read it (SecurityDescriptor keeps it in the store).
using System;

namespace Microsoft.Win32.Security
{
	/// <summary>The rights a file or directory entry of an access list grants or denies.</summary>
	[Flags]
	public enum FileAccessType : uint
	{
		FILE_GENERIC_READ		= 0x00120089,
		FILE_GENERIC_WRITE		= 0x00120116,
		FILE_GENERIC_EXECUTE	= 0x001200A0,
		FILE_GENERIC_MODIFY		= 0x001301BF,
		FILE_ALL_ACCESS			= 0x001F01FF,
		FILE_TRAVERSE			= 0x00000020,
	}

	/// <summary>Which parts of a security descriptor a call reads or writes.</summary>
	[Flags]
	public enum SECURITY_INFORMATION : uint
	{
		OWNER_SECURITY_INFORMATION	= 0x00000001,
		GROUP_SECURITY_INFORMATION	= 0x00000002,
		DACL_SECURITY_INFORMATION	= 0x00000004,
		SACL_SECURITY_INFORMATION	= 0x00000008,
	}

	/// <summary>An entry of an access list: whose, allowed or denied, which rights, how inherited.</summary>
	public class Ace
	{
		private Sid m_sid;
		private AceType m_type;
		private AccessType m_access;
		private AceFlags m_flags;

		public Ace(AceType type, Sid sid, AccessType access, AceFlags flags)
		{
			m_type = type;
			m_sid = sid;
			m_access = access;
			m_flags = flags;
		}

		public Sid Sid
		{
			get { return m_sid; }
		}

		public AceType Type
		{
			get { return m_type; }
		}

		public AccessType AccessType
		{
			get { return m_access; }
		}

		public AceFlags Flags
		{
			get { return m_flags; }
		}
	}

	/// <summary>An entry that grants the rights.</summary>
	public class AceAccessAllowed : Ace
	{
		public AceAccessAllowed(Sid sid, AccessType access, AceFlags flags) : base(AceType.ACCESS_ALLOWED_ACE_TYPE, sid, access, flags)
		{
		}

		public AceAccessAllowed(Sid sid, AccessType access) : this(sid, access, AceFlags.OBJECT_ONLY_ACE)
		{
		}
	}

	/// <summary>An entry that denies the rights.</summary>
	public class AceAccessDenied : Ace
	{
		public AceAccessDenied(Sid sid, AccessType access, AceFlags flags) : base(AceType.ACCESS_DENIED_ACE_TYPE, sid, access, flags)
		{
		}
	}
}
