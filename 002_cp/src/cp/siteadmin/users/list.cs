using System;

using LanmeFen.UI;
using LanmeFen.UI.Fliplist;
using LanmeFen.WVH;
using Minonex.WVH;
using Minonex.CP.Lib;
using Minonex.CP.services;

namespace Minonex.CP.siteadmin.users
{
	public class users_list : SiteAdminPage
	{
		public override void RenderForm()
		{
			HelpId = "list_users";
			UserFlipList ul = new UserFlipList();
			ul.DataSource = new UsersListData();
			ul.GlobalActions.Add(new ToolbarLink(_("MSGID_93"), "add_user.aspx"));

			if (Globals._HasServices())
			{
				ul.GlobalActions.Add(new ToolbarLink(_("MSGID_94"), "import_users.aspx"));
			}
			// add an event handler for the diveIn command
			ul.Command +=
				new System.Web.UI.WebControls.CommandEventHandler(AutoLoginHandler);

			Html html = new Html();
			html += ul;
			SetHtml(html);
		}

		public void AutoLoginHandler(object sender,
			System.Web.UI.WebControls.CommandEventArgs e)
		{
			try
			{
				// get the userid
				int userid=((int)(e.CommandArgument));

				// get the username
				UserInfo ui =
					ProvEngine.GetUserInfo(new UserKey(userid));

				// call Auto Login
				ConnectionManager.AutoLogin(ui.User.UserName);

				// redirect to User Admin Page
				Response.Redirect(Globals.UserAdminPath, false);
			}
			catch (Exception ex3)
			{
				SetErrorMessage(_("MSGID_325"), ex3);
			}		
		}
	}

	internal class UserFlipList : Fliplist
	{
		////////////////////////////////////////////////////////////////
		// OnInit
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			ID = "users";
			Title = _("MSGID_92");
			Filters.Values = Filter.BooleanFilter("Enabled", _("MSGID_992"), _("MSGID_283"));

			// Columns
			// Status
			StatusColumn statusCol = new StatusColumn("status", _("MSGID_261"));
			statusCol.StatusOnToolTip = _("MSGID_992");
			statusCol.StatusOffToolTip = _("MSGID_283");
			AddColumn(statusCol);

			StatusColumn userType = new StatusColumn("orgadmin", _("MSGID_1025"));
			userType.ImageStatusOn = Globals.AddImagePath("admin_user.gif");
			userType.ImageStatusOff = Globals.AddImagePath("blank.gif");
			userType.StatusOnToolTip = _("MSGID_590");
			userType.StatusOffToolTip = "";
			AddColumn(userType);
			
			HLinkColumn fullNameCol =
				new HLinkColumn("FullName", _("MSGID_1035"));
			fullNameCol.DataNavigateUrlField = "userid";
			fullNameCol.DataNavigateUrlFormatString = "overview.aspx?userid={0}";
			AddColumn(fullNameCol, true, true, false);

			// User name
			HLinkColumn username =
				new HLinkColumn("username", _("MSGID_179"));
			username.DataNavigateUrlField = "userid";
			username.DataNavigateUrlFormatString = "overview.aspx?userid={0}";
				
			AddColumn(username, true, true, false);

			if (Globals.HasServices)
			{
				IconsColumn serviceIcons =
					new IconsColumn("servicesicons", _("MSGID_23"));
				AddColumn(serviceIcons, false, false, false);
			}

			// Actions column: users and groups have a description (displayed in 
			// the actions column)
			ActionsColumn ac = new ActionsColumn("userid");
			ac.Actions += new ActionLink(ActionType.VIEW, "overview.aspx?userid={0}");
			ac.Actions += new ActionLink(ActionType.REMOVE, "removemsg.aspx?userid={0}");
			ac.Actions += new ActionLink(ActionType.EDIT, "edit_user.aspx?userid={0}");

			if (!Globals.HasServices)
			{
				ActionLink linkToEditSvc =
					new LanmeFen.UI.Fliplist.ActionLink("editsvc", _("MSGID_36"), "service_edit.aspx?userid={0}");
				linkToEditSvc.EnableDisplayField = "hasservice";
				ac.Actions += linkToEditSvc;
			}

			// Add user action link
			ActionLink userActionLink = new ActionLink(ActionType.OTHER, "user_actions.aspx?userid={0}");
			userActionLink.EnableDisplayField = "user_actions";
			userActionLink.Init("user_actions", _("MSGID_98"));
			ac.Actions += userActionLink;

			ac.Actions += new LanmeFen.UI.Fliplist.Action(ActionType.DIVE_IN);
			ac.diveInMessage = _("MSGID_288");
			ac.Command += new System.Web.UI.WebControls.CommandEventHandler(ParentCommandHandler);		

			AddColumn(ac);
		}
	} // end of UserFlipList

	internal class UsersListData : DBDataSource
	{
		private bool hasUserActions(UserInfo userInfo)
		{
			Boolean retVal = false;
			foreach (VirtualServiceComponentUserData vsdata in userInfo.ServiceOptions)
			{
				ServiceFrontendPlugin.IVirtualServiceComponentUser vsc = ServiceManager.GetVirtualServiceComponentUser(vsdata);
				if (vsc != null)
				{
					vsc.VirtualServiceComponentData = Globals.GetSiteVSCData(vsdata.VirtualServiceComponentID.ID);
					ServiceFrontendPlugin.ShortcutLink[] actionLinks = vsc.ParentActionURLs;
					if (actionLinks != null)
					{
						retVal = true;
						break;
					}
				}
			}
			return retVal;
		}
	} // end of UsersListData
}
