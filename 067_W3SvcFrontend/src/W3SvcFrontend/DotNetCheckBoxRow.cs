namespace Minonex.Services.w3svc
{
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.HtmlControls;	
	using System.Web.UI.WebControls;
	using LanmeFen.WVH;
	using LanmeFen.UI;
	using LanmeFen.UI.FormTable;
	using Minonex.WVH;
	using Minonex.WVH.ServiceFrontendPlugin;

	public class DotNetCheckBoxRow : CheckBoxRow
	{
		public DotNetCheckBoxRow(string id, string label) : base(id, label) {}

		// Create a checkbox for editing
		public override void CreateRightEditColumn(TableCell cell)
		{
			DotNetCheckBox checkbox = new DotNetCheckBox();
			checkbox.ID = ID;
			//Call JavaScript function to present a warning message if this check box is selected
			checkbox.Attributes.Add("onclick", "return ShowWarning(this);");
			cell.Controls.Add(checkbox);
			m_dataControl = checkbox;
		}

	}
}
