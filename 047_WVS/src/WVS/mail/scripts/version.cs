/*
 * Two descriptor classes set fixed metadata for the mail service and its per-instance form; only
 * the service-level one also flags itself remotely manageable.
 */
using System;
using Minonex.WVH;


namespace Minonex.Services.mail
{
	public class mailServiceInfo : ServiceComponentData
	{
		public mailServiceInfo()
		{
			Name = "Generic Mail";
			Version = "1.0.0";
			IsStartable = true;
			IsConfigurable = true;
			IsRemotelyManagable = true;
		}
	}

	public class mailServiceInstanceInfo : VirtualServiceComponentData
	{
		public mailServiceInstanceInfo()
		{
			Name = "Generic Mail";
			Version = "1.0.0";
			IsStartable = true;
			IsConfigurable = true;
		}
	}
}
