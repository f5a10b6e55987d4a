using System;

namespace Minonex.WVH
{
	/// <summary>
	/// The IP scopes could not be listed.
	/// </summary>
	[Serializable]
	public class GetScopeInfoListFailedException : SDPException
	{
		public GetScopeInfoListFailedException(Exception innerException) : base(innerException, "The IP scopes could not be listed", "")
		{
		}
	}
}
