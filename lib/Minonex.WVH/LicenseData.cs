using System;

namespace Minonex.WVH
{
	/// <summary>
	/// The licence as the licence page shows it.
	/// </summary>
	[Serializable]
	public class LicenseData
	{
		public string Version;
		public string OrganizationCount;
		public string LicenseType;
		public string ActivationDate;
		public string ExpiryDate;
		public string DaysRemaining;
	}
}
