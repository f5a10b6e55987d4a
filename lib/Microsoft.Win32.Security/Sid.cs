using System;
using System.Security.Principal;

namespace Microsoft.Win32.Security
{
	/// <summary>
	/// A security identifier, looked up from an account name the way Windows does
	/// (LookupAccountName); where the platform has no account database the lookup fails
	/// with its own error.
	/// </summary>
	public class Sid
	{
		private SecurityIdentifier m_sid;

		public Sid(string accountName)
		{
			m_sid = (SecurityIdentifier) new NTAccount(accountName).Translate(typeof(SecurityIdentifier));
		}

		public Sid(SecurityIdentifier sid)
		{
			m_sid = sid;
		}

		public SecurityIdentifier Identifier
		{
			get { return m_sid; }
		}

		/// <summary>The account the identifier names (LookupAccountSid).</summary>
		public string AccountName
		{
			get { return ((NTAccount) m_sid.Translate(typeof(NTAccount))).Value; }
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
