/*
 * Lets an administrator set a new password for the selected user. RenderCanvas builds the password
 * form and InitializePageData fills it with the user's full name and user name, so the form must
 * exist before data is loaded. On save the new password goes to the provisioning engine and the
 * browser returns to the list.
 */
namespace Minonex.CP.siteadmin.users
{
	using System;
	using System.Collections;
	using Minonex.WVH;
	using LanmeFen.UI;
	using Minonex.CP.Lib;

	public class change_password : UserPage
	{
		#region Web form Components

		private PasswordForm _form;

		#endregion

		protected override void RenderCanvas()
		{
			Html canvas = new Html();
			_form = new PasswordForm();
			_form.Command += new System.Web.UI.WebControls.CommandEventHandler(Action_Handler);
			HelpId = "change_password";
			canvas += _form;
			SetHtml(canvas);
		}

		protected override void InitializePageData()
		{
			_form.LoadForm( UserInfo.User.FullName, UserInfo.User.UserName);
		}

		/// <inheritdoc/>
		public override void Action_Handler(object sender, System.Web.UI.WebControls.CommandEventArgs e) 
		{
			// Only "save" goes on to validation and the change; "cancel" returns to the list and
			// any other command is ignored.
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

			if (IsValid)
			{
				Change_Password();
			}
	}

	void Change_Password()
	{
		try
		{
			IDictionary formData = _form.GetFormData() as IDictionary;
			string password = (string)formData["password"];

			// The old password is passed as null, so no check of the current password is made
			// here.
			ProvEngine.ChangeUserPassword(
                UserKey, null, password);

            UserInfo userInfo = UserInfo;


            //If this is an autologin, do _not_ change
            //the login password
            if (!ConnectionManager.IsAutoLoggedIn &&
                (userInfo.User.UserName == ProvEngine.Login.user))
            {
			    ProvEngine.SetLoginPass (password);
            }
			Response.Redirect("list.aspx");
		}
		catch (Exception e)
		{
			SetErrorMessage(_("MSGID_182"), e);
		}
	}
	}
}
