namespace Minonex.CP.useradmin.summary
{
	using System;
	using Minonex.WVH;
	using LanmeFen.UI.FormTable;
	using LanmeFen.WVH;
	using Minonex.CP;
	using System.Web.UI;
	using System.Web.UI.WebControls;

	public class edit : UserAdminPage
	{

		// The userid of the user we are getting.
		// We do so because this page may be called
		// from a reseller editing a user or a user 
		// editing his own page.
		private string userName;
			
		private UsersForm m_user_form;
		private UserInfo _userinfo;
			
		/// <summary>
		/// Only the first request fills the form from stored data, so values posted back on save
		/// are not overwritten before they are read.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			userName = Minonex.CP.Lib.Globals.WorkingUsername;
			if (!Page.IsPostBack)
			{
				EnsureChildControls();
				UserInfo user = GetUser();
				if (user != null)
					m_user_form.LoadForm(user);
			}
		}

		public override void Action_Handler(object sender, CommandEventArgs e)
		{
			switch( e.CommandName )
			{
				case "cancel":
					// Redirect does not end the response here, so return stops any further
					// handling of this command.
					Response.Redirect("overview.aspx", false);
					return;
				case "save":
					if (Page.IsValid) 
					{
						try 
						{
							EditUser();
							// Reached only when EditUser did not throw; on failure the page stays
							// open and shows the error.
							Context.Response.Redirect("overview.aspx", false);
						}
						catch (Exception ex) 
						{
							SetErrorMessage( _("Unable to update Information."), ex );
						}
					}
					break;
			}
		}


		private Minonex.WVH.UserInfo GetUser()
		{
			try
			{
				// Caches the lookup, so RenderForm, Page_Load and EditUser share one fetch per
				// request.
				if ( _userinfo == null )
					_userinfo = ConnectionManager.CurrentProvEngine().GetUserInfo(new UserKey(userName));
				return _userinfo;
			}
			catch (Exception ex)
			{
				// On failure the error is kept in the session so the redirected page can show it,
				// and null is returned.
				SetSessionErrorMessage( _("Unable to retrieve user details."), ex );
				Response.Redirect("../default.aspx", false);
				return null;
			}
		}

		private void EditUser()
		{
			UserInfo info = m_user_form.mapToUserInfo(GetUser());

			// Set information
			ConnectionManager.CurrentProvEngine().SetUserData(info.User, null);
		}

		public override void RenderForm()
		{
			LanmeFen.UI.Html html = new LanmeFen.UI.Html();

			base.SetDiveInToolbar(new UserSingularToolbar());
			userName = Minonex.CP.Lib.Globals.WorkingUsername;

			m_user_form = new UsersForm();
			m_user_form.Command += new CommandEventHandler(Action_Handler);
			HelpId = "edit_settings";
			UserInfo user = GetUser();
			if (user != null)
				m_user_form.services = user.ServiceOptions;
			m_user_form.Title = _("MSGID_31");
			m_user_form.Mode = FormTableMode.Edit;
			html += m_user_form;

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
