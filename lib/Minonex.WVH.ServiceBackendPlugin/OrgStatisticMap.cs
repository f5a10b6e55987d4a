using System;
using System.Collections;

namespace Minonex.WVH.ServiceBackendPlugin
{
	/// <summary>
	/// Statistics by organization: organization name to its StatisticMap.
	/// </summary>
	public class OrgStatisticMap : Hashtable
	{
	}
}
