using System;
using Minonex.CP.siteadmin;
using LanmeFen;
using LanmeFen.WVH;
using LanmeFen.UI.I18N;

using Minonex.WVH.ServiceFrontendPlugin;


namespace Minonex.Services.Webalizer
{
	/// This class defines a .NET wrapper for WebalizerVSCBackend. 
	/// This wrapper requires a parameterless constructor and methods whose names and parameters map exactly to the corresponding ones in BackendVSC.

	public class WebalizerVSCBackend : VirtualServiceComponentBackendWrapper
	{
		public WebalizerVSCBackend():base(){}

		public string GetWebalizerUrl()
		{

			string physicalFilePath=null;
			try{
				EDictionary args=(EDictionary)base.Invoke("GetWebalizerUrl",null);
				physicalFilePath = (string)args["url"];
			}
			catch(Exception ex)
			{
				throw ex;
			}
			return physicalFilePath;
		}

		public string GetWebalizerUser()
		{

			string user=null;
			try{
				EDictionary args=(EDictionary)base.Invoke("GetWebalizerUser",null);
				user = (string)args["user"];
			}
			catch(Exception ex)
			{
				throw ex;
			}
			return user;
		}
	}
}
