/*
 * Edits a user's virtual service settings. Rendering shows a notice when the user is the working
 * site's main administrator; otherwise it builds an options control whose commands come back to
 * Form_Action. Saving calls UpdateUser only after page validation passes. InitializePageData
 * passes the user's service configuration to the options control only once rendering has created
 * it.
 */
using LanmeFen.UI;
using LanmeFen.WVH;
using Minonex.WVH;
using Minonex.CP.Lib;
using System.Web.UI.WebControls;

namespace Minonex.CP.siteadmin.users
{
	/// <summary>
	/// Summary description for Service Edit page for users.
	/// </summary>
	public partial class service_edit : UserServiceBasePage
	{
		/// <summary>
		/// Virtual Service User Options.
		/// </summary>
		private VirtualServiceUserOptions _options;

		////////////////////////////////////////////////////////////////
		/* Initialize Data. */
		////////////////////////////////////////////////////////////////
		protected override void InitializePageData()
		{
			// _options stays null for the main administrator and until RenderCanvas has run, so
			// this check skips configuration in those cases.
			if (_options != null)
				_options.SetConfig(VirtualServiceUserInfo);
		}

		////////////////////////////////////////////////////////////////
		/* Render Canvas function. */
		////////////////////////////////////////////////////////////////
		protected override void RenderCanvas()
		{
			Html html = new Html();

			SiteInfo site = (SiteInfo)Globals.LoginLevelData["WorkingSiteInfo"];

			if (UserInfo.User.UserName == site.Site.AdminUserName)
			{
				Label lbl = new Label();
				lbl.Text = "Services cannot be added\\removed to the main administrator of the site. You can only add them to other administrators or other users.";
				lbl.CssClass = "text-normal";

				html += lbl;
				html += HtmlUtil.nbsp();
			}
			else
			{
				_options = new VirtualServiceUserOptions(VirtualServiceInfo, VirtualServiceUserInfo);
				_options.HasButtons = true;
				HelpId = "user_service_edit";
				// Without this subscription, the control's cancel and save button commands would
				// reach no handler on this page.
				_options.Command += new CommandEventHandler(Form_Action);

				html +=_options;
			}

			SetHtml(html);
		}

		////////////////////////////////////////////////////////////////
		/* Command even Handler. */
		////////////////////////////////////////////////////////////////
		private void Form_Action(object sender, CommandEventArgs e)
		{
			switch (e.CommandName)
			{
				case "cancel":
					Response.Redirect("overview.aspx");
					break;
				case "save":
					if (Page.IsValid)
					{
						UpdateUser();
					}
					break;
			}
		}
	}
}
