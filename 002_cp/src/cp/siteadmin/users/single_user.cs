/*
 * Read-only overview of one user: the account form, one options panel per service the user has,
 * and a toolbar to suspend, resume or log in as the user. ViewUser builds its controls in
 * RenderCanvas and fills them in InitializePageData, and that order is required.
 * UserSingularToolbar carries the user's ID and turns its toolbar commands into provisioning calls
 * or an auto-login.
 */
using System;
using System.Collections;
using System.Web.UI;
using System.Web.UI.WebControls;

using LanmeFen;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using LanmeFen.WVH;
using Minonex.WVH;
using Minonex.CP.Lib;

namespace Minonex.CP.siteadmin.users
{
	public class ViewUser : UserPage
	{
		private UsersForm _form;
		/// <summary>
		/// Maps each service's ID to the options panel created for it, so InitializePageData can
		/// find the panel to configure.
		/// </summary>
		private IDictionary _options;

		////////////////////////////////////////////////////////////////
		///////* Initialize a users page. *//////////////////////////////
		////////////////////////////////////////////////////////////////
		protected override void InitializePageData()
		{	
			// Relies on RenderCanvas having already created _form and _options.
			_form.LoadForm(UserInfo);
				
			foreach (VirtualServiceUserInfo vsi in UserInfo.Services)
			{
				// Services with no panel in _options are skipped.
				VirtualServiceUserOptions options = _options[((ComponentBundle)vsi).ServiceID.ID] as VirtualServiceUserOptions;

				if (options != null)
				{
					options.SetConfig(vsi);
				}
			}
		}

		public override void RenderForm()
		{
			SetDiveInToolbar(new UserSingularToolbar(UserInfo));
			base.RenderForm();
		}

		protected override void RenderCanvas()
		{
			Html html = new Html();
			_form = new UsersForm();
			HelpId = "overview_user";
			_form.Title = _("MSGID_403");
			// NEW mode makes the form use the combined name and address fields.
			_form.Mode = FormTableMode.NEW;
			_form.HasButtons = false;
			html += _form;
			html += HtmlUtil.Br();

			_options = new Hashtable();

			// Beware: there are two steps
			foreach (VirtualServiceUserInfo vsi in UserInfo.Services)
			{
				// Step one creates and registers each panel here; step two, setting its
				// configuration, happens in InitializePageData.
				html += HtmlUtil.Br(1);
				VirtualServiceUserOptions options = new VirtualServiceUserOptions(vsi, SiteInfo);
				_options[((ComponentBundle)vsi).ServiceID.ID] = options;
				html +=  options;
			}
			SetHtml(html);
		}
	}

	internal class UserSingularToolbar : IEToolbar
	{
		private string _param;
		private UserInfo _userInfo;
		private UserKey _userID;

		////////////////////////////////////////////////////////////////
		/* Initialize the Singular user menu. */
		////////////////////////////////////////////////////////////////
		public UserSingularToolbar(UserInfo info)
		{
			MenuPosition = Position.RIGHT;
			NeedSeparator = true;
			ToolbarCommand += new CommandEventHandler(OnToolbarCommand);
			_userInfo = info;
			_userID = info.User.UserID;
			// Example: user ID 42 gives "?userid=42", which is appended to the overview URL after
			// a suspend or resume.
			_param = string.Format("?userid={0}", _userID.ID);
		}

		////////////////////////////////////////////////////////////////
		/* Toolbar Command . */
		////////////////////////////////////////////////////////////////
		private void OnToolbarCommand(object sender, CommandEventArgs e)
		{
			// Commands other than these three are ignored.
			switch (e.CommandName)
			{
				case "suspendresumeuser?resumeuser":
					SuspendResumeUser(true, _("MSGID_108"));
					break;
				case "suspendresumeuser?suspenduser":
					SuspendResumeUser(false, _("MSGID_827"));
					break;
				case "diveIn":
					AutoLogin();
					break;
			}
		}

		////////////////////////////////////////////////////////////////
		/* Suspend / Resume a user. */
		////////////////////////////////////////////////////////////////
		protected void SuspendResumeUser(bool enabled, string errorMsg)
		{
			try
			{
				IProvEngineConn pe = ConnectionManager.CurrentProvEngine();
				// True resumes and false suspends; either way the redirect returns to the overview
				// for the same user.
				if (enabled)
				{
					pe.ResumeUser(_userID);
				}
				else
				{
					pe.SuspendUser(_userID);
				}
				Context.Response.Redirect("overview.aspx" + _param);
			}
			catch(Exception e)
			{
				Page.SetErrorMessage(errorMsg, e);
			}
		}
		
		////////////////////////////////////////////////////////////////
		/* Log in as the user. */
		////////////////////////////////////////////////////////////////
		protected void AutoLogin()
		{
			try
			{
				ConnectionManager.AutoLogin(_userInfo.User.UserName);
			}
			catch (Exception ex3)
			{
				Page.SetErrorMessage(_("MSGID_325"), ex3);
			}
			// The redirect comes after the try/catch, so it runs whether or not the auto-login
			// succeeded.
			Page.Response.Redirect(Globals.UserAdminPath, false);
		}
	}
}
