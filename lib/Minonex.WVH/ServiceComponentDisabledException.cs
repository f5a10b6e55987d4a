using System;

namespace Minonex.WVH
{
	/// <summary>
	/// The service component is disabled for this organization.
	/// </summary>
	[Serializable]
	public class ServiceComponentDisabledException : SDPException
	{
		public ServiceComponentDisabledException(string name) : base("{0} is disabled", "", name)
		{
		}
	}
}
