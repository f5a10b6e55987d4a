/*
 * Form for one administrator's account fields, shared by the add, edit and overview pages. OnInit
 * builds the rows for the current Mode, LoadForm fills them with blanks or an existing UserData,
 * and GetData reads them back into a new UserData.
 */
using System.Collections;
using LanmeFen.UI.FormTable;
using Minonex.WVH;
using Minonex.CP.Lib;

namespace Minonex.CP.ispadmin.admins
{
	public class AdminForm : FormTable
	{
		// The rows the LoadForm/GetData methods read and write.
		protected override void OnInit(System.EventArgs e)
		{
			base.OnInit(e);
			TextBoxRow username = new TextBoxRow("Username", _("MSGID_179"), FormTableFlags.Required);
			username.EditStyle = FormTableRowStyle.NonEditable;
			Rows.Add(username);
			Rows.Add(new TextBoxRow("FullName", _("MSGID_166")));
			Rows.Add(new EmailRow("Email", _("MSGID_609"), FormTableFlags.Required));
			if (Globals.HasAdminRoles)
			{
				RoleRow role = new RoleRow("Role", _("MSGID_379"));
				role.AddItem("0", _("MSGID_1074"));
				role.AddItem("1", _("MSGID_592"));
				Rows.Add(role);
			}
			// Mode must be set before the form initialises. Only Add mode gets the password and
			// confirmation rows, which GetData reads only in that mode.
			if (Mode == FormTableMode.Add)
			{
				Rows.Add(new PasswordRow("Password", _("MSGID_359"), FormTableFlags.Required));
				Rows.Add(new ConfirmPWRow("Confirm", _("MSGID_844"), "Password", FormTableFlags.Required));
			}
		}

		// An administrator's role: 0 or 1, as UserData.Role holds it.
		private class RoleRow : DropDownListRow
		{
			public RoleRow(string id, string label) : base(id, label)
			{
			}

			protected override void OnDataItem(object item)
			{
				// The dropdown items use string keys, so an int role such as 1 is shown as the
				// item keyed "1".
				base.OnDataItem(System.Convert.ToString(item));
			}

			protected override object GetDataItem()
			{
				object value = base.GetDataItem();
				// A missing selection reads as role 0; otherwise the key string, such as "1", is
				// parsed back to 1, which the int cast in GetData relies on.
				return value == null ? 0 : System.Convert.ToInt32(value);
			}
		}

		// Called from Addnew Admin Page
		public void LoadForm()
		{
			SortedList form_data = new SortedList();
			form_data["Username"] = "";
			form_data["Email"] = "";
			form_data["FullName"] = "";
			form_data["Enabled"] = true;
			form_data["Role"] = 0;
			form_data["Password"] = "";
			form_data["Confirm"] = "";
			SetFormProperties(form_data);
		}

		// Called from Overview and Edit Admin Pages
		public void LoadForm(UserData info)
		{
			SortedList form_data = new SortedList();
			form_data["Username"] = info.UserName;
			form_data["Email"] = info.Email;
			form_data["FullName"] = info.FullName;
			form_data["Enabled"] = info.Enabled;
			form_data["Role"] = info.Role;
			form_data["Password"] = "";
			form_data["Confirm"] = "";
			SetFormProperties(form_data);
		}

		// Called from Admin Edit and Addnew pages.
		public UserData GetData()
		{
			UserData info = new UserData();
			IDictionary properties = GetFormProperties();
			info.FullName = (string)properties["FullName"];
			info.UserName = (string)properties["Username"];
			info.Email = (string)properties["Email"];
			// Password and Enabled are set only in Add mode; in other modes they keep whatever a
			// new UserData holds, so callers fill Enabled themselves.
			if (Mode == FormTableMode.Add)
			{
				info.Password = (string)properties["Password"];
				info.Enabled = true;
			}

			if(Globals.HasAdminRoles)
			{
				// Without admin roles there is no Role row, so every admin is read back as role 0.
				info.Role = (int)properties["Role"];
			}
			else
			{
				info.Role = (int)0;
			}

			return info;
		}
	}
}
