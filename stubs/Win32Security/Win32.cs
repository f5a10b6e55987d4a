// Part of the stand-in for Microsoft.Win32.Security (moved here from lib/): advapi32's calls as the
// wrapper's users make them. GetSecurityDescriptorDacl and SetNamedSecurityInfo are advapi32 itself (no job
// reaches them; elsewhere they fail with the platform's error). The local security authority's account
// rights (LsaOpenPolicy, LsaAddAccountRights, LsaRemoveAccountRights, LsaClose, LsaNtStatusToWinError, with
// their NTSTATUS answers) are kept in the store's rights.xml by account identifier (<rights><account
// sid="S-..."><right>SeIncreaseQuotaPrivilege</right></account></rights>), beside the accounts; a name that
// is no privilege or logon right (Se...Privilege, Se...Right) is refused as the LSA refuses it.
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Xml;
using Minonex.Stubs;

namespace Microsoft.Win32.Security
{
	/// <summary>The kinds of object whose security SetNamedSecurityInfo sets.</summary>
	public enum SE_OBJECT_TYPE
	{
		SE_UNKNOWN_OBJECT_TYPE = 0,
		SE_FILE_OBJECT,
		SE_SERVICE,
		SE_PRINTER,
		SE_REGISTRY_KEY,
		SE_LMSHARE,
		SE_KERNEL_OBJECT,
		SE_WINDOW_OBJECT,
		SE_DS_OBJECT,
		SE_DS_OBJECT_ALL,
		SE_PROVIDER_DEFINED_OBJECT,
		SE_WMIGUID_OBJECT,
		SE_REGISTRY_WOW64_32KEY
	}

	/// <summary>
	/// advapi32's security calls as the wrapper's users make them, and the wrapper's error checks.
	/// </summary>
	public class Win32
	{
		private Win32()
		{
		}

		[DllImport("advapi32.dll", SetLastError = true)]
		public static extern int GetSecurityDescriptorDacl(IntPtr securityDescriptor, out int daclPresent, ref IntPtr dacl, out int daclDefaulted);

		[DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern int SetNamedSecurityInfo(string objectName, SE_OBJECT_TYPE objectType, SECURITY_INFORMATION securityInfo,
			IntPtr owner, IntPtr group, IntPtr dacl, IntPtr sacl);

		private const uint STATUS_OBJECT_NAME_NOT_FOUND = 0xC0000034;
		private const uint STATUS_NO_SUCH_PRIVILEGE = 0xC0000060;

		/// <summary>Opens the local policy (the handle names no more than that).</summary>
		public static uint LsaOpenPolicy(IntPtr systemName, int desiredAccess, out IntPtr policyHandle)
		{
			policyHandle = new IntPtr(1);
			return 0;
		}

		/// <summary>Grants the account (its identifier in binary form) the rights.</summary>
		public static uint LsaAddAccountRights(IntPtr policyHandle, byte[] accountSid, string[] userRights, int countOfRights)
		{
			return ChangeRights(accountSid, userRights, countOfRights, true);
		}

		/// <summary>Takes the rights (or all) from the account; an account that holds none is not found.</summary>
		public static uint LsaRemoveAccountRights(IntPtr policyHandle, byte[] accountSid, bool allRights, string[] userRights, int countOfRights)
		{
			return ChangeRights(accountSid, allRights ? null : userRights, countOfRights, false);
		}

		public static uint LsaClose(IntPtr policyHandle)
		{
			return 0;
		}

		/// <summary>The Win32 error code of the LSA's answer.</summary>
		public static int LsaNtStatusToWinError(uint status)
		{
			switch (status)
			{
				case 0:
					return 0;
				case STATUS_OBJECT_NAME_NOT_FOUND:
					return 2;
				case STATUS_NO_SUCH_PRIVILEGE:
					return 1313;
				default:
					return 317;
			}
		}

		private static uint ChangeRights(byte[] accountSid, string[] rights, int count, bool grant)
		{
			string sid = new SecurityIdentifier(accountSid, 0).Value;
			for (int i = 0; rights != null && i < count; i++)
			{
				if (!rights[i].StartsWith("Se") || !(rights[i].EndsWith("Privilege") || rights[i].EndsWith("Right")))
					return STATUS_NO_SUCH_PRIVILEGE;
			}
			uint status = 0;
			HostStore.Update("rights", "rights", delegate(XmlDocument doc)
			{
				XmlElement account = (XmlElement) doc.DocumentElement.SelectSingleNode("account[@sid='" + sid + "']");
				if (account == null && !grant)
				{
					status = STATUS_OBJECT_NAME_NOT_FOUND;
					return;
				}
				if (account == null)
				{
					account = doc.CreateElement("account");
					account.SetAttribute("sid", sid);
					doc.DocumentElement.AppendChild(account);
				}
				for (int i = 0; i < count || rights == null; i++)
				{
					XmlNodeList held = account.SelectNodes("right");
					for (int j = held.Count - 1; j >= 0; j--)
					{
						if (rights == null || held[j].InnerText == rights[i])
							account.RemoveChild(held[j]);
					}
					if (rights == null)
						break;
					if (grant)
						account.AppendChild(doc.CreateElement("right")).InnerText = rights[i];
				}
				if (!account.HasChildNodes)
					doc.DocumentElement.RemoveChild(account);
			});
			return status;
		}

		/// <summary>Throws the last error of a call that returned zero (failure).</summary>
		public static void CheckCall(int result)
		{
			if (result == 0)
				ThrowLastError();
		}

		public static void ThrowLastError()
		{
			throw new Win32Exception(Marshal.GetLastWin32Error());
		}
	}
}
