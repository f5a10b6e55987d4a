/*
 * A static row shows a legend: one cell per entry, each with an image followed by caption text, in
 * the order the entries were added.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections;

namespace LanmeFen.UI.FormTable
{
	/// <summary>
	/// Summary description for LegendRow.
	/// </summary>
	public class LegendRow : FormTableStaticRow
	{

		public LegendRow(int colspan) 
		{
			this.colspan = colspan;
		}


		private int colspan;


		/// <summary>
		/// Holds one image and caption pair until the row is built.
		/// </summary>
		private class Legend
		{
			public string Text;
			public string ImageUrl;
		}

		private ArrayList m_LegendArray = new ArrayList();

		public void Add(string ImageUrl, string text)
		{
			Legend legend = new Legend();
			legend.ImageUrl = ImageUrl;
			legend.Text = text;
			m_LegendArray.Add(legend);
		}

		public override void CreateOverviewRow(TableRow row)
		{
			foreach(Legend legend in m_LegendArray)
			{
				LanmeFen.UI.Controls.EncLabel text = new LanmeFen.UI.Controls.EncLabel();
				text.Text = legend.Text;
				text.EnableViewState = false;
                Image image = new Image();
				// The application path is prepended, so ImageUrl should start with a slash, as in
				// "/images/ok.gif".
				image.ImageUrl = HttpContext.Current.Request.ApplicationPath + legend.ImageUrl;
                TableCell cell = new TableCell();
		        // Integer division: 4 entries give 25% each.
		        cell.Width = Unit.Percentage(100 / m_LegendArray.Count);
				cell.ColumnSpan = colspan;
				cell.RowSpan = 1;
				cell.Controls.Add(image);		
				cell.Controls.Add(text);
				// Set inside the loop, so a legend with no entries leaves the row's class
				// unchanged.
				row.CssClass = "tableContent-subTitle";
				row.Cells.Add(cell);
			}
		}
	}
}
