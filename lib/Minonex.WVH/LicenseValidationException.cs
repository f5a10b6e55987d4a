using System;

namespace Minonex.WVH
{
	/// <summary>
	/// The licence could not be validated.
	/// </summary>
	[Serializable]
	public class LicenseValidationException : SDPException
	{
		public LicenseValidationException() : base("The license could not be validated", "")
		{
		}
	}
}
