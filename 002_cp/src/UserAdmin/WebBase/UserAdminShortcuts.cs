/*
 * Builds the shortcut menu for the user admin home page from a UserInfo. It starts with a main
 * section holding account and help links, then adds one section per virtual service. A disabled
 * service gets a single placeholder group. An enabled service gets one group for each component
 * that exposes shortcut links, and each link carries the component and component-user IDs in its
 * query string. Components the service manager cannot resolve are skipped, and a service section
 * is added only if it ends up with at least one group.
 */
namespace Minonex.CP.useradmin {
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	using Minonex.WVH;
	using LanmeFen.UI;
	using LanmeFen.UI.ShortCut;
	using LanmeFen.UI.I18N;
	using Minonex.CP.Lib;
	using Minonex.CP.services;
	using Minonex.WVH.ServiceFrontendPlugin;



	public class UserAdminShortcuts : ShortCutTable, IGlobalization
	{
		private ShortCutSection _mainSection;

		public ShortCutSection MainSection
		{
			get { return _mainSection; }
		}

		public UserAdminShortcuts( UserInfo uinfo )
		{
			// Page properties
			Title = _("Shortcut Menu");
			Description = _("Use the shortcuts below to manage domain settings or choose a service below to get to its administration panel.");

			DisplayHelpTutorial = true;
			
			// Main Section
			_mainSection = new ShortCutSection();
			Sections.Add(_mainSection);

			// Account section
			ShortCutGroup accountGroup = new ShortCutGroup(_("Account"));
			MainSection.Groups.Add(accountGroup);
			accountGroup.ShortCuts.Add(new ShortCut(_("Account Summary"), "summary/overview.aspx" ));
			accountGroup.ShortCuts.Add(new ShortCut(_("Edit Information"), "summary/edit.aspx" ));
			// The Change Password link is left out when the session was auto logged in.
			if (!Globals.IsAutoLoggedIn)
				accountGroup.ShortCuts.Add(new ShortCut(_("Change Password"), "summary/change_password.aspx" ));

			// Help section
			ShortCutGroup helpGroup = new ShortCutGroup(_("Help"));
			MainSection.Groups.Add(helpGroup);

			string contextKey = "online_help";
			// The Online Help link takes its HRef from the anchor ContextHelp builds for this key
			// and opens in the window named "online_help_window". The cast requires getAnchor to
			// return an HtmlAnchor.
			IContextHelp contextHelp = new ContextHelp(contextKey);
			helpGroup.ShortCuts.Add(
				new ShortCut(_("Online Help"),
					((HtmlAnchor)contextHelp.getAnchor()).HRef,
					"online_help_window"));
		
			// Service administration sections
			foreach ( VirtualServiceUserInfo vsui in uinfo.Services )
			{
				ShortCutSection serviceSection = new ShortCutSection(_(vsui.User.ServiceDisplayName));
				// A disabled service still shows its section, holding only an icon-less label
				// group, and its components are not looked at.
				if ( ! vsui.User.Status )
				{
					ShortCutGroup disabledService = new ShortCutGroup(null, _("(Service disabled)"), null);
					serviceSection.Groups.Add(disabledService);
					Sections.Add(serviceSection);
					continue;
				}
				foreach( VirtualServiceComponentUserData vscu in vsui.Components )
				{
					IVirtualServiceComponentUser icvsu = ServiceManager.GetVirtualServiceComponentUser( vscu );
					if ( icvsu == null )
						continue;
					// The site-wide component data is attached by component ID before the status
					// check, so disabled components get it too.
					icvsu.VirtualServiceComponentData = Globals.GetSiteVSCData(vscu.VirtualServiceComponentID.ID);

					if ( ! vscu.Status )
					{
						// A disabled component shows as a label-only group, and its links are not
						// requested.
						ShortCutGroup disabledService = new ShortCutGroup(null, _(vscu.DisplayName) + _(" (component disabled)"), null);
						serviceSection.Groups.Add(disabledService);
						continue;
					}
					// Set context for the component in case its ShortcutURLs property uses it
					VSCUGlobals.SetVirtualServiceComponentUserContext(vscu);
					ShortcutLink[] links = icvsu.ShortcutURLs;
					if ( links != null ) 
					{
						// Create ShortcutURLs with templates filled
						VirtualServiceComponentKey vscKey = vscu.VirtualServiceComponentID;
						VirtualServiceComponentUserKey vscuKey = vscu.VirtualServiceComponentUserID;
						ShortCutGroup serviceGroup = new ShortCutGroup(
							icvsu.IconURL,
							_(vscu.DisplayName), null);
						foreach( ShortcutLink sLink in links )
						{
							// The link is resolved against the current request only to see whether
							// it already has a query. For example, "list.aspx?x=1" gets "&" and
							// "list.aspx" gets "?", giving "list.aspx?vcsid=5&vscuid=9". The
							// shortcut keeps the relative Url, not absUrl.
							Uri absUrl = new Uri(Context.Request.Url, sLink.Url);
							string queryIndicator = absUrl.Query == "" ? "?" : "&";
							string url = string.Format ("{0}{1}vcsid={2}&vscuid={3}",
								sLink.Url,  queryIndicator, vscKey.ID, vscuKey.ID);
							serviceGroup.ShortCuts.Add(
								new ShortCut(sLink.Text, url, sLink.Target));
						}
						serviceSection.Groups.Add(serviceGroup );
					}

				}
				
				// A section is dropped when none of its components resolved or returned links.
				if (serviceSection.Groups.Count > 0 )
					Sections.Add(serviceSection);
			}
			
		}
		
		/// <summary>
		/// IGlobalization implementation.
		/// </summary>
		string IGlobalization._(string msg) 
		{
			// Explicit interface implementation that forwards to the base class translation.
			return base._(msg);
		}	
	}
}
