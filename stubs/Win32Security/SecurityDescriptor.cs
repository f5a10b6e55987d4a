// Part of the stand-in for Microsoft.Win32.Security (moved here from lib/): a file's or folder's security
// descriptor, read and written as advapi32's GetFileSecurity and SetFileSecurity do on NTFS. Each access
// list that was set is kept in the store's acls.xml under the full path (<acls><path name="..."><ace
// type="0" sid="S-..." access="..." flags="..." /></path></acls>; names compared without case; in a process
// with Mono's Windows path mapping (MONO_IOMAP), C:\-style names are taken as it maps them, a drive's
// path as the drive's folder in the working folder: C:\x is <cwd>/c:/x). A path whose
// list was never set has the entries its folders pass down to it (OBJECT_INHERIT to files, CONTAINER_INHERIT
// to folders, marked INHERITED_ACE, the inheritance flags kept for folders unless NO_PROPAGATE_INHERIT), as
// Windows gives a new file or folder; a path that no folder above passes anything to has an empty list. As
// SetFileSecurity does, setting a folder's list changes that folder's only (its callers walk the tree
// themselves): what it holds keeps the list it had. A path that does not exist is refused (error 2). As on
// NTFS, where the list belongs to the file, an entry goes with its file or folder: each entry keeps the identity
// of the file it was set on (its inode and birth time), and one whose path is gone, or is now another file of
// that name, is forgotten whenever the store is read or changed.
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Xml;
using Minonex.Stubs;

namespace Microsoft.Win32.Security
{
	/// <summary>
	/// A file's security descriptor: its owner, group and access list.
	/// </summary>
	public class SecurityDescriptor
	{
		private Dacl m_dacl = new Dacl();
		private Sid m_owner;
		private Sid m_group;

		private SecurityDescriptor()
		{
		}

		public static SecurityDescriptor GetFileSecurity(string path, SECURITY_INFORMATION info)
		{
			string key = Key(path);
			SecurityDescriptor sd = new SecurityDescriptor();
			XmlDocument doc = null;
			HostStore.Update("acls", "acls", delegate(XmlDocument d) { Forget(d); doc = d; });
			XmlElement entry = Entry(doc, key);
			if (entry != null)
			{
				sd.m_dacl = Read(entry);
				if (entry.GetAttribute("owner") != "")
					sd.m_owner = new Sid(new SecurityIdentifier(entry.GetAttribute("owner")));
				if (entry.GetAttribute("group") != "")
					sd.m_group = new Sid(new SecurityIdentifier(entry.GetAttribute("group")));
			}
			else
			{
				sd.m_dacl = Inherited(doc, key, Directory.Exists(key));
			}
			return sd;
		}

		/// <summary>The descriptor's access list (a copy: change it, then SetDacl).</summary>
		public Dacl Dacl
		{
			get
			{
				Dacl dacl = new Dacl();
				foreach (Ace ace in m_dacl)
				{
					dacl.AddAce(ace);
				}
				return dacl;
			}
			set { SetDacl(value); }
		}

		public Sid Owner
		{
			get { return m_owner; }
			set { m_owner = value; }
		}

		public Sid Group
		{
			get { return m_group; }
			set { m_group = value; }
		}

		/// <summary>The descriptor in its self-relative binary form, copied to unmanaged memory for advapi32's calls.</summary>
		public IntPtr Ptr
		{
			get
			{
				RawAcl acl = new RawAcl(GenericAcl.AclRevision, m_dacl.Count);
				foreach (Ace ace in m_dacl)
				{
					AceQualifier qualifier = ace.Type == AceType.ACCESS_DENIED_ACE_TYPE ? AceQualifier.AccessDenied : AceQualifier.AccessAllowed;
					acl.InsertAce(acl.Count, new CommonAce((System.Security.AccessControl.AceFlags) ace.Flags, qualifier, (int) ace.AccessType, ace.Sid.Identifier, false, null));
				}
				RawSecurityDescriptor sd = new RawSecurityDescriptor(ControlFlags.DiscretionaryAclPresent | ControlFlags.SelfRelative,
					m_owner == null ? null : m_owner.Identifier, m_group == null ? null : m_group.Identifier, null, acl);
				byte[] buffer = new byte[sd.BinaryLength];
				sd.GetBinaryForm(buffer, 0);
				IntPtr ptr = Marshal.AllocHGlobal(buffer.Length);
				Marshal.Copy(buffer, 0, ptr, buffer.Length);
				return ptr;
			}
		}

