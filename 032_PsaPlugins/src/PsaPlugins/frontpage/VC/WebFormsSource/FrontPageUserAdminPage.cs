/*
 * User admin page type for this component. Its VSCUBackend property creates a FrontPageVSCUBackend
 * on the first read and returns that same instance on later reads. The property is virtual, so a
 * subclass can supply its own backend.
 */
using System.Web;

using Minonex.CP;
using Minonex.CP.useradmin;
using LanmeFen.UI.I18N;

namespace Minonex.Services.FrontPage
{
    public class FrontPageUserAdminPage: VirtualServiceComponentUserPage
    {

        private FrontPageVSCUBackend _VSCUBackend;
        protected virtual FrontPageVSCUBackend  VSCUBackend
        {
            get{
                if(_VSCUBackend == null)
                    _VSCUBackend = new FrontPageVSCUBackend();
                return _VSCUBackend;
            }
        }
    }
}
