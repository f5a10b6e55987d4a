using System;
using LanmeFen.WVH;
using Minonex.CP.Lib.Commands;
using Minonex.CP.Lib.Pages;
using Minonex.WVH;

namespace Minonex.CP.Lib
{
	/// <summary>
	/// The base of a site administrator's pages (the siteadmin area), shown with the
	/// site admin menu. The working site is read afresh when a page starts and kept
	/// in the login level's data ("WorkingSiteInfo") for the page and its widgets.
	/// </summary>
	public class SiteAdminPage : NavBaseForm
	{
		private EDictionary m_Settings;

		protected override CommandBar Menu
		{
			get { return CommandGlobals.OrgAdminControlPanel; }
		}

		protected override void OnPreInit(EventArgs e)
		{
			base.OnPreInit(e);
			Globals.LoginLevelData["WorkingSiteInfo"] = ProvEngine.GetSiteInfo(null);
		}

		/// <summary>The site the login works on.</summary>
		protected SiteInfo SiteInfo
		{
			get { return Globals.WorkingSiteInfo(); }
		}

		protected string SiteName
		{
			get { return SiteInfo.Site.Name; }
		}

		/// <summary>The site's settings (its "Settings" configuration).</summary>
		public EDictionary Settings
		{
			get
			{
				if (m_Settings == null)
					m_Settings = ProvEngine.GetOUConfig("Settings", "None");
				return m_Settings;
			}
		}
	}
}
