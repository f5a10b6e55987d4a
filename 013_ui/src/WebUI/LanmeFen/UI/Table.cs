/*
 * Builds a simple HTML table as an Html value. AddRow collects rows of cells, and RenderHtml wraps
 * a title table and a body table into one outer table.
 */
using System.Collections;

namespace LanmeFen.UI {
	public class HtmlStringTable :HtmlContainer {
		private ArrayList rows = new ArrayList();
		private string header_table_style = "width=100% border=0 cellspacing=0 cellpadding=2 class=frame";
		private string body_table_style = "width=100% cellspacing=1 cellpadding=2 class=frame ";

		public string header_cell_class="class=head3";
		public string body_cell_class="class=cell1";
		
		private string table_style = "width=100% border=0 cellpadding=1 cellspacing=0 class=frame";
		private string body_table_style_noborder = "width=100% cellspacing=0 cellpadding=2 class=frame ";

		//---<public methods>---

		public string Title;

		public int Count { get { return rows.Count; } }

		/// <summary>
		/// The body is rendered in italics under the title, and NoBorder only changes the body
		/// table's cellspacing from 1 to 0. Each row gets body_cell_class as raw attribute text, so
		/// replacing it means writing the whole attribute, such as class=cell2.
		/// </summary>
		public override Html RenderHtml() {//thead_cell
			Html title_content = HtmlUtil.Td(Title,header_cell_class);
			Html tbl_title = HtmlUtil.Table(HtmlUtil.Tr(title_content),header_table_style);//tbl_thead
			Html tbl_body_content=new Html();
			
			foreach(ICollection  row in rows) {
				Html row_inner=new Html();
				foreach(Html cell in row) {
					Html cell_value=new Html();
					cell_value+=cell;
					row_inner+=HtmlUtil.Td(cell_value);
				}
				tbl_body_content += HtmlUtil.Tr(row_inner,body_cell_class);			
			}

			if (NoBorder == false)
			{
				tbl_body_content=HtmlUtil.Table(tbl_body_content,body_table_style);
			}
			else

			{
				tbl_body_content=HtmlUtil.Table(tbl_body_content,body_table_style_noborder);
			}
			Html table = new Html(); //tbl_tblvw
						
			table+=HtmlUtil.SingleTR(tbl_title);
			table+=HtmlUtil.SingleTR(HtmlUtil.Italic(tbl_body_content));
			table=HtmlUtil.Table(table,table_style);

			return table;
		}

		/// <summary>
		/// Each argument is wrapped in a new Html, and each call adds one row; rows of one and two
		/// cells can be mixed in one table.
		/// </summary>
		public void AddRow(object cell) {
			ArrayList cells = new ArrayList();
			cells.Add(new Html(cell));
			rows.Add(cells);
		}

        public void AddRow(object cell1, object cell2)
        {
			ArrayList cells = new ArrayList();
			cells.Add(new Html(cell1));
            cells.Add(new Html(cell2));
			rows.Add(cells);
        }

        public bool NoBorder = false;

		public void AddSpanRow(Html cell) {
		}
	}
}
