/*
 * Describes this component to the hosting framework as an installed service instance. It reports
 * the ID from CommonDefinitions, an icon, and the overview and configuration pages. Its Shortcuts
 * point at the same two pages that OverviewPage and EditPage return.
 */
using System;
using Minonex.WVH;
using System.Web.UI;
using System.Collections;

using VSCBackend = Minonex.WVH.ServiceFrontendPlugin.VirtualServiceComponentBackendWrapper;
using System.Xml; // xml exceptions

using Minonex.CP;
using Minonex.CP.debug;
using Minonex.CP.databaseconfig;
using LanmeFen.WVH;

using Minonex.WVH.Database;
using Minonex.WVH.ServiceFrontendPlugin;


namespace Minonex.Services.FrontPage {
    public class FrontPageServiceComponentInstance : ServiceComponentInstance 
    {

        public override ServiceComponentID PluginID
        {
            get
            {
                return CommonDefinitions.ServiceComponentID;
            }
        }


        //-----------Shortcut functions -----------
        public override ShortcutLink[] Shortcuts
        {
            get
            {
                // Builds a new two-element ShortcutLink array on every read, with the overview
                // link first and the configure link second.
                ArrayList v = new ArrayList();
                v.Add(new ShortcutLink(_("MSGID_WVH_13E478CA"), "overviewFPSE.aspx"));
                v.Add(new ShortcutLink(_("MSGID_WVH_2E30124"), "configureFPSE.aspx"));
                return (ShortcutLink[])v.ToArray(typeof(ShortcutLink));
            }
        }
        public override String Icon
        {
            get
            {
                return "FrontPage.gif";
            }
        }
        public override String OverviewPage
        {
            get
            {
                return "overviewFPSE.aspx";
            }
        }

        public override String EditPage
        {
            get
            {
                return "configureFPSE.aspx";
            }
        }
    }
}
