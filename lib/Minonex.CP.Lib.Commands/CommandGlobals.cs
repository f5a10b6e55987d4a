/*
 * Builds the three menus once, when the class is first used, as trees of CommandBar sections
 * holding Command entries, and registers every command a second time in one shared
 * CommandCollection so it can be looked up by id. Each Create method makes a root bar, then adds
 * sections through Bar and commands through Add. Sections and commands appear on screen in the
 * order of these calls. No access is checked here: roles and conditions are only stored, and
 * Command.Status judges them when a menu is rendered.
 */
using System;
using Minonex.WVH;

namespace Minonex.CP.Lib.Commands
{
	/// <summary>
	/// The menus of the three areas, each a bar whose sections list the area's
	/// screens: the ISP and reseller administrators' (ispadmin), the site
	/// administrators' (siteadmin) and the site users' (useradmin). A command asks
	/// for the roles that its page's SecRoleAccess asks for. All commands are also
	/// found by id in Commands.
	/// </summary>
	public class CommandGlobals
	{
		/// <summary>
		/// Must stay declared before the three menu fields. Static initializers run in text order,
		/// and the Create methods call Add, which writes here; if this field came later it would
		/// still be null and the class would fail to initialize.
		/// </summary>
		private static CommandCollection s_Commands = new CommandCollection();
		/// <summary>
		/// Built once per application domain and shared by every request; only roles and conditions
		/// are judged per request.
		/// </summary>
		private static CommandBar s_ISPAdmin = CreateISPAdminControlPanel();
		private static CommandBar s_OrgAdmin = CreateOrgAdminControlPanel();
		private static CommandBar s_UserAdmin = CreateUserAdminControlPanel();

		public static CommandBar ISPAdminControlPanel
		{
			get { return s_ISPAdmin; }
		}

		public static CommandBar OrgAdminControlPanel
		{
			get { return s_OrgAdmin; }
		}

		public static CommandBar UserAdminControlPanel
		{
			get { return s_UserAdmin; }
		}

		/// <summary>Every command of the three menus, by id.</summary>
		public static CommandCollection Commands
		{
			get { return s_Commands; }
		}

		/// <summary>
		/// Derives the label id and the icon from the id: "list_sites" gives "MSGID_CMD_LIST_SITES"
		/// and "list_sites.gif". Each command goes both into its section and into s_Commands. If an
		/// id were repeated, both commands would stay in their sections, but lookup by id would
		/// find only the later one, since the collection's table overwrites by key.
		/// </summary>
		private static void Add(CommandBar bar, string id, string path,
			SecondaryLoginRole roles, CommandCondition condition)
		{
			Command command = new Command(id, "MSGID_CMD_" + id.ToUpperInvariant(), path, id + ".gif", roles, condition);
			bar.Commands.Add(command);
			s_Commands.Add(command);
		}

		/// <summary>
		/// For commands with SecondaryLoginRole.None and no condition, so SecRoleAccess.IsGranted
		/// for None alone decides their status.
		/// </summary>
		private static void Add(CommandBar bar, string id, string path)
		{
			Add(bar, id, path, SecondaryLoginRole.None, null);
		}

		/// <summary>
		/// Appends a new section to the menu and returns it; "sites" gets the title id
		/// "MSGID_BAR_SITES". Bars are not registered anywhere, so section ids such as "reports"
		/// can repeat across menus.
		/// </summary>
		private static CommandBar Bar(CommandBar menu, string id)
		{
			return menu.AddBar(new CommandBar(id, "MSGID_BAR_" + id.ToUpperInvariant()));
		}

		#region Conditions

		/// <summary>
		/// These condition methods read the Globals flags each time they are called, so a command
		/// follows the current setting on every render, not the value when the menu was built.
		/// </summary>
		private static bool SubResellersEnabled()
		{
			return ResellerAdminGlobals.SubResellersEnabled;
		}

		private static bool HasPools()
		{
			return Globals.HasPools;
		}

		private static bool IsSystems()
		{
			return Globals.IsSystems;
		}

		private static bool IsAppliance()
		{
			return Globals.IsAppliance;
		}

		private static bool IsNotAutoLoggedIn()
		{
			return !Globals.IsAutoLoggedIn;
		}

		#endregion

