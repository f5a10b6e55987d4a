/*
 * Renders a labeled single-value text field. Overview mode shows a Label. Edit mode builds a
 * control through the virtual CreateTextBox, which by default is a TextBox sized by InputWidth and
 * made multi-line when Rows exceeds one. Both modes can append a unit caption and
 * ExtraRightColumnText. Edit mode also adds validators when Validate is on and can set focus on
 * first load. OnDataItem and GetDataItem act on whichever control was built last, and every read
 * is trimmed.
 */
namespace LanmeFen.UI.FormTable
{
	using System;
	using System.Web.UI;
	using System.Web.UI.WebControls;

	/// <summary>
	/// Summary description for TextBoxRow.
	/// </summary>
	public class TextBoxRow : LabeledRow {
		protected Control	m_dataControl;
		private	bool		m_Required;
		private bool		m_specialcharactervalidate;
		private bool		m_StringLengthValidate;
		private int			m_StringLenMin;
		private int			m_StringLenMax;
		private Unit		m_Width = System.Web.UI.WebControls.Unit.Empty;
		private int			m_numrows = 1;
		private Units		m_Unit;

		public string		ExtraRightColumnText;
		public string		ExtraLeftColumnText;

		public Control DataControl {
			set {
				m_dataControl = value;
			}
			get {
				return m_dataControl;
			}
		}

		public bool	Required {
			set	{
				m_Required = value;
			}
			get	{
				return m_Required;
			}
		}
		
		public bool	SpecialCharValidationRequired {
			set	{
				m_specialcharactervalidate = value;
			}
			get	{
				return m_specialcharactervalidate;
			}
		}

		public bool	StringLenValidationRequired {
			set	{
				m_StringLengthValidate = value;
			}
			get	{
				return m_StringLengthValidate;
			}
		}
		
		//Minimum number of characters allowed if StringLenValidationRequired
		public int	StringLenMin {
			set	{
				m_StringLenMin = value;
			}
			get	{
				return m_StringLenMin;
			}
		}

		//Maximum number of characters allowed if StringLenValidationRequired
		public int	StringLenMax {
			set	{
				m_StringLenMax = value;
			}
			get	{
				return m_StringLenMax;
			}
		}
		public int Rows {
			set {
				m_numrows = value;
			}
			get {
				return m_numrows;
			}
		}

		public Units Unit {
			set	{
				m_Unit = value;
			}
			get	{
				return m_Unit;
			}
		}

		public Unit InputWidth {
			set	{
				m_Width = value;
			}
			get	{
				return m_Width;
			}
		}

		public TextBoxRow(string id, string label) : this(id, label, 0) {}
		public TextBoxRow(string id, string label, FormTableFlags flags) : base(id, label) {
			Required = (flags & FormTableFlags.Required) != 0;
			Unit = Units.None;
		}
		public TextBoxRow(string id, string label, FormTableFlags flags, bool SpecialCharValidationRequired) : base(id, label) {
			Required = (flags & FormTableFlags.Required) != 0;
			Unit = Units.None;
			m_specialcharactervalidate = SpecialCharValidationRequired;
		}

		public override void CreateRightOverviewColumn(TableCell cell)
		{
			Label c;
			
			c = CreateLabel();
			c.ID = ID;
			cell.Controls.Add(c);
			m_dataControl = c;
			AddUnits(cell);
			AddExtraText(cell);
		}

		public override void CreateRightEditColumn(TableCell cell)
		{
			WebControl c;

			// CreateTextBox can be overridden, so the control may not be a TextBox; the multi-line
			// settings apply only when it is one.
			c = CreateTextBox();
			
			if (c is TextBox && m_numrows > 1) {
				((TextBox)c).TextMode = TextBoxMode.MultiLine;
				((TextBox)c).Rows = m_numrows;
			}
			c.ID = ID;
			cell.Controls.Add(c);
			m_dataControl = c;
            // Validators attach to the edit control, so they exist only in edit mode and only
            // while Validate is true.
            if(Validate) {
			    AddValidators(cell, m_dataControl);
			}
			AddUnits(cell);
			AddExtraText(cell);
			// Focus is set only on the page's first load, not on postbacks, and only when the
			// control is on a page and focus is set.
			if ((c.Page != null) && !c.Page.IsPostBack && focus)
				FormFunctions.SetFocus(c);
		}

