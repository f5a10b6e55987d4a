/*
 * Sets a new password for the administrator named by AdminName without asking for the old one.
 * Save re-reads the admin from the provisioning engine, puts the form's password into it and
 * stores it with a null old password, then returns to ReturnUrl.
 */
using System;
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
	public class change_password : AdminBasePage
	{
		#region Instance data
		private PasswordForm m_password_form = null;
		#endregion

		#region Overrides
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
							SetErrorMessage(_("MSGID_1183"), ex);
						}
					 }
					break;
			}
						
		}
		#endregion

		#region Private Methods
		private void Change_Password()
		{
			IProvEngineConn provcon = ConnectionManager.CurrentProvEngine();
			// A fresh copy is read here rather than the cached AdminInfo.
			UserInfo info = provcon.GetAdminUserInfo(new UserKey(AdminName));
			info.User.Password = m_password_form.GetData();
			provcon.SetAdminUserData(info.User, null);

			// The login password is updated only when the changed account is the one this
			// connection is logged in as, and never for auto-logged-in sessions.
			if (!ConnectionManager.IsAutoLoggedIn && 
				info.User.UserName == provcon.Login.user)
			{
				provcon.SetLoginPass(info.User.Password);
			}
		}
		#endregion
	}
}