		private static CommandBar CreateISPAdminControlPanel()
		{
			// The root's title id is given in full and matches what Bar would derive from
			// "ispadmin".
			CommandBar menu = new CommandBar("ispadmin", "MSGID_BAR_ISPADMIN");

			CommandBar sites = Bar(menu, "sites");
			Add(sites, "list_sites", "/ispadmin/sites/list.aspx");
			Add(sites, "add_site", "/ispadmin/sites/add_org.aspx", SecondaryLoginRole.Reseller, null);
			Add(sites, "site_plans", "/ispadmin/site_plans/list_org_templates.aspx");

			CommandBar resellers = Bar(menu, "resellers");
			// One delegate is shared by all three reseller commands. With sub-resellers off, every
			// command here fails Status, and the whole section box is left out.
			CommandCondition subResellers = new CommandCondition(SubResellersEnabled);
			Add(resellers, "list_resellers", "/ispadmin/reseller/list.aspx", SecondaryLoginRole.None, subResellers);
			Add(resellers, "add_reseller", "/ispadmin/reseller/add_reseller.aspx",
				SecondaryLoginRole.RESELLER_ADMIN_SERVER_GROUP, subResellers);
			Add(resellers, "reseller_plans", "/ispadmin/reseller-plans/list.aspx", SecondaryLoginRole.None, subResellers);

			CommandBar resources = Bar(menu, "resources");
			Add(resources, "list_servers", "/ispadmin/rm/server/resource_list.aspx");
			Add(resources, "register_server", "/ispadmin/rm/server/register.aspx", SecondaryLoginRole.Admin, null);
			// Two roles combined into one flag value; how a combination is judged is up to
			// SecRoleAccess.IsGranted.
			Add(resources, "list_pools", "/ispadmin/rm/pool/pool_list.aspx",
				SecondaryLoginRole.Admin | SecondaryLoginRole.Systems, new CommandCondition(HasPools));
			Add(resources, "ip_scopes", "/ispadmin/ip_manager/scope_list.aspx", SecondaryLoginRole.None, new CommandCondition(IsSystems));
			Add(resources, "services", "/ispadmin/services/list.aspx");
			Add(resources, "monitor", "/ispadmin/monitor/monitor.aspx");

			CommandBar appliance = Bar(menu, "appliance");
			// Every appliance command carries this condition, so without it the whole section
			// disappears.
			CommandCondition isAppliance = new CommandCondition(IsAppliance);
			Add(appliance, "appliance_dashboard", "/ispadmin/appliance/dashboard.aspx", SecondaryLoginRole.None, isAppliance);
			Add(appliance, "network_settings", "/ispadmin/appliance/network_settings.aspx", SecondaryLoginRole.None, isAppliance);
			Add(appliance, "system_time", "/ispadmin/appliance/system_time.aspx", SecondaryLoginRole.None, isAppliance);
			Add(appliance, "namebased_ips", "/ispadmin/appliance/list_namebasedip.aspx", SecondaryLoginRole.None, isAppliance);
			Add(appliance, "site_data_path", "/ispadmin/appliance/sitedatapath.aspx", SecondaryLoginRole.None, isAppliance);
			Add(appliance, "service_components", "/ispadmin/appliance/service_components.aspx", SecondaryLoginRole.None, isAppliance);
			Add(appliance, "restart_server", "/ispadmin/appliance/restart_server.aspx", SecondaryLoginRole.None, isAppliance);
			Add(appliance, "view_license", "/ispadmin/appliance/view_license.aspx", SecondaryLoginRole.None, isAppliance);

			CommandBar administration = Bar(menu, "administration");
			Add(administration, "list_admins", "/ispadmin/admins/list.aspx");
			// Hidden during a dive-in (auto-logged-in session), like the site and user password
			// commands below.
			Add(administration, "change_own_password", "/ispadmin/admins/change_own_password.aspx",
				SecondaryLoginRole.None, new CommandCondition(IsNotAutoLoggedIn));
			Add(administration, "contact_info", "/ispadmin/settings/contact_info_overview.aspx");
			Add(administration, "settings", "/ispadmin/settings/overview.aspx");
			Add(administration, "isp_email_templates", "/ispadmin/email_templates/list_templates.aspx");
			Add(administration, "mass_email", "/ispadmin/appliance/massemail_notifn.aspx");
			Add(administration, "branding", "/ispadmin/branding/Branding.aspx", SecondaryLoginRole.ISPAdmin, null);

			CommandBar reports = Bar(menu, "reports");
			Add(reports, "isp_action_log", "/ispadmin/logs/actionlog_list.aspx");
			Add(reports, "usage", "/ispadmin/usage/overview.aspx");
			Add(reports, "csv_report", "/ispadmin/usage/csv_report.aspx");
			Add(reports, "export_sites", "/ispadmin/exportimport/exportorglist.aspx");
			Add(reports, "import_sites", "/ispadmin/exportimport/importorglist.aspx");
			Add(reports, "isp_about", "/ispadmin/About.aspx");

			return menu;
		}

		private static CommandBar CreateOrgAdminControlPanel()
		{
			// The command ids differ from the ISP menu's (site_about beside isp_about), so each
			// stays findable in s_Commands.
			CommandBar menu = new CommandBar("siteadmin", "MSGID_BAR_SITEADMIN");

			CommandBar users = Bar(menu, "users");
			Add(users, "list_users", "/siteadmin/users/list.aspx");
			Add(users, "add_user", "/siteadmin/users/add_user.aspx");
			Add(users, "import_users", "/siteadmin/users/import_users.aspx");
			Add(users, "notify_users", "/siteadmin/email_templates/mass_email_notifn.aspx");
			Add(users, "list_user_templates", "/siteadmin/usertemplates/list_user_templates.aspx");
			Add(users, "email_templates", "/siteadmin/email_templates/list_templates.aspx");

			CommandBar site = Bar(menu, "site");
			Add(site, "site_config", "/siteadmin/summary/config.aspx");
			Add(site, "site_usage", "/siteadmin/summary/usage.aspx");
			Add(site, "site_branding", "/siteadmin/branding/Branding.aspx");
			Add(site, "site_change_password", "/siteadmin/admins/change_own_password.aspx",
				SecondaryLoginRole.None, new CommandCondition(IsNotAutoLoggedIn));

			CommandBar reports = Bar(menu, "reports");
			Add(reports, "action_log", "/siteadmin/logs/actionlog_list.aspx");
			Add(reports, "site_csv_report", "/siteadmin/summary/csvreport.aspx");
			Add(reports, "export_users", "/siteadmin/exportimport/exportuserlist.aspx");
			Add(reports, "site_about", "/siteadmin/About.aspx");

			return menu;
		}

		private static CommandBar CreateUserAdminControlPanel()
		{
			CommandBar menu = new CommandBar("useradmin", "MSGID_BAR_USERADMIN");

			CommandBar account = Bar(menu, "account");
			Add(account, "user_summary", "/useradmin/summary/overview.aspx");
			Add(account, "user_edit", "/useradmin/summary/edit.aspx");
			Add(account, "user_change_password", "/useradmin/summary/change_password.aspx",
				SecondaryLoginRole.None, new CommandCondition(IsNotAutoLoggedIn));

			return menu;
		}
	}
}
