using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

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
	/// advapi32's security calls as the wrapper's users make them (Windows-only: elsewhere they fail with
	/// the platform's error), and the wrapper's error checks.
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