		public void SetDacl(Dacl dacl)
		{
			m_dacl = new Dacl();
			foreach (Ace ace in dacl)
			{
				m_dacl.AddAce(ace);
			}
		}

		/// <summary>Writes the parts of the descriptor that info names to the path.</summary>
		public void SetFileSecurity(string path, SECURITY_INFORMATION info)
		{
			string key = Key(path);
			HostStore.Update("acls", "acls", delegate(XmlDocument doc)
			{
				Forget(doc);
				if (Directory.Exists(key))
					Keep(doc, key);
				XmlElement entry = Entry(doc, key);
				if (entry == null)
				{
					Dacl inherited = Inherited(doc, key, Directory.Exists(key));
					entry = doc.CreateElement("path");
					entry.SetAttribute("name", key);
					entry.SetAttribute("id", Identity(key));
					doc.DocumentElement.AppendChild(entry);
					Write(entry, inherited);
				}
				if ((info & SECURITY_INFORMATION.DACL_SECURITY_INFORMATION) != 0)
					Write(entry, m_dacl);
				if ((info & SECURITY_INFORMATION.OWNER_SECURITY_INFORMATION) != 0 && m_owner != null)
					entry.SetAttribute("owner", m_owner.Identifier.Value);
				if ((info & SECURITY_INFORMATION.GROUP_SECURITY_INFORMATION) != 0 && m_group != null)
					entry.SetAttribute("group", m_group.Identifier.Value);
			});
		}

		/// <summary>
		/// Gives each file and folder in the folder that has no list of its own the one it has now (what the
		/// folder passes down), as a change of the folder's list is not passed on to what it holds.
		/// </summary>
		private static void Keep(XmlDocument doc, string folder)
		{
			foreach (string child in Directory.GetFileSystemEntries(folder))
			{
				string key = Key(child);
				if (Entry(doc, key) != null)
					continue;
				XmlElement entry = doc.CreateElement("path");
				entry.SetAttribute("name", key);
				entry.SetAttribute("id", Identity(key));
				Write(entry, Inherited(doc, key, Directory.Exists(key)));
				doc.DocumentElement.AppendChild(entry);
			}
		}

		private static Dacl Read(XmlElement entry)
		{
			Dacl dacl = new Dacl();
			foreach (XmlElement ace in entry.SelectNodes("ace"))
			{
				dacl.AddAce(new Ace((AceType) byte.Parse(ace.GetAttribute("type")), new Sid(new SecurityIdentifier(ace.GetAttribute("sid"))),
					(AccessType) uint.Parse(ace.GetAttribute("access")), (AceFlags) byte.Parse(ace.GetAttribute("flags"))));
			}
			return dacl;
		}

		private static void Write(XmlElement entry, Dacl dacl)
		{
			foreach (XmlNode old in entry.SelectNodes("ace"))
			{
				entry.RemoveChild(old);
			}
			foreach (Ace ace in dacl)
			{
				XmlElement e = entry.OwnerDocument.CreateElement("ace");
				e.SetAttribute("type", ((byte) ace.Type).ToString());
				e.SetAttribute("sid", ace.Sid.Identifier.Value);
				e.SetAttribute("access", ((uint) ace.AccessType).ToString());
				e.SetAttribute("flags", ((byte) ace.Flags).ToString());
				entry.AppendChild(e);
			}
		}

