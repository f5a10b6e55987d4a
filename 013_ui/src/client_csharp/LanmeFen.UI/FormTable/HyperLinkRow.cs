/*
 * Shows a labeled field as a link. The overview row has a label cell and a cell with a HyperLink
 * to NavigateUrl, whose text is the bound value. Edit mode adds no cells, so the row is empty
 * while editing. OnDataItem and GetDataItem work through the link stored in m_dataControl, and
 * reads return null until a link exists.
 */
namespace LanmeFen.UI.FormTable
{
	using System;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;

	public class HyperLinkRow : FormTableDataRow {
		public TableCell	leftcell;
		protected Control	m_dataControl;

		private	string		m_Label;
		private string		m_NavigateUrl;

		/// <summary>
		/// Setting this replaces the control the data methods act on; for anything other than a
		/// HyperLink, OnDataItem ignores values and GetDataItem returns null.
		/// </summary>
		public Control DataControl {
			set {
				m_dataControl = value;
			}
			get {
				return m_dataControl;
			}
		}

		public HyperLinkRow(string id, string label, string navigateURL) : this(id, label) {
			NavigateUrl = navigateURL;
		}

		public HyperLinkRow(string id, string label) : base(id) {
			Label = label;
		}
		public override void CreateEditRow(TableRow row) {
		}

		/// <summary>
		/// Both cells take 50% width, and any embedded help is placed after the link in the right
		/// cell.
		/// </summary>
		public override void CreateOverviewRow(TableRow row) {
			TableCell cell;

			cell = new TableCell();
			cell.CssClass = "tableContent-leftColumn-rightAlign";
			cell.Width = Unit.Percentage(50);
			cell.VerticalAlign = VerticalAlign.Top;
			row.Cells.Add(cell);
			CreateLeftColumn(cell);
			cell = new TableCell();
			cell.Width = Unit.Percentage(50);
			cell.VerticalAlign = VerticalAlign.Top;
			cell.CssClass = "tableContent-middleColumn";
			row.Cells.Add(cell);
			CreateRightOverviewColumn(cell);
			AddEmbeddedHelp(cell);
		}

		public virtual void CreateLeftColumn(TableCell cell) {
			Label l;

			l = CreateLabel();
			l.Text = Label;
			l.EnableViewState = false;
			l.CssClass = "subhead";
			cell.Controls.Add(l);
			leftcell = cell;
		}

		public void CreateRightOverviewColumn(TableCell cell) {
			HyperLink c;

			c = new HyperLink();
			c.NavigateUrl = NavigateUrl;
			c.EnableViewState = false;
			c.ID = ID;
			cell.Controls.Add(c);
			m_dataControl = c;
		}

		public void CreateRightEditColumn(TableCell cell) {
			return;
		}

		protected override void OnDataItem(object item) {
			if (m_dataControl is HyperLink) {
				((HyperLink)m_dataControl).Text = Convert.ToString(item);
			}
		}

		protected override object GetDataItem() {

			if (m_dataControl is HyperLink) {
				// The link text is trimmed on the way out, so surrounding spaces in the bound
				// value are not returned.
				return ((HyperLink)m_dataControl).Text.Trim();
			}
			else {
				return null;
			}
		}

		public string Label {
			set {
				m_Label = value;
			}
			get {
				return m_Label;
			}
		}
		public string NavigateUrl {
			set {
				m_NavigateUrl = value;
			}
			get {
				return m_NavigateUrl;
			}
		}
	}
}
