using System;
using System.Collections;
using LanmeFen.UI.FormTable;

namespace Minonex.CP.Lib
{
	/// <summary>
	/// The form that changes a login's password: the login's full name and user
	/// name, the old password (checked by the pages that change the login's own
	/// password), and the new one typed twice. Its buttons raise "save" and "cancel".
	/// </summary>
	public class PasswordForm : FormTable
	{
		public PasswordForm()
		{
			Mode = FormTableMode.Edit;
			Title = _("MSGID_53"); // Change Password
		}

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			TextBoxRow fullName = new TextBoxRow("fullname", _("MSGID_166"));
			fullName.EditStyle = FormTableRowStyle.NonEditable;
			Rows.Add(fullName);

			TextBoxRow userName = new TextBoxRow("username", _("MSGID_179"));
			userName.EditStyle = FormTableRowStyle.NonEditable;
			Rows.Add(userName);

			OldPasswordRow oldPassword = new OldPasswordRow("oldpassword", _("MSGID_PW_OLD"));
			oldPassword.EditStyle = FormTableRowStyle.Editable;
			oldPassword.Validate = false;
			Rows.Add(oldPassword);

			PasswordRow password = new PasswordRow("password", _("MSGID_359"), FormTableFlags.Required);
			password.EditStyle = FormTableRowStyle.Editable;
			password.PreservePassword = false;
			Rows.Add(password);

			ConfirmPWRow confirm = new ConfirmPWRow("confirm", _("MSGID_844"), "password", FormTableFlags.Required);
			confirm.EditStyle = FormTableRowStyle.Editable;
			confirm.PreservePassword = false;
			Rows.Add(confirm);
		}

		/// <summary>Shows whose password is changed.</summary>
		public void LoadForm(string fullName, string userName)
		{
			Hashtable data = new Hashtable();
			data["fullname"] = fullName;
			data["username"] = userName;
			SetFormProperties(data);
		}

		/// <summary>The fields as typed: "oldpassword", "password", "confirm"...</summary>
		public IDictionary GetFormData()
		{
			return GetFormProperties();
		}

		/// <summary>The new password.</summary>
		public string GetData()
		{
			return (string) GetFormProperties()["password"];
		}
	}
}
