using System;

namespace Minonex.ResourceManager
{
	/// <summary>
	/// A quota group with the quota types it is made of.
	/// </summary>
	[Serializable]
	public class QuotaGroupDetails
	{
		public QuotaGroupData quotaGroup;
		public QuotaTypeData[] quotaTypes;

		/// <summary>
		/// For the XML serializer (ProvEngineSoap returns these inside ServiceInfo).
		/// </summary>
		public QuotaGroupDetails()
		{
		}

		public QuotaGroupDetails(QuotaGroupData quotaGroup, QuotaTypeData[] quotaTypes)
		{
			this.quotaGroup = quotaGroup;
			this.quotaTypes = quotaTypes;
		}
	}
}
