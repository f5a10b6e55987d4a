/*
 * Plugs the w3svc web site component into the service frontend. W3svcVirtualServiceComponent maps
 * each create, edit and overview request, for forms and for site plans, to an
 * AdvancedIISWebServiceComponent in the matching mode. It builds its shortcut menu from the
 * feature flags in Config. W3SVCVirtualServiceComponentUser reports the same component identity
 * with one overview shortcut and no forms or pages.
 */
using System.Collections;
using System.Web;
using Minonex.WVH;
using Minonex.WVH.ServiceFrontendPlugin;


namespace Minonex.Services.w3svc
{
    public class W3svcVirtualServiceComponent : VirtualServiceComponent
    {
		/// <summary>
		/// Starts as null and must be set before Shortcuts is read, because that getter reads its
		/// flags.
		/// </summary>
		public W3SvcVSCConfig	Config = null;
	
        public W3svcVirtualServiceComponent() : base()
        {
        }

        public override Minonex.WVH.ServiceComponentID PluginID
        {
            // Takes the ID from CommonDefinitions, so it stays in step with the component name and
            // version kept there.
            get { return CommonDefinitions.ServiceComponentID; }
        }

        public override ServiceComponentForm CreateSitePlan()
        {
            // Site plan creation uses the DragDrop operation while CreateForm uses Create; both
            // open the form in Create mode.
            return new AdvancedIISWebServiceComponent(ServiceComponentForm.Modes.Create, ContextObject.Operation.DragDrop);
        }

        public override ServiceComponentForm EditSitePlan()
        {
            return new AdvancedIISWebServiceComponent(ServiceComponentForm.Modes.Edit, ContextObject.Operation.EditSitePlan);
        }

        public override ServiceComponentForm OverviewSitePlan()
        {
            return new AdvancedIISWebServiceComponent(ServiceComponentForm.Modes.Overview, ContextObject.Operation.OverviewSitePlan);
        }

        public override ServiceComponentForm CreateForm()
        {
            return new AdvancedIISWebServiceComponent(ServiceComponentForm.Modes.Create, ContextObject.Operation.Create);
        }

        public override ServiceComponentForm EditForm()
        {
            return new AdvancedIISWebServiceComponent(ServiceComponentForm.Modes.Edit, ContextObject.Operation.Edit);
        }

        public override ServiceComponentForm OverviewForm()
        {
            return new AdvancedIISWebServiceComponent(ServiceComponentForm.Modes.Overview, ContextObject.Operation.Overview);
        }

        public override string Icon
        {
            get { return "site.gif"; }
        }

        public override string EditPage
        {
            get { return "config_edit.aspx"; }
        }

        public override string OverviewPage
        {
            get { return "config_overview.aspx"; }
        }

        public override ShortcutLink[] Shortcuts
        {
            get
            {
                // Links are added in a fixed order: overview, virtual directories, subdomains,
                // host headers when enabled, custom errors, SSL when enabled, the two log links
                // when site logs are on, then MIME types. The menu therefore holds between five
                // and nine entries.
                ArrayList shortcuts = new ArrayList();
                shortcuts.Add(new ShortcutLink(_("MSGID_WVH_13E478CA"), "overview.gif", "config_overview.aspx", "_top"));
                shortcuts.Add(new ShortcutLink(_("MSGID_WVH_20DF6E47"), "virtual_dir.gif", "list_virtualdir.aspx", "_top"));
                shortcuts.Add(new ShortcutLink(_("MSGID_WVH_1137F322"), "subdomains.gif", "list_subdomain.aspx", "_top"));
                if (Config.HostHeaders)
				{
					shortcuts.Add(new ShortcutLink(_("MSGID_WVH_34C20A3B"), "domain_alias.gif", "list_hostheader.aspx", "_top"));
				}
                shortcuts.Add(new ShortcutLink(_("MSGID_WVH_58CBB8A"), "custom_errors.gif", "list_customerror.aspx", "_top"));
                // The non-short-circuit & still reads both flags; the SSL link appears only when
                // SSL and IpBased are both true.
                if (Config.SSL & Config.IpBased)
				{
					shortcuts.Add(new ShortcutLink(_("MSGID_WVH_1DC668DC"), "ssl.gif", "ssl_view.aspx", "_top"));
				}
                if (Config.SiteLogs)
				{
					shortcuts.Add(new ShortcutLink(_("MSGID_WVH_345B983"), "view_logs.gif", "viewlogs.aspx", "_top"));
					shortcuts.Add(new ShortcutLink(_("MSGID_WVH_A1F67B2"), "log_schedule.gif", "managelogs.aspx", "_top"));
				}
                shortcuts.Add(new ShortcutLink(_("MSGID_WVH_38D0EE28"), "mime_types.gif", "list_mimetype.aspx", "_top"));
                // Converting with the element type gives a typed ShortcutLink array rather than an
                // object array.
                return ((ShortcutLink[])shortcuts.ToArray(typeof(ShortcutLink)));
            }
        }

