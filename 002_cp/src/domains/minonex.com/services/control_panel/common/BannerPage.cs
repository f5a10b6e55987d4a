/*
 * Renders the page header as two absolutely positioned images, a logo and a banner, both picked by
 * the role of the current login. The Login property reads the login from the current connection
 * and caches it; with no connection the page adds no controls. _getLogo also returns a position
 * string, and "right" swaps the layout: banner at left 0 and logo at 775px, otherwise logo at 0
 * and banner at 157px. Any exception while building the images is shown as an encoded error
 * message instead.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Microsoft.Web.UI.WebControls;

using Minonex.WVH;
using LanmeFen.UI;
using Minonex.CP.Lib;



namespace Minonex.CP.common
{
	/// <summary>
	/// BannerPage
	/// </summary>
	public class BannerPage : System.Web.UI.Page
	{
		/// <summary>
		/// Filled on the first successful read of Login and reused for the life of this page
		/// object.
		/// </summary>
		private LoginInfo _login;

		/// <summary>
		/// Create our server side controls for this page.
		/// </summary>
		protected override void CreateChildControls()
		{
			try
			{
				if (this.Login==null)
					return;

				Image sparkles= new Image();
				// items[0] is the logo URL and items[1] its placement. A role not handled in
				// _getLogo leaves items[1] null, so the Equals call throws and the catch block
				// renders the message.
				string[] items = _getLogo();
				sparkles.ImageUrl= items[0];
				sparkles.Style.Add("POSITION", "absolute");
                if(items[1].Equals("right"))
                    sparkles.Style.Add("LEFT", "775px");
                else
				    sparkles.Style.Add("LEFT", "0px");
                
                sparkles.Style.Add("TOP", "0px");
				this.Controls.Add(sparkles);

				//add banner
				Image banner= new Image();
				banner.ImageUrl= this._getBannerFile();
				banner.Style.Add("POSITION", "absolute");
                if(items[1].Equals("right"))
                    banner.Style.Add("LEFT", "0px");
                else
				    banner.Style.Add("LEFT", "157px");
				banner.Style.Add("TOP", "0px");
				this.Controls.Add(banner);
			}
			catch (Exception ex)
			{
				// The message is encoded because LiteralControl writes its text into the page as
				// markup.
				string outHtml = string.Format("Error: {0}",
					HtmlUtil.Encode(ex.Message));
				this.Controls.Add(new LiteralControl(outHtml));
			}
		}

		// Return the path of banner gif file.
		private string _getBannerFile()
		{
			string retVal= null;
			string[] items = new string[1];
			//Get the proper banner gif file path by login role.
			switch(Login.role)
			{
				// ISPAdmin and ProvAdmin use a fixed path under the application root, while the
				// other listed roles look up a role-specific key in BrandingHelper. Roles outside
				// the switch leave retVal null.
				case LoginRole.ISPAdmin:
				case LoginRole.ProvAdmin:
					retVal= Globals.ApplicationPath + "/brandingfiles/isp/wwp_ispadmin.gif";
					break;
				case LoginRole.ResellerAdmin:
				case LoginRole.Reseller:
					retVal = BrandingHelper.getInstance().GetBrandingFile(items, "ResellerBanner");
					break;
				case LoginRole.SiteAdmin:
				case LoginRole.Domain:
					retVal = BrandingHelper.getInstance().GetBrandingFile(items, "OrganizationBanner");
					break;
				case LoginRole.UserAdmin:
				case LoginRole.User:
					retVal = BrandingHelper.getInstance().GetBrandingFile(items, "UserBanner");
					break;
			}
            return retVal;
		}

		// Return the path of logo gif file.
		private string[] _getLogo()
		{
            // At each GetBrandingFile call both slots are still null, because [0] is assigned only
            // from that call's result.
            string[] items = new string[2];
			//Get the proper logo gif file path by login role.
			switch(Login.role)
			{
				case LoginRole.ISPAdmin:
				case LoginRole.ProvAdmin:
					items[0] = Globals.ApplicationPath + "/brandingfiles/isp/wwp_logo.gif";
                    items[1] = "left";
					break;
				case LoginRole.ResellerAdmin:
				case LoginRole.Reseller:
					items[0] = BrandingHelper.getInstance().GetBrandingFile(items, "ResellerLogo");
                    items[1] = BrandingHelper.getInstance().getLogoPosition("ResellerLogo");
					break;
				case LoginRole.SiteAdmin:
				case LoginRole.Domain:
                    items[0] = BrandingHelper.getInstance().GetBrandingFile(items, "OrganizationLogo");
                    items[1] = BrandingHelper.getInstance().getLogoPosition("OrganizationLogo");
					break;
				case LoginRole.UserAdmin:
				case LoginRole.User:
                    items[0] = BrandingHelper.getInstance().GetBrandingFile(items, "UserLogo");
                    items[1] = BrandingHelper.getInstance().getLogoPosition("UserLogo");
					break;
			}
            return items;
		}

		/// <summary>
		/// Login object
		/// </summary>
		protected LoginInfo Login
		{
			get
			{
				// A null result is not cached, so after a missing connection the next access asks
				// ConnectionManager again.
				if (_login == null) 
				{
					IProvEngineConn pe_conn= ConnectionManager.CurrentProvEngine();
					if (pe_conn == null) 
					{
						return null;
					}
					//Get current user login
					_login= pe_conn.Login;
                }
				return _login;
			}
		}
	}
}
