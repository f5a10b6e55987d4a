using System;

namespace Minonex.WVH
{
	/// <summary>
	/// The licence information cannot be read.
	/// </summary>
	[Serializable]
	public class LicenseDataUnavailableException : SDPException
	{
		public LicenseDataUnavailableException() : base("The license information is unavailable", "")
		{
		}
	}
}
