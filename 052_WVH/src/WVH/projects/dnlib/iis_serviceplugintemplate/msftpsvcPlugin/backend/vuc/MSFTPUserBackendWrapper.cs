/*
 * Declares a user-level backend wrapper whose only added member is a typed Config field.
 */
using Minonex.WVH.ServiceFrontendPlugin;
using LanmeFen.WVH;

namespace  Minonex.Services.msftpsvc
{
		
	public class MSFTPUserBackendWrapper : VirtualServiceComponentUserBackendWrapper 
	{
		
		public MSFTPVSCUserConfig Config = null;

	}
}
