using System;
using LanmeFen.WVH;
using Minonex.WVH;
using Minonex.WVH.ServiceFrontendPlugin;
using IIS = w3svcCommon.IIS;

namespace Minonex.Services.w3svc
{
	//B Modelled on the Service Component Frontend Backend
	public class W3SvcVSCUBackend : VirtualServiceComponentUserBackendWrapper
	{
		//B Config file
		public W3SvcVSCUConfig Config = null;

		public W3SvcVSCUBackend(): base()
		{  
		}
	}	
}
