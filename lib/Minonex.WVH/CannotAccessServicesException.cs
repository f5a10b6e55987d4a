using System;

namespace Minonex.WVH
{
	/// <summary>
	/// The login may not reach the services of the organization it works on.
	/// </summary>
	[Serializable]
	public class CannotAccessServicesException : SDPException
	{
		public CannotAccessServicesException() : base("The services of this organization cannot be accessed", "")
		{
		}
	}
}
