// Stand-in for Microsoft.Win32.Security (a managed wrapper of the Win32 security API), which no registry
// serves. Only what the tree calls: the SECURITY_ATTRIBUTES holder that 009's P/Invoke declarations of
// CreateDirectory take, with the descriptor it carries. Those calls are Windows-only and fail here with the platform's own error.
using System;

namespace Microsoft.Win32.Security
{
	public class SecurityAttributes
	{
		/// <summary>The descriptor the attributes carry (a Microsoft.Win32.Security.SecurityDescriptor of the main library).</summary>
		public object SecurityDescriptor;
	}
}
