/*
 * Builds the ISP admin home page. It adds one control panel per child bar of the ISP admin command
 * bar. On Systems installs it also adds one panel of shortcut icons for each service of the
 * reseller. Reseller info is kept in the server Cache for 30 minutes under a GUID key, and that
 * key is stored in login-level data. Clicking an icon copies its service and component keys into
 * login-level data and redirects to the icon's URL.
 */
namespace Minonex.CP.ispadmin
{
	using System;
	using LanmeFen;
	using LanmeFen.UI;
	using Minonex.WVH;
	using Minonex.CP.Lib;
	using Minonex.CP.services;
	using Minonex.CP.Lib.Commands;

	/// <summary>
	/// HomePage
	/// </summary>
	public class HomePage : ISPAdminPage
	{
		public override void RenderForm()
		{
			Html html = new Html();

			CommandBar b = CommandGlobals.ISPAdminControlPanel;

			// Add commands
			foreach (CommandBar childBar in b.CommandBars)
			{
				html += new CommandControlPanel(childBar);
			}

			if (Globals.IsSystems)
			{
				ResellerInfo rinfo = ResellerInfo;
				if (rinfo == null)
					return;

				foreach(ResellerServiceInfo sinfo in rinfo.Services)
				{
					ControlPanel cp = ServiceControlPanel(sinfo);
					if (cp != null)
					{
						html += cp;
						html += new LanmeFen.UI.Controls.SpacerVertical();
					}
				}
			}
			SetHtml(html);
		}

		/// <summary>
		/// Get's reseller info. This is needed to show the users
		/// the icons needed for the various services available to
		/// the user.
		/// </summary>
		protected ResellerInfo ResellerInfo
		{
			get 
			{
				try
				{					
					ResellerInfo result = null;
					// The cached entry can expire while the key is still stored. A null from the
					// cache then triggers a fresh fetch, and the new key replaces the old one.
					string cacheKey = Globals.LoginLevelData["homePageReseller"] as string;
					if (cacheKey != null)
					{
						result = GetFromResellerInfoCache(cacheKey) as ResellerInfo;
					}

					if (result == null)
					{
						IProvEngine conn = ProvEngine;
						result = conn.GetResellerInfo(null);
						Globals.LoginLevelData["homePageReseller"] = AddToResellerInfoCache(result);
					}
					
					return result;
				}
				catch(Exception e)
				{
					// Any failure shows an error and returns null, which makes RenderForm skip the
					// service panels.
					SetErrorMessage(@_("MSGID_485"), e);
					return null;
				}
			}
		}
		
		/// <summary>
		/// Creates a ControlPanel for a given service
		/// This includes checking the authorization
		/// </summary>
		protected ControlPanel ServiceControlPanel(ResellerServiceInfo sinfo)
		{
			ControlPanel cp = new ControlPanel();
			
			if (Globals._IsAppliance())
			{
				cp.Title = @_("MSGID_23");
			}
			else
			{
				cp.Title = @_(sinfo.Service.ServiceDisplayName);
			}

			ControlPanelRow cprow = cp.AddItemRow();

			int num_icons_added = 0;

			Minonex.WVH.ServiceFrontendPlugin.IPageNavigation plugin;
			plugin = ServiceManager.GetService(sinfo.Service);
			// Service-level icons carry a null component key; component icons carry their own key.
			num_icons_added += addIcons(cprow, plugin, sinfo.ServiceID, null);

			foreach(ResellerServiceComponentData scinfo in sinfo.ServiceComponents)
			{
				plugin = ServiceManager.GetServiceComponent(scinfo);
				num_icons_added += addIcons(cprow, plugin, sinfo.ServiceID, scinfo.ServiceComponentID);
			}

			// A panel with no shortcuts is dropped. For example, a null service plugin plus two
			// components whose ShortcutURLs are null adds 0 icons, so null is returned and nothing
			// is rendered.
			if (num_icons_added <= 0)
				return null;

			return cp;
		}

		private int addIcons(ControlPanelRow cprow,
							 Minonex.WVH.ServiceFrontendPlugin.IPageNavigation plugin,
							 ServiceKey sid, ServiceComponentKey scid)
		{
			// A missing plugin or missing shortcut array adds no icons instead of failing.
			if (plugin == null)
				return 0;

			Minonex.WVH.ServiceFrontendPlugin.ShortcutLink[] shortcuts = plugin.ShortcutURLs;
			if (shortcuts == null)
				return 0;

			int icons_added = 0;
			foreach(Minonex.WVH.ServiceFrontendPlugin.ShortcutLink s in shortcuts)
			{
				cprow.AddItem(new ServiceControlPanelIcon(s.Text, s.Image, s.Url, s.Target, sid, scid));
				icons_added++;
			}
			return icons_added;
		}


		/// <summary>
		/// This get's a service info session variable from the server cache
		/// </summary>
		public object GetFromResellerInfoCache(string cacheKey)
		{
			// get the worklist out of the cache
			System.Web.Caching.Cache cache = this.Page.Cache;
			if (cacheKey != null)
			{
				object s = cache.Get(cacheKey);
				if (s != null)
				{
					return s;
				}
			}
			return null;
		}

		/// <summary>
		/// This adds a string to the server cache.
		/// </summary>
		public string AddToResellerInfoCache(object obj)
		{
			// store the new value in the cache
			System.Web.Caching.Cache cache = this.Page.Cache;
			string key = System.Guid.NewGuid().ToString();
			// Absolute expiry is 30 minutes from now, with no sliding expiration and no
			// dependencies. Every call makes a new GUID key, so earlier entries linger until they
			// expire.
			cache.Insert(key, 
				obj, 
				null,
				System.DateTime.Now.AddMinutes(30), 
				new TimeSpan(0));
			return key;
		}

		private class ServiceControlPanelIcon : ControlPanelIcon
		{
			public string Url;
			public ServiceKey ServiceID;
			public ServiceComponentKey ServiceComponentID;

			public ServiceControlPanelIcon(string text, string image,
					string url, string target, ServiceKey sid, ServiceComponentKey scid)
			{
				Text = text;
				Target = target;

				// A null or empty image falls back to the default service icon.
				if (image == null || image == "")
				{
					Image = Globals.ImagePath + "/icons/Service-default.gif";
				}
				else
				{
					Image = image;
				}
				
				Url = url;
				ServiceID = sid;
				ServiceComponentID = scid;
				Command += new System.Web.UI.WebControls.CommandEventHandler(
					ServiceControlPanelIcon_Command);
			}

			/// <summary>
			/// The handler is static and gets the clicked icon from sender. Redirect with false
			/// does not end the response, so the rest of the request still runs.
			/// </summary>
			private static void ServiceControlPanelIcon_Command(object sender,
					System.Web.UI.WebControls.CommandEventArgs args)
			{
				ServiceControlPanelIcon sender_ = (ServiceControlPanelIcon) sender;
				Globals.LoginLevelData["ServiceID"] = sender_.ServiceID.ID;
				Globals.LoginLevelData["SelectedServiceID"] = sender_.ServiceID;
				Globals.LoginLevelData["SelectedServiceComponentID"] = sender_.ServiceComponentID;
				System.Web.HttpContext.Current.Response.Redirect(
					sender_.Url, false);
			}
		}
	}
}
