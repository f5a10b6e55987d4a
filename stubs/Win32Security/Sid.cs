// Part of the stand-in for Microsoft.Win32.Security (moved here from lib/): a security identifier, looked up
// from an account name against this machine's accounts (Accounts: the store's accounts.xml and the
// well-known trustees).
using System;
using System.Security.Principal;

namespace Microsoft.Win32.Security
{
	/// <summary>
	/// A security identifier, looked up from an account name the way Windows does
	/// (LookupAccountName); a name that is no account is refused with Windows' error.
	/// </summary>
	public class Sid
	{
		private SecurityIdentifier m_sid;

		public Sid(string accountName)
		{
			m_sid = new SecurityIdentifier(Accounts.SidOf(accountName));
		}

		public Sid(SecurityIdentifier sid)
		{
			m_sid = sid;
		}

		public SecurityIdentifier Identifier
		{
			get { return m_sid; }
		}

		/// <summary>The name of the account the identifier names (LookupAccountSid), without its domain.</summary>
		public string AccountName
		{
			get { return Accounts.NameOf(m_sid.Value); }
		}

		public override bool Equals(object obj)
		{
			Sid other = obj as Sid;
			return other != null && other.m_sid == m_sid;
		}

		public override int GetHashCode()
		{
			return m_sid.GetHashCode();
		}
	}
}
