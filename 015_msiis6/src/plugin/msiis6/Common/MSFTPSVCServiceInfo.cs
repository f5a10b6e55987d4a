/*
 * Fills fixed service metadata: name MSFTPSVC, version 5.0, startable, configurable and remotely
 * manageable.
 */
using System;

using Minonex.WVH;

namespace Minonex.Services.msftpsvc
{
	public class MSFTPSVCServiceInfo : ServiceComponentData
	{
		public MSFTPSVCServiceInfo()
		{
			Name = "MSFTPSVC";
			Version = "5.0";
			IsStartable = true;
			IsConfigurable = true;
			IsRemotelyManagable = true;	
		}
	}
}
