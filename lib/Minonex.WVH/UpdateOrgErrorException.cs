using System;

namespace Minonex.WVH
{
	/// <summary>
	/// An organization could not be updated.
	/// </summary>
	[Serializable]
	public class UpdateOrgErrorException : SDPException
	{
		public UpdateOrgErrorException(string reason) : base("{0}", "", reason)
		{
		}
	}
}
