/*
 * Authenticates Windows accounts through advapi32 P/Invoke calls and can impersonate them.
 * Logon.LogonUser resolves a domain from the registry when none is given, performs a network logon
 * and returns the raw token handle, turning a failed logon into a LogonException carrying the
 * system error text. impersonateValidUser instead does an interactive logon and switches the
 * thread to that account, and RevertToSelf ends the impersonation.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using Microsoft.Win32;
using System.Security;


namespace LanmeFen.UI
{
	internal class NativeMethods
	{
		[DllImport("advapi32.dll", CharSet = CharSet.Auto)]
		[SuppressUnmanagedCodeSecurity]
		public static extern bool LogonUser(string lpszUsername, string lpszDomain, string lpszPassword, int dwLogonType, int dwLogonProvider, ref IntPtr phToken);

		[DllImport("advapi32.dll")]
		[SuppressUnmanagedCodeSecurity]
		public static extern bool RevertToSelf();

		[DllImport("advapi32.dll")]
		[SuppressUnmanagedCodeSecurity]
		public static extern int ImpersonateLoggedOnUser(IntPtr phToken);

		[DllImport("Kernel32.dll")]
		[SuppressUnmanagedCodeSecurity]
		static extern public int GetLastError();



		public static string GetLastErrorMessage()
		{
			// unchecked lets the constant 0x80070000, which is larger than int.MaxValue, be cast
			// to int.
			unchecked
			{
				int errCode = GetLastError();
				if (errCode != 0)
				{
					try
					{
						// ORing the Win32 code into 0x80070000 forms a failure HRESULT, so 5
						// becomes 0x80070005; the thrown exception is caught only to take its
						// message text.
						Marshal.ThrowExceptionForHR((int)0x80070000 | errCode);
					}
					catch (Exception e)
					{
						return e.Message;
					}
				}
				else
				{
					// Zero means no error was recorded, and that is reported as an empty string
					// rather than null.
					return "";
				}
				return null;
			}
		}
	}


	[Serializable()]
	public class LogonException : Exception
	{
		public LogonException() { }
		public LogonException(string message) : base(message) { }
		public LogonException(string message, Exception inner) : base(message, inner) { }

	}



	public class Logon
	{
		/// Claims to return the "default" domain.
		public static string GetDomainName()
		{
			string regPath = "SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion\\Winlogon";
			// If the key or the CachePrimaryDomain value is absent, regkey or o is null and the
			// following lines throw NullReferenceException.
			RegistryKey regkey = Registry.LocalMachine.OpenSubKey(regPath, false);
			object o = regkey.GetValue("CachePrimaryDomain");
			string d = o.ToString();
			return d;
		}

		/// Logon the session with the passed person name
		public static IntPtr LogonUser(string sUsername, string sPassword)
		{
			string sDomain = GetDomainName();
			return LogonUser(sDomain, sUsername, sPassword);
		}

		/// Logon the session with the passed person name and domain
		public static IntPtr LogonUser(string sDomain, string sUsername, string sPassword)
		{

			IntPtr pExistingTokenHandle = new IntPtr(0);
			const int LOGON32_LOGON_NETWORK = 3; // NETWORK == 3, INTERACTIVE == 2
			const int LOGON32_PROVIDER_DEFAULT = 0;
			bool ret =
				NativeMethods.LogonUser(
					sUsername,
					sDomain,
					sPassword,
					LOGON32_LOGON_NETWORK,
					LOGON32_PROVIDER_DEFAULT,
					ref pExistingTokenHandle);
			if (!ret)
			{
				string s = NativeMethods.GetLastErrorMessage();
				throw new LogonException(s);
			}
			return pExistingTokenHandle;
		}

		/// After calling impersonateValidUser, call this to cease the impersonation.
		public static void RevertToSelf()
		{
			NativeMethods.RevertToSelf();
		}

		public static bool impersonateValidUser(String name, String domain, String passwd)
		{
			IntPtr userHandle = System.IntPtr.Zero;
			bool loggedOn = false;

			// LOGON32_LOGON_INTERACTIVE = 2
			// LOGON32_PROVIDER_DEFAULT = 0
			loggedOn = NativeMethods.LogonUser(name, domain, passwd, 2, 0, ref userHandle);
			NativeMethods.GetLastError();

			if (loggedOn)
			{
				// ImpersonateLoggedOnUser returns nonzero on success, so true comes back only when
				// both the logon and the impersonation succeed.
				if (NativeMethods.ImpersonateLoggedOnUser(userHandle) != 0)
				{
					return true;
				}
			}
			return false;
		}
	}

}
