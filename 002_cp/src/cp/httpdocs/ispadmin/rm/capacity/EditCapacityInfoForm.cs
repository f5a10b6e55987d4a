/*
 * CapacityInfoForm variant that turns buttons on and replaces the button area with one centered
 * return button. The button's "return_capacity" command goes to Button_Command.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.Web.UI.WebControls;
using Minonex.ControlPanel;
using LanmeFen.UI;
using LanmeFen.UI.Fliplist;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.Controls;
using LanmeFen.DataBase;
using Minonex.CP.Lib;
using Minonex.WVH;
using Minonex.ResourceManager;

namespace Minonex.CP.ispadmin.rm.capacity {
public class EditCapacityInfoForm : CapacityInfoForm
{		
	public EditCapacityInfoForm(int poolid) : base(poolid)
	{
		HasButtons = true;
	}

	/// <summary>
	/// Adds a single SubTitle row whose cell spans both form columns.
	/// </summary>
	protected override void RenderButtons(Table table)
	{
		TableRow row = new TableRow();
		row.CssClass = "SubTitle";
		table.Rows.Add(row);

		TableCell cell = new TableCell();
		cell.HorizontalAlign = HorizontalAlign.Center;
		cell.ColumnSpan = 2;
		row.Cells.Add(cell);

		Button returnButton = new Button();
		cell.Controls.Add(returnButton);
		returnButton.Command += new CommandEventHandler(Button_Command);
		returnButton.Width = Unit.Pixel(120);
		// Button_Command receives CommandName "return_capacity" from this button.
		returnButton.ID = "Return_Capacity_Button";			
		returnButton.CommandName = "return_capacity";
		returnButton.Text = _("MSGID_118");
	}
}
}
