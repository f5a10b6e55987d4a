/*
 * Site-level backend wrapper: Config holds this site's FrontPage settings, and
 * CheckFrontPageExtensions calls Invoke under that name with a null parameter array.
 */
using Minonex.WVH.ServiceFrontendPlugin;
using LanmeFen.WVH;
using LanmeFen.UI.I18N;


namespace Minonex.Services.FrontPage
{
	public class FrontPageVSCBackend : VirtualServiceComponentBackendWrapper
	{
		public FrontPageVSCConfig Config = null;
		public FrontPageVSCBackend()
		{
		}

		public void CheckFrontPageExtensions()
		{
			object[] Params = null;
			Invoke("CheckFrontPageExtensions", Params);
			return;
		}
	}
}
