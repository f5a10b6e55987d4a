/*
 * Describes the top-level w3svc service to the frontend: its ID, its webhosting icon and one
 * shortcut to the parked domains list, with no overview or edit page.
 */
using System.Collections;
using System.Web;
using Minonex.WVH.ServiceFrontendPlugin;

namespace Minonex.Services.w3svc
{
    public class W3svcServiceComponent : ServiceComponent
    {
        public override Minonex.WVH.ServiceComponentID PluginID
        {
            get
            {
                return CommonDefinitions.ServiceComponentID;
            }
        }

        public override ShortcutLink[] Shortcuts
        {
            get
            {
                ArrayList shortcuts = new ArrayList();
                // The only link uses an icon path relative to the page and a null target.
                shortcuts.Add(new ShortcutLink(_("MSGID_WVH_18D1F2C1"), "../../../images/icons/service-manage.gif ", "list_parkeddomains.aspx", null));
                return ((ShortcutLink[])shortcuts.ToArray(typeof(ShortcutLink)));
            }
        }

        public override string Icon
        {
            get
            {                
                return "webhosting.gif";
            }
        }

        #region Server Instance form

        public override string OverviewPage
        {
            get
            {
                // Null here and in EditPage means the service has no overview or edit page of its
                // own.
                return null;
            }
        }

        public override string EditPage
        {
            get
            {
                return null;
            }
        }
        #endregion
    }
}
