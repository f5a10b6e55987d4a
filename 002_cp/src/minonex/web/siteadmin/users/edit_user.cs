/*
 * Edits a user's details through a UsersForm. RenderCanvas builds the form in edit mode with
 * buttons and binds it to the user, InitializePageData fills it, and a valid save writes the
 * mapped data to the provisioning engine and goes to the overview.
 */
namespace Minonex.CP.siteadmin.users
{
    using System;
    using LanmeFen.UI;
    using Minonex.WVH;
    using Minonex.CP.Lib;
	using Minonex.CP.common;

	public class edit_user : UserPage
	{
        UsersForm _form;

		protected override void InitializePageData()
		{
			_form.LoadForm(UserInfo);
		}

		protected override void RenderCanvas()
		{
			Html canvas = new Html();
			_form = new UsersForm();
			HelpId = "edit_user";
			_form.Title = _("MSGID_661");
			_form.Mode = LanmeFen.UI.FormTable.FormTableMode.Edit;
			_form.HasButtons = true;
			_form.Command += new System.Web.UI.WebControls.CommandEventHandler(FormTable_Command);

			_form.UserData = UserInfo.User;

			canvas += _form;
			canvas += HtmlUtil.Br();

			SetHtml(canvas); 
		}
		
		void FormTable_Command(object sender, System.Web.UI.WebControls.CommandEventArgs e)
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
				UpdateUser();
			}
		}
	
		void UpdateUser() 
		{
			UserInfo info = _form.mapToUserInfo();
			// When the edited user is the one working in the panel, admin status and the enabled
			// flag are taken from the working user, so the form cannot change them for their own
			// account.
			if (info.User.UserName == Globals.WorkingUsername)
			{
				info.User.IsAdmin = Globals.WorkingUserInfo.User.IsAdmin;
				info.User.Enabled = Globals.WorkingUserInfo.User.Enabled;
			}
			try
			{
				ProvEngine.SetUserData(info.User, null);
				Globals.LoginLevelData["SelectedUserName"] = null;
				// The selection is cleared first; passing false lets the request finish instead of
				// ending it at once.
				Response.Redirect("overview.aspx", false);
			}
			catch (Exception ex)
			{
				SetErrorMessage(_("MSGID_210"), ex);
			}
		}
	}
}
