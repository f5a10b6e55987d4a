// Part of the stand-in for Microsoft.Win32.Security: LookupAccountName and LookupAccountSid over this
// machine's Windows accounts. The users and groups are those of the store's accounts.xml (kept by the
// System.DirectoryServices stand-in's WinNT:// provider, only read here); the built-in and well-known
// trustees that Windows always knows (Administrators, SYSTEM, INTERACTIVE, NETWORK, Everyone...) have
// their fixed identifiers. A name may carry this machine's, BUILTIN's or NT AUTHORITY's prefix; any
// other name or identifier is not mapped, as Windows answers (error 1332).
using System;
using System.ComponentModel;
using System.Xml;
using Minonex.Stubs;

namespace Microsoft.Win32.Security
{
	internal sealed class Accounts
	{
		private Accounts()
		{
		}

		/// <summary>The well-known trustees: name, identifier.</summary>
		private static readonly string[,] WellKnown = new string[,]
		{
			{ "Everyone", "S-1-1-0" },
			{ "CREATOR OWNER", "S-1-3-0" },
			{ "NETWORK", "S-1-5-2" },
			{ "BATCH", "S-1-5-3" },
			{ "INTERACTIVE", "S-1-5-4" },
			{ "SERVICE", "S-1-5-6" },
			{ "ANONYMOUS LOGON", "S-1-5-7" },
			{ "Authenticated Users", "S-1-5-11" },
			{ "SYSTEM", "S-1-5-18" },
			{ "LOCAL SERVICE", "S-1-5-19" },
			{ "NETWORK SERVICE", "S-1-5-20" },
			{ "Administrators", "S-1-5-32-544" },
			{ "Users", "S-1-5-32-545" },
			{ "Guests", "S-1-5-32-546" },
			{ "Power Users", "S-1-5-32-547" },
		};

		/// <summary>The identifier of the account (LookupAccountName).</summary>
		public static string SidOf(string accountName)
		{
			string name = accountName;
			int slash = name.IndexOf('\\');
			if (slash >= 0)
			{
				string domain = name.Substring(0, slash);
				if (!Same(domain, ".") && !Same(domain, Environment.MachineName) && !Same(domain, "BUILTIN") && !Same(domain, "NT AUTHORITY"))
					throw NotMapped(accountName);
				name = name.Substring(slash + 1);
			}
			XmlElement account = Find("@name", name);
			if (account != null)
				return account.GetAttribute("sid");
			for (int i = 0; i < WellKnown.GetLength(0); i++)
			{
				if (Same(WellKnown[i, 0], name))
					return WellKnown[i, 1];
			}
			throw NotMapped(accountName);
		}

		/// <summary>The name of the account the identifier stands for (LookupAccountSid).</summary>
		public static string NameOf(string sid)
		{
			XmlElement account = Find("@sid", sid);
			if (account != null)
				return account.GetAttribute("name");
			for (int i = 0; i < WellKnown.GetLength(0); i++)
			{
				if (WellKnown[i, 1] == sid)
					return WellKnown[i, 0];
			}
			throw NotMapped(sid);
		}

		/// <summary>The user or group of accounts.xml whose attribute (name or sid) is the value, without case.</summary>
		private static XmlElement Find(string attribute, string value)
		{
			XmlDocument doc = HostStore.Read("accounts", "accounts");
			foreach (XmlElement account in doc.DocumentElement.SelectNodes("user|group"))
			{
				if (Same(account.GetAttribute(attribute.Substring(1)), value))
					return account;
			}
			return null;
		}

		private static bool Same(string a, string b)
		{
			return string.Compare(a, b, true) == 0;
		}

		private static Win32Exception NotMapped(string name)
		{
			return new Win32Exception(1332, "No mapping between account names and security IDs was done: " + name);
		}
	}
}
