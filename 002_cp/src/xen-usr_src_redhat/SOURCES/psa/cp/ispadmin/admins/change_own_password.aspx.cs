/*
 * Lets the master administrator change their own password. ReadQueryString pins the page to the
 * master username, and the password form is built and filled as on the other admin pages. Save
 * passes the new and old passwords to SetAdminUserData, then updates the login password unless the
 * session was auto-logged-in.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.SessionState;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using LanmeFen;
using LanmeFen.UI;
using Minonex.WVH;
using Minonex.CP.Lib;

namespace Minonex.CP.ispadmin.admins
{
	public class change_own_password : AdminBasePage
	{
		#region Instance data
		private PasswordForm m_password_form = null;
		#endregion

		#region Overrides

		protected override void ReadQueryString()
		{
			Globals.LoginLevelData["AdminName"] = Globals.MasterUsername;
			this.AdminName = Globals.MasterUsername;
			// AdminName must be set first, because AdminInfo looks the admin up by it.
			// base.ReadQueryString then reloads both names from LoginLevelData unless the query
			// string supplies others.
			Globals.LoginLevelData["AdminFullName"] = AdminInfo.User.FullName;

			base.ReadQueryString ();
		}

		protected override void RenderCanvas()
		{
			LanmeFen.UI.Html canvas = new LanmeFen.UI.Html();
			m_password_form = new PasswordForm();
			m_password_form.Command += new CommandEventHandler(Action_Handler);
			HelpId = "change_password";
			canvas += m_password_form;
			SetHtml(canvas);
		}

		protected override void InitializePageData()
		{
			this.EnsureChildControls();
			if ( m_password_form != null ) 
			{
				m_password_form.LoadForm(AdminFullName, AdminName);
			}
		}
		#endregion
		#region Event Handlers
		public override void Action_Handler(object sender, CommandEventArgs e)
		{
			switch(e.CommandName)
			{
				case "cancel":
					Response.Redirect(ReturnUrl.ToString());
					break;
				case "save":
					if ( Page.IsValid )
					{
						try
						{
							Change_Password();
							Response.Redirect(ReturnUrl.ToString());
						}
						catch ( Exception ex ) 
						{ 
							// One failure is recognised by its exact message text and gets an
							// extra message appended.
							if(ex.Message == "Could not set Administrator password.")
							{
								SetErrorMessage(_("MSGID_182")+_("MSGID_596"), ex);
							}
							else
							{
								SetErrorMessage(_("MSGID_182"), ex);
							}
						}
					 }
					break;
			}
						
		}
		#endregion

		#region Private Methods
		private void Change_Password()
		{
			UserInfo info = AdminInfo;
			IDictionary props = m_password_form.GetFormData();
			// GetFormData gives the new password under "password" and the current one under
			// "oldpassword", and the old one is sent along with the changed user data.
			string new_pass = (string) props["password"];
			string old_pass = (string) props["oldpassword"];
			info.User.Password = new_pass;
			ProvEngine.SetAdminUserData(info.User, old_pass);

			if (!ConnectionManager.IsAutoLoggedIn)
			{
				ProvEngine.SetLoginPass(info.User.Password);
			}
		}
		#endregion
	}
}
