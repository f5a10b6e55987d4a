using System;

namespace Minonex.WVH
{
	/// <summary>
	/// One page of SystemServerData, and how many there are in all.
	/// </summary>
	[Serializable]
	public class SystemServerList
	{
		public SystemServerData[] servers;
		public int totalCount;
	}
}
