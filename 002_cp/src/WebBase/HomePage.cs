/*
 * Home page of the user admin area. It renders the shortcut menu built from the current user's
 * info and, when branding supplies custom HTML for "useradmin", appends it after a line break.
 */
namespace Minonex.CP.useradmin {
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	using LanmeFen;
	using LanmeFen.UI;
	using LanmeFen.UI.FormTable;
	using LanmeFen.UI.ShortCut;
	using Minonex.WVH;

	
	public class HomePage : UserAdminPage
	{
		// METHODS

		public override void RenderForm()
		{
			LanmeFen.UI.Html html = new LanmeFen.UI.Html();
			
			UserAdminShortcuts us = new UserAdminShortcuts(base.UserInfo);
			html += us;

			// Show any custom html for ISP admin panel
			string ispContent = Minonex.CP.Lib.BrandingHelper.GetISPCustomizedHtml("useradmin");
			// Null means there is no customized content. Otherwise the HTML is inserted as a
			// literal, without encoding.
			if (ispContent != null)
				html += new LiteralControl("<br>" + ispContent);
			
			SetHtml(html);
		}

	}    


}    
