using System;
using System.Web.UI.WebControls;
using LanmeFen.UI.Controls;

namespace LanmeFen.UI
{
	/// <summary>
	/// A row with one cell holding a subtitle that introduces a group of rows.
	/// </summary>
	public class SubtitleTableRow : TableRow
	{
		public SubtitleTableRow(string text)
		{
			TableCell cell = new TableCell();
			cell.CssClass = "tableContent-subTitle";
			cell.ColumnSpan = 3;
			cell.Controls.Add(new EncLabel(text));
			Cells.Add(cell);
		}
	}
}
