/*
 * Describes the server-level w3svc instance to the frontend and switches its shortcuts and pages
 * on Constants.APPLIANCE_MODE. Outside appliance mode it offers overview, configure and
 * application pool links, along with overview and edit pages. In appliance mode it offers
 * application pool, SSL and components links and no overview or edit page.
 */
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Minonex.WVH;
using Minonex.WVH.ServiceFrontendPlugin;

namespace Minonex.Services.w3svc
{
    public class W3svcServiceComponentInstance : ServiceComponentInstance
    {
        public W3svcServiceComponentInstance() : base()
        {
        }

        override public ServiceComponentID PluginID
        {
            get
            {
                // Uses the same ID as the other w3svc component classes.
                return CommonDefinitions.ServiceComponentID;
            }
        }

        override public ShortcutLink[] Shortcuts
        {
            get
            {
                // The application pools link is present in both modes, and the array always holds
                // three links: overview, configure and pools normally, or pools, SSL and
                // components in appliance mode.
                ArrayList shortcuts = new ArrayList();

                if (!Constants.APPLIANCE_MODE)
                {
                    shortcuts.Add(new ShortcutLink(_("MSGID_WVH_C5C2B1F"), "overviewW3SVC.aspx"));

                    shortcuts.Add(new ShortcutLink(_("MSGID_WVH_1771E888"), "configureW3SVC.aspx"));
                }

                shortcuts.Add(new ShortcutLink(_("MSGID_WVH_CB681B9"), "listAppPools.aspx"));

                if (Constants.APPLIANCE_MODE)
                {
                    // Add additional links only in appliance mode.
                    shortcuts.Add(new ShortcutLink(_("MSGID_WVH_1DC668DC"), "ssl_view.aspx"));

                    // Server Instance components.
                    shortcuts.Add(new ShortcutLink(_("MSGID_WVH_3A42AA55"), "listComponents.aspx"));
                }

                return ((ShortcutLink[])shortcuts.ToArray(typeof(ShortcutLink)));
            }

        }

        override public string Icon
        {
            get
            {
                return "site.gif";
            }
        }

        #region Site Form

        public override string OverviewPage
        {
            get
            {
                /* On appliance mode, the overview page is not available.
                 * even as a link from the configure page*/
                if (Constants.APPLIANCE_MODE)
                {
                    return null;
                }
                else
                {
                    return "overviewW3SVC.aspx";
                }
            }
        }

        public override string EditPage
        {
            get
            {
                /* On appliance mode, the configure page is not accessible at all */
                if (Constants.APPLIANCE_MODE)
                {
                    return null;
                }
                else
                {
                    return "configureW3SVC.aspx";
                }
            }
        }
        #endregion
    }
}
