using System;

namespace Minonex.WVH
{
	/// <summary>
	/// Counts of the IP scopes and their addresses.
	/// </summary>
	[Serializable]
	public class ScopeSummary
	{
		public int ScopeCount;
		public int TotalIPs;
		public int Assigned;
		public int UnAssigned;
		public int Reserved;
	}
}
