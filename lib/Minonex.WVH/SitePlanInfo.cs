using System;

namespace Minonex.WVH
{
	/// <summary>
	/// A site plan.
	/// </summary>
	[Serializable]
	public class SitePlanInfo : PlanDefInfo
	{
	}
}
