/*
 * Builds the site-admin portal page from three columns of link modules. The constructor attaches
 * one handler per column event, and the base portal calls them to fill LeftColumn, CenterColumn
 * and RightColumn; each handler sets the column's element id and adds titled modules of localized
 * links. The right column also adds a shortcuts module for every service in SiteInfo.Services, and
 * SetupCssFiles appends portal.css to the base style list.
 */
using System;
using Minonex.CP.Lib;
using LanmeFen.UI.Portal;
using Minonex.WVH;

namespace Minonex.CP.siteadmin
{
	public class portal : SiteAdminPortal
	{
        public portal()
        {
            PrepareLeftColumn += new EventHandler(DoPrepareLeftColumn);
            PrepareCenterColumn += new EventHandler(DoPrepareCenterColumn);
            PrepareRightColumn += new EventHandler(DoPrepareRightColumn);
        }

        protected override void SetupCssFiles()
        {
            // The base list is built first, so portal.css is added after the shared sheets rather
            // than replacing them.
            base.SetupCssFiles();
            CssFiles.Add(Globals.CssPath + "/portal.css");
        }

        /// <summary>
        /// The left column gets one links module for the stats page, then three MySiteModule panels
        /// built from a title alone.
        /// </summary>
        public void DoPrepareLeftColumn(object sender, EventArgs ev)
        {
            LeftColumn.ID = "leftColumn";


            LeftColumn.AddTitleRow(_("MSGID_250")); // "Getting Started");
            PortalLinksModule content1 = new PortalLinksModule();
            content1.AddLink(_("MSGID_446"), "stats.aspx");
            LeftColumn.AddModule(content1);

            PortalModule siteStatsModule = new MySiteModule(_("MSGID_1076")); // "System Stats");
            LeftColumn.AddModule(siteStatsModule);
            
            PortalModule reportsModule = new MySiteModule(_("MSGID_492")); // "Generate Reports");
            LeftColumn.AddModule(reportsModule);

            PortalModule abcModule = new MySiteModule(_("MSGID_798")); // "Server Management Messages");
            LeftColumn.AddModule(abcModule);
        }

        /// <summary>
        /// Three groups of links, each with a subtitle; every link takes a label, a target page and
        /// a description text. Each module is added to the column before its links are filled in.
        /// </summary>
        public void DoPrepareCenterColumn(object sender, EventArgs ev)
        {
            CenterColumn.ID = "centerColumn";
            PortalCenterLinksModule createSite = new PortalCenterLinksModule(_("MSGID_295"));
            createSite.Subtitle = _("MSGID_130");
            CenterColumn.AddModule(createSite);
        
            // All five links in this group, and all three in the Manage Site group, target
            // shortcuts.aspx.
            createSite.AddLink(_("MSGID_296"), "shortcuts.aspx", _("MSGID_480"));
            createSite.AddLink(_("MSGID_531"), "shortcuts.aspx", _("MSGID_713"));
            createSite.AddLink(_("MSGID_320"), "shortcuts.aspx", _("MSGID_929"));
            createSite.AddLink(_("MSGID_782"), "shortcuts.aspx", _("MSGID_329"));
            createSite.AddLink(_("MSGID_229"), "shortcuts.aspx", _("MSGID_262"));

            PortalCenterLinksModule createSubuser = new PortalCenterLinksModule(_("MSGID_616"));
            createSubuser.Subtitle = _("MSGID_335");
            CenterColumn.AddModule(createSubuser);
        
            createSubuser.AddLink(_("MSGID_1027"), "users/add_user.aspx", _("MSGID_149"));
            createSubuser.AddLink(_("MSGID_234"), "users/list.aspx", _("MSGID_1136"));
            createSubuser.AddLink(_("MSGID_310"), "usertemplates/list_user_templates.aspx", _("MSGID_731"));

            PortalCenterLinksModule manageSite = new PortalCenterLinksModule(_("MSGID_1033")); // "Manage Site");
            manageSite.Subtitle = _("MSGID_348");
            CenterColumn.AddModule(manageSite);
        
            manageSite.AddLink(_("MSGID_1152"), "shortcuts.aspx", _("MSGID_981"));
            manageSite.AddLink(_("MSGID_531"), "shortcuts.aspx", _("MSGID_713"));
            manageSite.AddLink(_("MSGID_614"), "shortcuts.aspx", _("MSGID_831"));
        }

        /// <summary>
        /// The right column carries its own title, two fixed link lists, per-service shortcut
        /// modules and a help list, in that order.
        /// </summary>
        public void DoPrepareRightColumn(object sender, EventArgs ev)
        {
            RightColumn.Title = _("MSGID_1033"); // "Manage Site"
            RightColumn.ID = "rightColumn";

            PortalLinksModule content1 = new PortalLinksModule(_("MSGID_343"));
            content1.AddLink(_("MSGID_605"), "x.html");
            content1.AddLink(_("MSGID_839"), "x.html");
            content1.AddLink(_("MSGID_1023"), "x.html");
            content1.AddLink(_("MSGID_643"), "x.html");
            RightColumn.AddModule(content1);

            PortalLinksModule content2 = new PortalLinksModule(_("MSGID_424"));
            content2.AddLink(_("MSGID_221"), "x.html");
            content2.AddLink(_("MSGID_153"), "x.html");
            content2.AddLink(_("MSGID_1152"), "x.html");
            content2.AddLink(_("MSGID_384"), "x.html");
            content2.AddLink(_("MSGID_123"), "x.html");
            content2.AddLink(_("MSGID_969"), "x.html");
            RightColumn.AddModule(content2);

            // The Services title row is written once, just before the first module that is not
            // empty. Example: services A (empty), B and C (not empty) give A, title, B, C; if
            // every module is empty, no title row appears but each module is still added.
            bool firstServicesModule = true;
            foreach (VirtualServiceInfo info in SiteInfo.Services)
            {
                ServiceShortcutsModule module = new ServiceShortcutsModule(info);
                if (firstServicesModule)
                {
                    if (module.IsEmpty == false)
                    {
                        RightColumn.AddTitleRow(_("MSGID_23")); // "Services"
                        firstServicesModule = false;
                    }
                }
                RightColumn.AddModule(module);
            }

            // The Help title row and its list are added whatever the services loop produced; the
            // braces below only limit the scope of content5.
            RightColumn.AddTitleRow(_("MSGID_935")); // "Help"
            {
			    PortalLinksModule content5 = new PortalLinksModule();
			    content5.AddLink(_("MSGID_461"), "x.html");
			    content5.AddLink(_("MSGID_193"), "x.html");
                content5.AddLink(_("MSGID_824"), "x.html");
			    RightColumn.AddModule(content5);
            }
        }
    }
}
