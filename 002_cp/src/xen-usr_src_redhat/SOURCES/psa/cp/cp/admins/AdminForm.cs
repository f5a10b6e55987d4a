using System.Collections;
using LanmeFen.UI.FormTable;
using Minonex.WVH;
using Minonex.CP.Lib;

namespace Minonex.CP.ispadmin.admins
{
	public class AdminForm : FormTable
	{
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
			if (Mode == FormTableMode.Add)
			{
				info.Password = (string)properties["Password"];
				info.Enabled = true;
			}

			if(Globals.HasAdminRoles)
			{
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
