using Minonex.WVH.ServiceFrontendPlugin;
using LanmeFen.WVH;
using Minonex.WVH.Interfaces.BasicServices.file;

namespace  Minonex.Services.msftpsvc
{
		
	public class MSFTPUserBackendWrapper : VirtualServiceComponentUserBackendWrapper 
	{
		
		public MSFTPVSCUserConfig Config = null;

	}
}
