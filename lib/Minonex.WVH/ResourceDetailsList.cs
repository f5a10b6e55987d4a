using System;
using Minonex.ResourceManager;

namespace Minonex.WVH
{
	/// <summary>
	/// One page of ResourceDetails, and how many there are in all.
	/// </summary>
	[Serializable]
	public class ResourceDetailsList
	{
		/// <summary>
		/// One page only; the page's size is set by the caller.
		/// </summary>
		public ResourceDetails[] items;
		/// <summary>
		/// Count across all pages, so it may exceed items.Length.
		/// </summary>
		public int totalCount;
	}
}
