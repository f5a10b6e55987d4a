namespace Minonex.Services.FileManager
{
	using System;
	using System.Web.UI;
	using System.Web.UI.WebControls;

	/// <summary>
	/// The other half of PermissionTableControl: the table of the organization's users, a row each
	/// with its read, write, execute and full-control boxes (aclr, aclw, aclx, aclf and the row's
	/// number; the user's name kept as acluser and the number for ApplyPermissions), filled when
	/// the permissions are shown and made again on a post-back so that Apply reads them.
	/// </summary>
	public partial class PermissionTableControl
	{
		private void Page_Load(object sender, EventArgs e)
		{
			InitL18NStrings();
			if (!IsPostBack && Visible)
				PopulateTable();
			else if (IsPostBack && ViewState["FMNumRows"] != null)
				CreateControls();
		}

		private void AddRow(string name, string displayName, bool read, bool write, bool execute, bool fullControl)
		{
			int i = rowCount++;
			ViewState["acluser" + i.ToString()] = name;
			ACLPanel.Controls.Add(new LiteralControl("<tr><td>" + Server.HtmlEncode(displayName) + "</td>"));
			string[] ids = new string[] { "aclr", "aclw", "aclx", "aclf" };
			bool[] values = new bool[] { read, write, execute, fullControl };
			for (int k = 0; k < ids.Length; k++)
			{
				CheckBox box = new CheckBox();
				box.ID = ids[k] + i.ToString();
				box.Checked = values[k];
				ACLPanel.Controls.Add(new LiteralControl("<td>"));
				ACLPanel.Controls.Add(box);
				ACLPanel.Controls.Add(new LiteralControl("</td>"));
			}
			ACLPanel.Controls.Add(new LiteralControl("</tr>"));
		}
	}
}
