using Minonex.CP.siteadmin;
using Minonex.WVH.ServiceFrontendPlugin;

namespace Minonex.Services.Urchin {
    /// <summary>
    /// URchin virtual service component's admpage. To keep it consistent with other services,
    /// we are overriding orgadmp page here instead of extending VSCOrgAdminPage class.
    /// </summary>
    public class UrchinOrgAdminPage : VirtualServiceComponentOrgAdminPage {
        UrchinVSCBackend _VSCBackend;
        protected virtual UrchinVSCBackend VSCBackend {
            get {
                if (_VSCBackend==null) {
                    _VSCBackend = new UrchinVSCBackend();
                }
                return _VSCBackend;
            }
        }
    }
}
