/*
 * Lets the working user change their password. RenderForm creates the PasswordForm and routes its
 * commands to Action_Handler, and Page_Load prefills the full name and username on the first
 * request. On save, Change_Password encrypts the entered old password with the user password key
 * and compares it with the stored encrypted password. It then asks the provisioning engine to
 * change the password and, unless auto logged in, updates the login password. Success redirects to
 * the default page, and any exception shows an error message on this page.
 */
namespace Minonex.CP.useradmin.summary
{
	using System;
	using System.Web.SessionState;
	using Minonex.WVH;
	using LanmeFen.UI.FormTable;
	using Minonex.CP;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using Minonex.CP.Lib;
	using LanmeFen;



	public class change_password : UserAdminPage
	{
		private PasswordForm m_password_form;
			
		private void Page_Load(object sender, System.EventArgs e)
		{
			if(!Page.IsPostBack)
			{
				// Runs RenderForm first, so m_password_form exists before LoadForm.
				EnsureChildControls();
				//pre-populate the username
				m_password_form.LoadForm(Globals.WorkingUserInfo.User.FullName, Globals.WorkingUsername);
			}
		}

		public override void Action_Handler(object sender, CommandEventArgs e)
		{
			switch( e.CommandName )
			{
				// Cancel leaves without saving anything.
				case "cancel":
					Response.Redirect("../default.aspx");
					return;
				case "save":
					// Nothing is changed unless the page validators pass.
					if (Page.IsValid) 
					{
						try 
						{
							Change_Password();
							Response.Redirect("../default.aspx");
						}
						catch (Exception ex) 
						{
							// Every exception from Change_Password, including a wrong old
							// password, shows this same message with the exception attached.
							SetErrorMessage(_("You are not currently logged in as a domain administrator."), ex );
						}
					}
					break;
			}
		}

		private void Change_Password()
		{
			//Get the engine connection
			IProvEngineConn engine = ConnectionManager.CurrentProvEngine();
			System.Collections.IDictionary htmlProps = m_password_form.GetFormData();
			string newpassword = (string)htmlProps["password"];
			string oldpassword = (string)htmlProps["oldpassword"];
			// The stored password is only available encrypted, so the entered old password is
			// encrypted with the same key and compared.
			string oldPwd = LanmeFen.Backend.Util.SimpleEncrypt( oldpassword, LanmeFen.Backend.Util.USERPWD_KEY );

			if ( oldPwd != UserInfo.User.EPassword) {
				throw new InvalidOldPasswordException();
			}

			// Lets change the Password
			string userName = Globals.WorkingUsername;

			// Change the Password
			engine.ChangeUserPassword( new UserKey( userName ), oldpassword, newpassword);

			// set the login password
			if ( ! ConnectionManager.IsAutoLoggedIn )
				engine.SetLoginPass( newpassword );
		}

		public override void RenderForm()
		{
			LanmeFen.UI.Html html = new LanmeFen.UI.Html();

			base.SetDiveInToolbar(new UserSingularToolbar());
			m_password_form = new PasswordForm();
			// Save and cancel commands from the form reach Action_Handler only through this
			// handler.
			m_password_form.Command += new CommandEventHandler(Action_Handler);
			HelpId = "change_password";
			html += m_password_form;

			SetHtml(html);
		}

		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}

	}

}
