namespace Minonex.CP.siteadmin.admins
{
	using System;
	using System.Collections;
	using LanmeFen.UI;
	using Minonex.WVH;
    using Minonex.CP.Lib;

	/// <summary>
	/// Summary description for change_own_password.
	/// </summary>
	public class change_own_password : SiteAdminPage
	{
		private PasswordForm m_password_form;

		private void Page_Load(object sender, System.EventArgs e)
		{
			if (!Page.IsPostBack)
			{
				EnsureChildControls();
				
				m_password_form.LoadForm( Globals.WorkingUserInfo.User.FullName, Globals.WorkingUsername);
			}
		}

		/// <inheritdoc/>
		public override void Action_Handler(object sender, System.Web.UI.WebControls.CommandEventArgs e) 
		{
			switch (e.CommandName)
			{
				case "save":
					break;
				case "cancel":
					Response.Redirect("list.aspx");
					return;
				default:
					return;
			}

			if (Page.IsValid)
			{
				try
				{
					Change_Password();
					Response.Redirect("overview.aspx");
				}
				catch (Exception ex)
				{
					string errMsg = _("MSGID_1059");
					SetErrorMessage(errMsg, ex);
				}

			}
	}

	void Change_Password()
	{
		string username = Globals.WorkingUsername;
		IProvEngineConn provEngineCon = ConnectionManager.CurrentProvEngine();

		UserInfo adminInfo = provEngineCon.GetAdminUserInfo(new UserKey(username));
		IDictionary formData = m_password_form.GetFormData() as IDictionary;
		//If the entered old password is not the same as the password we get from the system then throw
		//Exception
		string oldpassword = ((string)formData["oldpassword"]);
		string oldpasswordEnc = LanmeFen.Backend.Util.SimpleEncrypt(oldpassword,LanmeFen.Backend.Util.USERPWD_KEY);
		if ( oldpasswordEnc != adminInfo.User.EPassword)
		{
			throw new InvalidOldPasswordException ();
		}
		// set new admin info.
		adminInfo.User.Password = (string)formData["password"];

		provEngineCon.SetAdminUserData(adminInfo.User, oldpassword);

        // Change the login password so the user can still browse this site.
        if (!ConnectionManager.IsAutoLoggedIn)
        {
            provEngineCon.SetLoginPass(adminInfo.User.Password);
        }
    }

	public override void RenderForm()
	{
		Html html = new Html();
		m_password_form = new PasswordForm();
		m_password_form.Command += new System.Web.UI.WebControls.CommandEventHandler(Action_Handler);
		HelpId = "change_password";
		html += m_password_form;
		SetHtml(html);
	}

	#region Web Form Designer generated code
	override protected void OnInit(EventArgs e)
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
	#endregion
    
	}
}