		/// <summary>The path's full name as the store keys it; refused when there is no such file or folder.</summary>
		private static string Key(string path)
		{
			string key = WindowsPath.Local(path);
			if (!File.Exists(key) && !Directory.Exists(key))
				throw new Win32Exception(2, "The system cannot find the file specified: " + path);
			key = Path.GetFullPath(key);
			if (key.Length > 1)
				key = key.TrimEnd(Path.DirectorySeparatorChar);
			return key;
		}

		/// <summary>Drops the entries of the files and folders that were deleted since they were set.</summary>
		private static void Forget(XmlDocument doc)
		{
			System.Collections.ArrayList entries = new System.Collections.ArrayList();
			foreach (XmlElement entry in doc.DocumentElement.SelectNodes("path"))
			{
				entries.Add(entry);
			}
			foreach (XmlElement entry in entries)
			{
				string name = entry.GetAttribute("name");
				if ((!File.Exists(name) && !Directory.Exists(name)) || entry.GetAttribute("id") != Identity(name))
					doc.DocumentElement.RemoveChild(entry);
			}
		}

		[DllImport("libc", SetLastError = true)]
		private static extern int statx(int dirfd, string path, int flags, uint mask, byte[] buffer);

		/// <summary>
		/// What tells this file from another of the same name made after it was deleted: its inode and birth time
		/// (Linux's statx), or "" where the system has no statx.
		/// </summary>
		private static string Identity(string key)
		{
			byte[] stx = new byte[256];
			try
			{
				if (statx(-100, key, 0, 0x100 | 0x800, stx) != 0)
					return "";
			}
			catch (DllNotFoundException)
			{
				return "";
			}
			catch (EntryPointNotFoundException)
			{
				return "";
			}
			return BitConverter.ToUInt64(stx, 32) + "." + BitConverter.ToInt64(stx, 80) + "." + BitConverter.ToUInt32(stx, 88);
		}

		private static XmlElement Entry(XmlDocument doc, string key)
		{
			foreach (XmlElement entry in doc.DocumentElement.SelectNodes("path"))
			{
				if (string.Compare(entry.GetAttribute("name"), key, true) == 0)
					return entry;
			}
			return null;
		}

		/// <summary>The entries that the folders above the path pass down to it.</summary>
		private static Dacl Inherited(XmlDocument doc, string key, bool container)
		{
			Dacl dacl = new Dacl();
			string parent = Path.GetDirectoryName(key);
			if (parent == null)
				return dacl;
			XmlElement entry = Entry(doc, parent);
			Dacl above = entry != null ? Read(entry) : Inherited(doc, parent, true);
			foreach (Ace ace in above)
			{
				AceFlags flags = ace.Flags;
				bool toFiles = (flags & AceFlags.OBJECT_INHERIT_ACE) != 0;
				bool toFolders = (flags & AceFlags.CONTAINER_INHERIT_ACE) != 0;
				bool once = (flags & AceFlags.NO_PROPAGATE_INHERIT_ACE) != 0;
				AceFlags passed;
				if (!container)
				{
					if (!toFiles)
						continue;
					passed = AceFlags.INHERITED_ACE;
				}
				else if (toFolders)
				{
					passed = once ? AceFlags.INHERITED_ACE : (flags & (AceFlags.OBJECT_INHERIT_ACE | AceFlags.CONTAINER_INHERIT_ACE)) | AceFlags.INHERITED_ACE;
				}
				else if (toFiles && !once)
				{
					passed = AceFlags.OBJECT_INHERIT_ACE | AceFlags.INHERIT_ONLY_ACE | AceFlags.INHERITED_ACE;
				}
				else
				{
					continue;
				}
				dacl.AddAce(new Ace(ace.Type, ace.Sid, ace.AccessType, passed));
			}
			return dacl;
		}
	}
}
