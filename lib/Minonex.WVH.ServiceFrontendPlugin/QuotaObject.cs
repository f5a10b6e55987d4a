using System;

namespace Minonex.WVH.ServiceFrontendPlugin
{
	/// <summary>
	/// A quota a service or component plug-in brings to a site plan: the quota group
	/// and quota type (their GUIDs) and the limit a new plan starts with.
	/// </summary>
	public class QuotaObject
	{
		public string QuotaGroupId;
		public string QuotaTypeId;
		public double DefaultLimit;

		public QuotaObject(string quotaGroupId, string quotaTypeId, double defaultLimit)
		{
			QuotaGroupId = quotaGroupId;
			QuotaTypeId = quotaTypeId;
			DefaultLimit = defaultLimit;
		}
	}
}
