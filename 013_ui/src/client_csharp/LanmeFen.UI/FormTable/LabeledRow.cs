/*
 * Gives derived rows a label cell followed by a data cell, which is filled by the abstract
 * CreateRightOverviewColumn or CreateRightEditColumn. Overview rows split 50/50. Edit rows split
 * 40/55/5 and add a third cell holding a hidden warning icon, which subclasses can reveal through
 * the warning field. A non-empty TextColumnCss replaces the default class of every cell.
 */
namespace LanmeFen.UI.FormTable
{
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;

	/// <summary>
	/// This creates two columns.  The label on the left and the data column on the right.
	/// </summary>
	public abstract class LabeledRow : FormTableDataRow {
		/// <summary>
		/// Holds the label cell once CreateLeftColumn has run; it is null before that.
		/// </summary>
		public TableCell			leftcell;
		protected Control			warning;
		private string				m_TextColumnCss;
		private	string				m_Label;
		/// <summary>
		/// Defaults to true; TextBoxRow checks it before adding validators.
		/// </summary>
		private bool				validate=true;

		public LabeledRow(string id, string label) : base(id) {
			Label = label;
		}

		public override void CreateOverviewRow(TableRow row) {
			TableCell cell;

			cell = new TableCell();
			if ((TextColumnCss != null) && (TextColumnCss != "")) {cell.CssClass = TextColumnCss;}
			else {cell.CssClass = "tableContent-leftColumn-rightAlign";}
			cell.Width = Unit.Percentage(50);
			cell.VerticalAlign = VerticalAlign.Top;
			row.Cells.Add(cell);
			CreateLeftColumn(cell);
			cell = new TableCell();
			cell.Width = Unit.Percentage(50);
			cell.VerticalAlign = VerticalAlign.Top;
			if ((TextColumnCss != null) && (TextColumnCss != "")) {cell.CssClass = TextColumnCss;}
			else {cell.CssClass = "tableContent-middleColumn";} 
			row.Cells.Add(cell);
			CreateRightOverviewColumn(cell);
			AddEmbeddedHelp(cell);
		}

		public override void CreateEditRow(TableRow row) {
			TableCell cell;
			TableCell middlecell;

			cell = new TableCell();
			if ((TextColumnCss != null) && (TextColumnCss != "")) {cell.CssClass = TextColumnCss;}
			else {cell.CssClass = "tableContent-leftColumn-rightAlign";}
			cell.Width = Unit.Percentage(40);
			cell.VerticalAlign = VerticalAlign.Top;
			row.Cells.Add(cell);
			CreateLeftColumn(cell);
			cell = new TableCell();
			cell.Width = Unit.Percentage(55);
			cell.VerticalAlign = VerticalAlign.Top;
			if ((TextColumnCss != null) && (TextColumnCss != "")) {cell.CssClass = TextColumnCss;}
			else {cell.CssClass = "tableContent-middleColumn";} 
			row.Cells.Add(cell);
			CreateRightEditColumn(cell);
			middlecell = cell;
			cell = new TableCell();
			cell.Width = Unit.Percentage(5);
			cell.VerticalAlign = VerticalAlign.Top;
			cell.HorizontalAlign = HorizontalAlign.Right;
			// The warning cell gets TextColumnCss only when it is set; it has no default class.
			if ((TextColumnCss != null) && (TextColumnCss != "")) {cell.CssClass = TextColumnCss;}
			row.Cells.Add(cell);
			CreateWarningColumn(cell);
			// Help goes into the data cell after the edit control, not into the warning cell.
			AddEmbeddedHelp(middlecell);
		}

		public virtual void CreateLeftColumn(TableCell cell) {
			Label l;
			string labelText;

			l = CreateLabel();
			// A colon is appended unless the label is empty, e.g. "Name" shows "Name:"; a null
			// label also gets one and shows ":".
			labelText = (Label=="")?"":(Label+":");
			l.Text = labelText;
			l.EnableViewState = false;
			l.CssClass = "subhead";
			cell.Controls.Add(l);
			leftcell = cell;
		}

		protected void CreateWarningColumn(TableCell warningcell) {
			Image warn;
			
			warningcell.Controls.Add(new LiteralControl("<span style=\"float:right;padding-right:5px;padding-top:4px\">"));
			warn = new Image();
			warn.ImageUrl = HttpContext.Current.Request.ApplicationPath + "/images/icon_warning.gif";
			warningcell.Controls.Add(warn);
			// The icon starts hidden and is kept in warning so it can be shown later, as
			// TextBoxRow.ShowError does.
			warn.Visible = false;
			warning = warn;
		}
		public abstract void CreateRightOverviewColumn(TableCell cell);
		public abstract void CreateRightEditColumn(TableCell cell);
		public string Label {
			set {
				m_Label = value;
			}
			get {
				return m_Label;
			}
		}
		public string TextColumnCss {
			set {
				m_TextColumnCss = value;
			}
			get {
				return m_TextColumnCss;
			}
		}
		public bool Validate {
			set	{
				validate = value;
			}
			get	{
				return validate;
			}
		}
	}
}