        public override QuotaObject[] QuotaObjects
        {
            get
            {
                // The array always has exactly two entries. They share the same first identifier
                // and differ in the second identifier and in the number passed.
                QuotaObject[] quotaObjects = new QuotaObject[2];
                // Disk Space quota
                quotaObjects[0] = new QuotaObject(
                    "A053B184-325C-4f0b-9F45-0A3E095667CE",
                    "E06C0486-DB98-466b-BF30-5F1BF5184CBB",
                    5000);
                // Bandwidth Quota
                quotaObjects[1] =
                    new QuotaObject(
                    "A053B184-325C-4f0b-9F45-0A3E095667CE",
                    "8514373B-846E-4469-9808-8A4E913B1181",
                    1000);
                return quotaObjects;
            }
        }
    }

    public class W3SVCVirtualServiceComponentUser : VirtualServiceComponentUser
    {
        #region Component Info

        public static string ComponentName
        {
            get { return CommonDefinitions.ComponentName; }
        }

        public static string ComponentVersion
        {
            get { return CommonDefinitions.ComponentVersion; }
        }

        public string LongName
        {
            get { return CommonDefinitions.LongName; }
        }

        public override ServiceComponentID PluginID
        {
            get
            {
                // Builds the ID from the same name and version that CommonDefinitions uses for the
                // other w3svc classes.
                return new ServiceComponentID(ComponentName, ComponentVersion);
            }
        }

        #endregion

        #region Server Instance methods

        public override ServiceComponentForm CreateForm()
        {
            // This user-level class returns null for every form, for ParentActions and for both
            // page properties, so its only navigation is the overview shortcut below.
            return null;
        }

        public override ServiceComponentForm EditForm()
        {
            return null;
        }

        public override ServiceComponentForm OverviewForm()
        {
            return null;
        }
        #endregion

        #region Shortcuts

        public override ShortcutLink[] ParentActions
        {
            get
            {
                return null;
            }
        }

        public override ShortcutLink[] Shortcuts
        {
            get
            {
                // The array holds exactly one link, to overview.aspx, with the same label as the
                // overview shortcut of the site-level class.
                ShortcutLink[] shortcuts = new ShortcutLink[1];
                shortcuts[0] = new ShortcutLink(_("MSGID_WVH_13E478CA"), "overview.aspx");
                return shortcuts;
            }
        }
        #endregion

        #region Icon
        public override string Icon
        {
            get
            {
                // Uses w3svc.gif, unlike the site.gif of the site-level class.
                return "w3svc.gif";
            }
        }
        #endregion

        #region Forms

        #region Overview Form
        public override string OverviewPage
        {
            get
            {
                return null;
            }
        }
        #endregion

        #region Edit Form
        public override string EditPage
        {
            get
            {
                return null;
            }
        }
        #endregion

        #endregion
    }
}
