/*
 * Shows the site's users in a paged, filterable list with per-user actions, and lets an admin log
 * in as a listed user. users_list puts a UserFlipList on the page, backs it with UsersListData,
 * adds the add link and an optional import link, and handles the list's commands in
 * AutoLoginHandler. UsersListData fetches users from the provisioning engine for the list's
 * search. It turns them into a DataTable whose column names match the fields the list's columns
 * bind to, including the flags that show or hide actions on each row.
 */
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

			// The import link is offered only when this check passes.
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

		/// <summary>
		/// Subscribed to the list's Command event. The argument must be the boxed integer user ID,
		/// and any failure, including a bad argument, ends in an error message.
		/// </summary>
		public void AutoLoginHandler(object sender,
			System.Web.UI.WebControls.CommandEventArgs e)
		{
			// Looks up the user by ID, starts an auto-login under that username, then redirects
			// without ending the response.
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
			// The filter works on the "Enabled" field, with one label for its true state and one
			// for its false state.
			Filters.Values = Filter.BooleanFilter("Enabled", _("MSGID_992"), _("MSGID_283"));

			// Columns
			// Status
			StatusColumn statusCol = new StatusColumn("status", _("MSGID_261"));
			statusCol.StatusOnToolTip = _("MSGID_992");
			statusCol.StatusOffToolTip = _("MSGID_283");
			AddColumn(statusCol);

			// Driven by the "orgadmin" flag: admins get the admin icon, and other users get a
			// blank image with no tooltip.
			StatusColumn userType = new StatusColumn("orgadmin", _("MSGID_1025"));
			userType.ImageStatusOn = Globals.AddImagePath("admin_user.gif");
			userType.ImageStatusOff = Globals.AddImagePath("blank.gif");
			userType.StatusOnToolTip = _("MSGID_590");
			userType.StatusOffToolTip = "";
			AddColumn(userType);
			
			HLinkColumn fullNameCol =
				new HLinkColumn("FullName", _("MSGID_1035"));
			// Both name columns link to the overview page, with the row's userid substituted for
			// {0}.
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

			// The service-edit link is added only when Globals.HasServices is false, and it
			// appears only on rows whose "hasservice" is true.
			if (!Globals.HasServices)
			{
				ActionLink linkToEditSvc =
					new LanmeFen.UI.Fliplist.ActionLink("editsvc", _("MSGID_36"), "service_edit.aspx?userid={0}");
				linkToEditSvc.EnableDisplayField = "hasservice";
				ac.Actions += linkToEditSvc;
			}

			// Add user action link
			ActionLink userActionLink = new ActionLink(ActionType.OTHER, "user_actions.aspx?userid={0}");
			// Shown only on rows whose "user_actions" flag, computed by hasUserActions, is true.
			userActionLink.EnableDisplayField = "user_actions";
			userActionLink.Init("user_actions", _("MSGID_98"));
			ac.Actions += userActionLink;

			ac.Actions += new LanmeFen.UI.Fliplist.Action(ActionType.DIVE_IN);
			ac.diveInMessage = _("MSGID_288");
			// Dive-in clicks are routed to ParentCommandHandler rather than handled in this
			// column.
			ac.Command += new System.Web.UI.WebControls.CommandEventHandler(ParentCommandHandler);		

			AddColumn(ac);
		}
	} // end of UserFlipList

	internal class UsersListData : LanmeFen.DBDataSource
	{
		/// <summary>
		/// Returns one row per user in the current search; these column names must stay in step
		/// with the fields UserFlipList binds.
		/// </summary>
		protected override System.Data.DataView GetData(LanmeFen.DataBase.SearchObject search)
		{
			UserInfoList users = null;
			try
			{
				// itemCount records totalcount from the engine, not the length of the returned
				// array.
				users = ConnectionManager.CurrentProvEngine().GetUserInfoList(search, true);
				itemCount = users.totalcount;
			}
			catch (Exception exc)
			{
				SetErrorMessage(_("MSGID_1097"), exc);
				// On failure the list still renders, empty, with the error shown.
				users = new UserInfoList();
				users.users = new UserInfo[0];
				users.totalcount = 0;
			}
			System.Data.DataTable dt = new System.Data.DataTable("Fliplist Data Table");
			dt.Columns.Add(new System.Data.DataColumn("status", typeof(bool)));
			dt.Columns.Add(new System.Data.DataColumn("userid", typeof(int)));
			dt.Columns.Add(new System.Data.DataColumn("username", typeof(string)));
			dt.Columns.Add(new System.Data.DataColumn("FullName", typeof(string)));
			dt.Columns.Add(new System.Data.DataColumn("orgadmin", typeof(bool)));
			dt.Columns.Add(new System.Data.DataColumn("servicesicons", typeof(string)));
			dt.Columns.Add(new System.Data.DataColumn("hasservice", typeof(bool)));
			dt.Columns.Add(new System.Data.DataColumn("user_actions", typeof(bool)));
			foreach (UserInfo u in users.users)
			{
				UserData v = u.User;
				System.Data.DataRow row = dt.NewRow();
				row["status"] = v.Enabled;
				row["userid"] = v.UserID.ID;
				row["username"] = v.UserName;
				row["FullName"] = v.FullName == null ? "" : v.FullName;
				row["orgadmin"] = v.IsAdmin;
				MinonexIconsList iconList = new MinonexIconsList();
				// Only services that ServiceManager resolves to a virtual service with an icon URL
				// get an icon; the tooltip is the HTML-encoded "display name version", such as
				// "Name 1.0".
				foreach (VirtualServiceUserInfo serInfo in u.Services)
				{
					VirtualServiceUserData data = serInfo.User;
					Minonex.WVH.ServiceFrontendPlugin.IVirtualService vsvc =
						ServiceManager.GetVirtualService(new ServiceComponentID(data.ServiceName, data.ServiceVersion));
					if (vsvc != null && vsvc.IconURL != null)
					{
						iconList += new MinonexIcon(vsvc.IconURL,
							HtmlUtil.Encode(string.Format("{0} {1}", _(data.ServiceDisplayName), data.ServiceVersion)));
					}
				}
				row["servicesicons"] = iconList;
				row["hasservice"] = u.Services != null && u.Services.Length > 0;
				row["user_actions"] = hasUserActions(u);
				dt.Rows.Add(row);
			}
			return dt.DefaultView;
		}

		/// <summary>
		/// Returns true at the first service option whose component user reports non-null
		/// ParentActionURLs; an empty array still counts, and a user with no options gets false.
		/// </summary>
		private bool hasUserActions(UserInfo userInfo)
		{
			Boolean retVal = false;
			foreach (VirtualServiceComponentUserData vsdata in userInfo.ServiceOptions)
			{
				Minonex.WVH.ServiceFrontendPlugin.IVirtualServiceComponentUser vsc = ServiceManager.GetVirtualServiceComponentUser(vsdata);
				if (vsc != null)
				{
					// The site's component data is assigned before ParentActionURLs, the property
					// the check depends on, is read.
					vsc.VirtualServiceComponentData = Globals.GetSiteVSCData(vsdata.VirtualServiceComponentID.ID);
					Minonex.WVH.ServiceFrontendPlugin.ShortcutLink[] actionLinks = vsc.ParentActionURLs;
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
