/*
 * Fills fixed virtual-instance metadata: name MSFTPSVC, version 5.0, startable and configurable;
 * remote management is not set here.
 */
using System;

using Minonex.WVH;

namespace Minonex.Services.msftpsvc
{
	public class MSFTPSVCServiceInstanceInfo : VirtualServiceComponentData
    {
	    public MSFTPSVCServiceInstanceInfo()
	    {
		    Name = "MSFTPSVC";
		    Version = "5.0";
		    IsStartable = true;
		    IsConfigurable = true;
	    }

	}
}
