using System;
using System.Collections;

namespace Minonex.WVH.ServiceBackendPlugin
{
	/// <summary>
	/// One organization's statistics: statistic name to value.
	/// </summary>
	public class StatisticMap : Hashtable
	{
	}
}
