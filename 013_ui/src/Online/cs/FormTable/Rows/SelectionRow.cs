/*
 * A checkbox row gets the CSS class "Selection" in both edit and overview modes. The class is set
 * after the base builds the row, so it replaces any class the base assigned.
 */
using System.Web.UI;
using System.Web.UI.WebControls;
using LanmeFen.UI.FormTable;

namespace LanmeFen.UI.FormTable
{
  public class SelectionRow : CheckBoxRow
  {
    public SelectionRow(string id, string label) : base(id, label)
    {

    }

		public override void CreateEditRow(TableRow row)
		{
			base.CreateEditRow(row);
      row.CssClass = "Selection";
		}
		public override void CreateOverviewRow(TableRow row)
		{
			base.CreateOverviewRow(row);
      row.CssClass = "Selection";
		}
  }
}
