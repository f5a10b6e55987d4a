using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Principal;

namespace Microsoft.Win32.Security
{
	/// <summary>
	/// A file's security descriptor, read and written through advapi32's GetFileSecurity and
	/// SetFileSecurity (Windows-only: elsewhere the call fails with the platform's error).
	/// </summary>
	public class SecurityDescriptor
	{
		private RawSecurityDescriptor m_sd;

		private SecurityDescriptor(RawSecurityDescriptor sd)
		{
			m_sd = sd;
		}

		public static SecurityDescriptor GetFileSecurity(string path, SECURITY_INFORMATION info)
		{
			uint needed;
			GetFileSecurityW(path, info, null, 0, out needed);
			byte[] buffer = new byte[needed];
			if (!GetFileSecurityW(path, info, buffer, needed, out needed))
			{
				throw new Win32Exception(Marshal.GetLastWin32Error());
			}
			return new SecurityDescriptor(new RawSecurityDescriptor(buffer, 0));
		}

		/// <summary>The descriptor's access list (empty when it has none).</summary>
		public Dacl Dacl
		{
			get
			{
				Dacl dacl = new Dacl();
				if (m_sd.DiscretionaryAcl == null)
				{
					return dacl;
				}
				foreach (GenericAce entry in m_sd.DiscretionaryAcl)
				{
					CommonAce ace = entry as CommonAce;
					if (ace != null)
					{
						dacl.AddAce(new Ace((AceType) ace.AceType, new Sid(ace.SecurityIdentifier), (AccessType) ace.AccessMask, (AceFlags) ace.AceFlags));
					}
				}
				return dacl;
			}
			set { SetDacl(value); }
		}

		public Sid Owner
		{
			get { return m_sd.Owner == null ? null : new Sid(m_sd.Owner); }
			set { m_sd.Owner = value == null ? null : value.Identifier; }
		}

		public Sid Group
		{
			get { return m_sd.Group == null ? null : new Sid(m_sd.Group); }
			set { m_sd.Group = value == null ? null : value.Identifier; }
		}

		/// <summary>The descriptor in its self-relative binary form, copied to unmanaged memory for advapi32's calls.</summary>
		public IntPtr Ptr
		{
			get
			{
				byte[] buffer = new byte[m_sd.BinaryLength];
				m_sd.GetBinaryForm(buffer, 0);
				IntPtr ptr = Marshal.AllocHGlobal(buffer.Length);
				Marshal.Copy(buffer, 0, ptr, buffer.Length);
				return ptr;
			}
		}

		public void SetDacl(Dacl dacl)
		{
			RawAcl acl = new RawAcl(GenericAcl.AclRevision, dacl.Count);
			foreach (Ace ace in dacl)
			{
				AceQualifier qualifier = ace.Type == AceType.ACCESS_DENIED_ACE_TYPE ? AceQualifier.AccessDenied : AceQualifier.AccessAllowed;
				acl.InsertAce(acl.Count, new CommonAce((System.Security.AccessControl.AceFlags) ace.Flags, qualifier, (int) ace.AccessType, ace.Sid.Identifier, false, null));
			}
			m_sd.DiscretionaryAcl = acl;
			m_sd.SetFlags(m_sd.ControlFlags | ControlFlags.DiscretionaryAclPresent);
		}

		public void SetFileSecurity(string path, SECURITY_INFORMATION info)
		{
			byte[] buffer = new byte[m_sd.BinaryLength];
			m_sd.GetBinaryForm(buffer, 0);
			if (!SetFileSecurityW(path, info, buffer))
			{
				throw new Win32Exception(Marshal.GetLastWin32Error());
			}
		}

		[DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern bool GetFileSecurityW(string fileName, SECURITY_INFORMATION requested, byte[] descriptor, uint length, out uint needed);

		[DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern bool SetFileSecurityW(string fileName, SECURITY_INFORMATION info, byte[] descriptor);
	}
}
