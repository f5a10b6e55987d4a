/*
 * Adds EnableSubResellers to PlanDefData and overrides nothing else, so it reports PlanDef's table
 * and key. ResellerPlanInfo creates one as its Data in its constructor.
 */
using System;
using System.Collections;
using System.Data;
using LanmeFen.WVH;

namespace Minonex.WVH
{
	/// <summary>
	/// A reseller plan.
	/// </summary>
	[Serializable]
	public class ResellerPlanData : PlanDefData
	{
		public bool EnableSubResellers;

		public ResellerPlanData()
		{
		}

		public ResellerPlanData(IDictionary dict) : base(dict)
		{
		}

		public ResellerPlanData(IDataReader rdr) : base(rdr)
		{
		}

		public ResellerPlanData(EXMLNode root) : base(root)
		{
		}
	}
}
