/*
 * Renders a text field in a single data column. Overview mode shows a Label. Edit mode shows a
 * TextBox that becomes multi-line when Rows is above one, plus a required-field validator and a
 * red asterisk when Required is set. OnDataItem and GetDataItem branch on the control kept in
 * m_dataControl. Unlike TextBoxRow, values are returned untrimmed.
 */
namespace LanmeFen.UI.FormTable
{
	using System;
	using System.Web.UI;
	using System.Web.UI.WebControls;

	public class TextAreaRow : SingleColumnDataRow {
		private	bool			m_Required;
		/// <summary>
		/// The two-argument constructor passes 4, so rows are multi-line unless a caller passes 1.
		/// </summary>
		private	int			m_numrows = 1;
		private int             m_textwidth;
		private string    		m_Label;
		private	double			m_textwidthpercentage = 0;

		protected Control		m_dataControl;

		public bool	Required {
			set	{
				m_Required = value;
			}
			get	{
				return m_Required;
			}
		}
		public int Rows	{
			set	{
				m_numrows = value;
			}
			get	{
				return m_numrows;
			}
		}
		public int	TextWidth	{
			set	{
				m_textwidth = value;
			}
			get	{
				return m_textwidth;
			}
		}
		public double TextWidthPercentage	{
			set	{
				m_textwidthpercentage = value;
			}
			get	{
				return m_textwidthpercentage;
			}
		}

		public Control DataControl {
			set {
				m_dataControl = value;
			}
			get {
				return m_dataControl;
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

		public TextAreaRow(string id, string label) : this(id, label, 4) {}
		/// <summary>
		/// The literal 0 converts to FormTableFlags as no flags, so Required starts false.
		/// </summary>
		public TextAreaRow(string id, string label, int numRows) : this(id, label, numRows, 0) {}
		public TextAreaRow(string id, string label, int numRows, FormTableFlags flags) : base(id) {
			Required = (flags & FormTableFlags.Required) != 0;
			Rows = numRows;
			Label = label;
		}

		public override void CreateOverviewColumn(TableCell cell)
		{
			Label c;

			c = CreateLabel();
			c.ID = ID;
			cell.Controls.Add(c);
			m_dataControl = c;
		}

		public override void CreateEditColumn(TableCell cell)
		{
			TextBox c;

			c = new TextBox();
			// Width starts at 100% and a non-zero TextWidthPercentage overrides it, e.g. 60 gives
			// a 60% box; TextWidth only sets the character column count.
			c.Width = Unit.Percentage(100);
			if (m_textwidth > 0)	c.Columns = m_textwidth;
			if (m_textwidthpercentage != 0)	c.Width = Unit.Percentage(m_textwidthpercentage);

			if (m_numrows > 1) {
				c.TextMode = TextBoxMode.MultiLine;
				c.Rows = m_numrows;
			}
			c.ID = ID;
			cell.Controls.Add(c);
			m_dataControl = c;
			AddValidators(cell, m_dataControl);
		}

		protected virtual void AddValidators(TableCell cell, Control text_control) {
			if (Required) {
				cell.Controls.Add(new RFValidator(text_control, Label));
				cell.Controls.Add(new LiteralControl("<font color=#ff0000>*</font>"));
			}
		}

		protected override void OnDataItem(object item)
		{
			if (m_dataControl is TextBox) {
				((TextBox)m_dataControl).Text = Convert.ToString(item);
			}
			else if (m_dataControl is Label) {
				((Label)m_dataControl).Text = Convert.ToString(item);
			}
		}

		protected override object GetDataItem()
		{
			if (m_dataControl is TextBox) {
				return ((TextBox)m_dataControl).Text;
			}
			else {
				return ((Label)m_dataControl).Text;
			}
		}
	}
}
