/*
 * Thin wrapper over the instance backend: Config carries the FrontPage settings, and both property
 * methods pass the given dictionary to Invoke under their own method name.
 */
using Minonex.WVH.ServiceFrontendPlugin;
using LanmeFen.WVH;

namespace Minonex.Services.FrontPage
{
	public class FrontPageSCIBackend : ServiceComponentInstanceBackendWrapper
	{
		public FrontPageSCIConfig Config = null;
		public FrontPageSCIBackend()
		{
		}

     		public void SetGlobalProperties(EDictionary gProp)
		{
			object[] Params ={gProp};
			Invoke("SetGlobalProperties", Params);
		}
		
		public void GetGlobalProperties(EDictionary gProp)
		{
			object[] Params ={gProp};
			Invoke("GetGlobalProperties", Params);
		}
	}
}