		/// <summary>
		/// Marks the field as failed: a TextBox gets a yellow background and focus, and the warning
		/// icon from the edit row's third cell is shown.
		/// </summary>
		public virtual void ShowError() {
			TextBox d = m_dataControl as TextBox;
			if (d != null) {
				d.BackColor = System.Drawing.Color.Yellow;
				FormFunctions.SetFocus(d);
			}
			warning.Visible = true;
			return;
		}
			
		protected virtual WebControl CreateTextBox() {
			TextBox c;

			c = new TextBox();
			c.Width = m_Width;
			return c;
		}

		public virtual void AddUnits(TableCell cell) {
			string text;

			// Units.None adds nothing. Any other value adds a non-breaking space and a caption
			// label, and a value not listed gets an empty caption.
			switch (Unit) {
				case Units.None:
					return;
				case Units.KBytes:
					text = _("MSGID_3243271");
					break;
				case Units.MBytes:
					text = _("MSGID_31421B8F");
					break;
				case Units.Days:
					text = _("MSGID_F79D8A2");
					break;
				case Units.Min:
					text = _("MSGID_2B43C0F3");
					break;
				case Units.Sec:
					text = _("MSGID_1A68EFAC");
					break;
				case Units.percent:
					text ="%";
					break;
				case Units.KBs:
					text = _("MSGID_364B0EDF");
					break;
				case Units.GBcycle:
					text = _("MSGID_9677806");
					break;
				default:
					text = "";
					break;
			}
			Label l = CreateLabel();
			l.Text = text;
			cell.Controls.Add(HtmlUtil.nbsp());
			cell.Controls.Add(l);
		}
		/// <summary>
		/// Only the right-hand text is added here; ExtraLeftColumnText is placed by
		/// CreateLeftColumn.
		/// </summary>
		public virtual void AddExtraText(TableCell cell) {
			if (ExtraRightColumnText != null) {
				Label l = CreateLabel();
				l.Text = ExtraRightColumnText;
				cell.Controls.Add(l);
			}
		}

		/// <summary>
		/// Order in the cell: the required validator and asterisk, then the invalid-character
		/// validator, then the length validator bounded by StringLenMin and StringLenMax.
		/// </summary>
		protected virtual void AddValidators(TableCell cell, Control text_control) {
			if (Required) {
				cell.Controls.Add(new RFValidator(text_control, Label));
				cell.Controls.Add(new LiteralControl("<font color=#ff0000>*</font>"));
			}

			if (SpecialCharValidationRequired) {
				cell.Controls.Add(new InvalidCharacterValidator(text_control, Label));
			}

			if (StringLenValidationRequired) {
				cell.Controls.Add(new StringLengthValidator(text_control, Label, m_StringLenMin, m_StringLenMax));
			}
		}

		protected override void OnDataItem(object item)
		{
			// A FiniteInfiniteBox data control also receives the value as text, alongside the
			// TextBox and Label cases.
			if (m_dataControl is TextBox) {
				((TextBox)m_dataControl).Text = Convert.ToString(item);
			}
			else if (m_dataControl is FiniteInfiniteBox) {
				((FiniteInfiniteBox)m_dataControl).Text = Convert.ToString(item);
			}
			else if (m_dataControl is Label) {
				((Label)m_dataControl).Text = Convert.ToString(item);
			}
		}

		/// <summary>
		/// Each branch trims, so an entry of " 42 " reads back as "42"; in overview mode the label
		/// text is returned.
		/// </summary>
		protected override object GetDataItem()
		{
			if (m_dataControl is TextBox) {
				return ((TextBox)m_dataControl).Text.Trim();
			}
			else if (m_dataControl is FiniteInfiniteBox) {
				return ((FiniteInfiniteBox)m_dataControl).Text.Trim();
			}
			else {
				return ((Label)m_dataControl).Text.Trim();
			}
		}

		/// <summary>
		/// The instruction label is added after the base label and its colon, in the same left
		/// cell.
		/// </summary>
		public override void CreateLeftColumn(TableCell cell) {
			Label l;

			base.CreateLeftColumn(cell);
			if (ExtraLeftColumnText != null) {
				l = CreateLabel();
				l.CssClass = "wizard-instructions";
				l.EnableViewState = false;
				l.Text = ExtraLeftColumnText;
				cell.Controls.Add(l);
			}
		}
	}
}
