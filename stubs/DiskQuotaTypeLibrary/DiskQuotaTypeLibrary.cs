// Stand-in for the Microsoft Disk Quota type library's interop assembly (namespace DiskQuotaTypeLibrary:
// what tlbimp makes from %windir%\system32\dskquota.dll), which no registry serves: a volume's quota
// control over the stand-ins' store. Only what the tree calls, as the File Manager's FileManagerRemoteService
// reads a site administrator's quota: DiskQuotaControlClass (Initialize on a volume's root, QuotaState,
// TranslateLogonNameToSID, FindUser), a user's entry (DIDiskQuotaUser.QuotaLimit) and QuotaStateConstants.
// The users' limits are the entries of the store's quotas.xml (<quota volume="C:" user="name"
// limit="bytes" />, kept by WMI's Win32_DiskQuota stand-in); a user with no entry there has no limit (-1),
// as a volume with no default limit gives. Account names and identifiers are this machine's accounts
// (Microsoft.Win32.Security's Sid; an unknown name is refused). The volume's quota state is kept in the
// store's quotastate.xml (<volumes><volume name="C:" state="1" /></volumes>); a volume starts disabled.
using System;
using System.Security.Principal;
using System.Xml;
using Microsoft.Win32.Security;
using Minonex.Stubs;

namespace DiskQuotaTypeLibrary
{
	/// <summary>The quota state of a volume.</summary>
	public enum QuotaStateConstants
	{
		dqStateDisable = 0,
		dqStateTrack = 1,
		dqStateEnforce = 2
	}

	/// <summary>A user's quota entry on a volume (DIDiskQuotaUser).</summary>
	public interface DIDiskQuotaUser
	{
		/// <summary>The user's limit in bytes (-1: no limit).</summary>
		double QuotaLimit { get; }
	}

	/// <summary>The quota control of a volume (IDIDiskQuotaControl).</summary>
	public interface DiskQuotaControl
	{
		QuotaStateConstants QuotaState { get; set; }

		void Initialize(string path, bool bReadWrite);

		string TranslateLogonNameToSID(string LogonName);

		DIDiskQuotaUser FindUser(object LogonName);
	}

	/// <summary>The quota control (CLSID_DiskQuotaControl) of one volume, once initialized on its root.</summary>
	public class DiskQuotaControlClass : DiskQuotaControl
	{
		private string m_volume;

		/// <summary>Opens the volume whose root is path ("C:\"); anything else is refused as the control refuses it.</summary>
		public void Initialize(string path, bool bReadWrite)
		{
			if (path == null || path.Length < 2 || path.Length > 3 || !char.IsLetter(path[0]) || path[1] != ':'
				|| (path.Length == 3 && path[2] != '\\'))
				throw new ArgumentException("The parameter is incorrect: not a volume's root: " + path);
			m_volume = path.Substring(0, 2).ToUpper();
		}

		public QuotaStateConstants QuotaState
		{
			get
			{
				XmlElement volume = Volume(HostStore.Read("quotastate", "volumes"));
				return volume == null ? QuotaStateConstants.dqStateDisable : (QuotaStateConstants) int.Parse(volume.GetAttribute("state"));
			}
			set
			{
				HostStore.Update("quotastate", "volumes", delegate(XmlDocument doc)
				{
					XmlElement volume = Volume(doc);
					if (volume == null)
					{
						volume = doc.CreateElement("volume");
						volume.SetAttribute("name", m_volume);
						doc.DocumentElement.AppendChild(volume);
					}
					volume.SetAttribute("state", ((int) value).ToString());
				});
			}
		}

		/// <summary>The account's identifier in its string form.</summary>
		public string TranslateLogonNameToSID(string LogonName)
		{
			return new Sid(LogonName).Identifier.Value;
		}

		/// <summary>The entry of the user named by logon name or identifier.</summary>
		public DIDiskQuotaUser FindUser(object LogonName)
		{
			string name = (string) LogonName;
			if (name.StartsWith("S-"))
				name = new Sid(new SecurityIdentifier(name)).AccountName;
			else
				new Sid(name);
			if (name.IndexOf('\\') >= 0)
				name = name.Substring(name.IndexOf('\\') + 1);
			double limit = -1;
			foreach (XmlElement quota in HostStore.Read("quotas", "quotas").DocumentElement.SelectNodes("quota"))
			{
				if (string.Compare(quota.GetAttribute("volume"), m_volume, true) == 0 && string.Compare(quota.GetAttribute("user"), name, true) == 0)
					limit = double.Parse(quota.GetAttribute("limit"));
			}
			return new User(limit);
		}

		private XmlElement Volume(XmlDocument doc)
		{
			if (m_volume == null)
				throw new InvalidOperationException("The quota control is not initialized.");
			foreach (XmlElement volume in doc.DocumentElement.SelectNodes("volume"))
			{
				if (volume.GetAttribute("name") == m_volume)
					return volume;
			}
			return null;
		}

		private class User : DIDiskQuotaUser
		{
			private double m_limit;

			public User(double limit)
			{
				m_limit = limit;
			}

			public double QuotaLimit
			{
				get { return m_limit; }
			}
		}
	}
}
