/*
 * Builds a titled grid of shortcut groups. CreateChildControls adds a MinonexTable with the title,
 * an optional description, a help row, and then for each section an optional heading row and rows
 * of NumColumns group cells. Help is placed only inside the description row, and only when
 * DisplayHelpTutorial is true, so a table without a Description shows no tutorial link. Setting
 * IsResAdmin replaces Help with a new HelpTutorial, so a custom Help must be assigned after it.
 */
using System;
using System.Resources;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using LanmeFen.UI;
using LanmeFen.UI.I18N;
using LanmeFen.UI.Controls;

namespace LanmeFen.UI.ShortCut {
	public class ShortCutTable: WebControl, INamingContainer, IHelp {
		public string Title;
		public string Description;
		public int NumColumns = 3;
		public bool DisplayHelpTutorial = false; //have to set it true to display "Help" section.
		private bool _IsResAdmin = false;
			
		private IContextHelp _HelpURL = new  HelpTutorial("tutorial");
        private ShortCutSectionCollection m_Sections = new ShortCutSectionCollection();

		public ShortCutTable() {}

		public ShortCutSectionCollection Sections {
            get {
				return m_Sections;
			}
        }

		protected virtual TableCell RenderHelp() {
			TableCell help = new TableCell();
			if (Help != null && DisplayHelpTutorial)	{
				help.Attributes.Add("align", "right");
				help.Controls.Add(Help.getAnchor());
			}
			return help;
		}

		public bool IsResAdmin {
			get {
				return _IsResAdmin;
			}
			set {
				_IsResAdmin = value;
				_HelpURL = new  HelpTutorial("tutorial", IsResAdmin);
			}
		}

		public IContextHelp Help {
			get {
				return _HelpURL;
			}
			set {
				_HelpURL = value;
			}
		}

		protected override void CreateChildControls() {
			MinonexTable table = new MinonexTable();
			Controls.Add(table);

			// add the table title
			table.TitleRow.Text = Title;
			table.TitleRow.ColumnSpan = NumColumns;

			//add embedded help message
			table.TitleRow.EmbeddedHelpMsg = _("MSGID_399BF568");

			// add the table description
			if (Description != null && !Description.Equals("")) {
				TableRow descRow = new TableRow();
				table.Rows.Add(descRow);
				TableCell descCell = new TableCell();
				descRow.Cells.Add(descCell);
				descCell.CssClass = "tableContent-subTitle";
				descCell.ColumnSpan = NumColumns;

				// A nested one-row table puts the encoded description at 80% width, with the help
				// cell beside it on the right.
				System.Web.UI.WebControls.Table descTable = new System.Web.UI.WebControls.Table();
				descCell.Controls.Add(descTable);
				TableRow descTableRow = new TableRow();
				descTable.Rows.Add(descTableRow);
				TableCell descinternal = new TableCell();
				descTableRow.Cells.Add(descinternal);
				descinternal.CssClass = "tableContent-subTitle";
				descinternal.Width = Unit.Percentage(80);
				descinternal.Controls.Add(new EncLabel(Description));

                // Adding Context Sensitive Help in the Right
				TableCell help = RenderHelp();
				help.CssClass = "tableContent-subTitle";
				descTableRow.Cells.Add(help);
			}

			//add Help
			TableRow helprow = new TableRow();
			TableCell helpcell = new TableCell();
 			helpcell.ColumnSpan = NumColumns;
            helpcell.CssClass = "Help";
			helpcell.Attributes.Add("align", "left");
			helprow.Cells.Add(helpcell);
			table.Rows.Add(helprow);			

			foreach (ShortCutSection section in Sections) {
				if (section.Title != null) { 
					Label label = new Label();
					label.Text = section.Title;
					TableRow labelrow = new TableRow();
					table.Rows.Add(labelrow);
					TableCell labelcell = _newCell(label);
					labelcell.ColumnSpan = NumColumns;
					labelcell.CssClass = "tableContent-subTitle";
					labelrow.Cells.Add(labelcell);
				}

				// Rows are created lazily, and after each full row a spacer row follows with one
				// nbsp cell spanning all columns. Example: five groups in three columns give a row
				// of three, a spacer, then a row of two padded with one nbsp cell, with no spacer
				// at the end.
				TableRow row = null;
				foreach (ShortCutGroup group in section.Groups) {
					if (row == null) {
						row = new TableRow();
						table.Rows.Add(row);
					}

					row.Cells.Add(_newCell(group.Render()));

					if (row.Cells.Count == NumColumns) {
						row = new TableRow();
						TableCell cell = _newCell(HtmlUtil.nbsp());
						cell.ColumnSpan = NumColumns;
						row.Cells.Add(cell);
						table.Rows.Add(row);
						row = null;
					}
				}

				if (row != null) {
					for (int i = row.Cells.Count; i < NumColumns; i++) {
						row.Cells.Add(_newCell(HtmlUtil.nbsp()));
					}
				}
			}
		}

		protected virtual TableCell _newCell(Control ctrl) {
			TableCell cell = new TableCell();
			cell.CssClass = "subhead";
			// The integer division happens before the cast, so three columns give 33 percent per
			// cell, not 33.33; NumColumns must be non-zero.
			cell.Width = Unit.Percentage((double)(100/NumColumns));
			cell.VerticalAlign = VerticalAlign.Top;
			cell.HorizontalAlign = HorizontalAlign.Left;
			cell.Controls.Add(ctrl);
			return cell;
		}

		/// <summary>
		/// Looks up a localized string by message id through GlobalStrings.
		/// </summary>
		public string _(string str) {
			return GlobalStrings.GetString(str);
		}

	}
}
