using System;

namespace Minonex.WVH
{
	/// <summary>
	/// Moving an organization's service is not allowed here.
	/// </summary>
	[Serializable]
	public class DisableMoveOrgOperationException : SDPException
	{
		public DisableMoveOrgOperationException() : base("The service cannot be moved", "")
		{
		}
	}
}
