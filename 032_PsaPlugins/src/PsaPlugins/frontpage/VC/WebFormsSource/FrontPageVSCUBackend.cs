/*
 * Per-user backend wrapper for this component that carries a FrontPageVSCUConfig in the public
 * Config field, which is null until code outside this class assigns it. GetFrontPageUser returns
 * Config.UserName, so Config must be set before that method is called.
 */
using System.Web;

using Minonex.CP;
using Minonex.CP.useradmin;
using System.Collections; // hashtable

using VSCUBackend = Minonex.WVH.ServiceFrontendPlugin.VirtualServiceComponentUserBackendWrapper;

using Minonex.CP.Lib.Pages;

using LanmeFen.UI;
using LanmeFen.UI.I18N;
using LanmeFen.UI.FormTable;
using LanmeFen.WVH;

namespace Minonex.Services.FrontPage
{
	public class  FrontPageVSCUBackend : VSCUBackend
	{

        public FrontPageVSCUConfig Config = null;

        public FrontPageVSCUBackend () : base()
        {
        }   


        public object GetFrontPageUser()
        {
            return Config.UserName;
        }
    }
}
