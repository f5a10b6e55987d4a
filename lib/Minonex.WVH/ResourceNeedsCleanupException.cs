using System;

namespace Minonex.WVH
{
	/// <summary>
	/// A server resource still holds allocations and must be cleaned up before it is removed.
	/// </summary>
	[Serializable]
	public class ResourceNeedsCleanupException : SDPException
	{
		public ResourceNeedsCleanupException(string resource) : base("{0} still holds allocations", "", resource)
		{
		}
	}
}
