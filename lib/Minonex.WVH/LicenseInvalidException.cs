using System;

namespace Minonex.WVH
{
	/// <summary>
	/// The licence is not valid.
	/// </summary>
	[Serializable]
	public class LicenseInvalidException : SDPException
	{
		public LicenseInvalidException(string reason) : base("The license is invalid: {0}", "", reason)
		{
		}
	}
}
