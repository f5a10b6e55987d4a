/*
 * Builds a labeled row for uploading a file. Overview mode shows a Label holding the bound value.
 * Edit mode shows an HtmlInputFile, an optional red asterisk and, when DownloadHandler is set, a
 * LinkButton that raises the handler with command name "download". GetDataItem returns the posted
 * file in edit mode and the label text otherwise. BrandingInputFileRow lays out the edit cell as a
 * small inner table with a direct download link and an optional set-default command.
 */
namespace LanmeFen.UI.FormTable
{
	using System;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	/// <summary>
	/// Summary description for InputFileRow.
	/// </summary>
	public class InputFileRow : LabeledRow {
		protected Control m_dataControl;

		public string[]	Extensions;
		public string	FileName;
		public string	Accept;

		private bool	m_Required;
		public CommandEventHandler	DownloadHandler;
		public string	DownloadCommandArgument;

		public Control DataControl {
			set {
				m_dataControl = value;
			}
			get {
				return m_dataControl;
			}
		}
	
		public InputFileRow(string id, string label, string filename, string[] extensions) : this(id, label) {
			FileName = filename;
			Extensions = extensions;
		}

		public InputFileRow(string id, string label, string accept) : this(id, label) {
			Accept = accept;
		}

		/// <summary>
		/// Every other constructor chains here, so FileName starts empty and Extensions and Accept
		/// start null unless a longer overload sets them.
		/// </summary>
		public InputFileRow(string id, string label) : base(id, label) {
			FileName = "";
			Extensions = null;
			Accept = null;
		}

		public override void CreateRightOverviewColumn(TableCell cell)
		{
			Label c;
			
			c = CreateLabel();
			c.ID = ID;
			cell.Controls.Add(c);
			m_dataControl = c;
		}

		public bool Required {
			set	{
				m_Required = value;
			}
			get	{
				return m_Required;
			}
		}

		public override void CreateRightEditColumn(TableCell cell)
		{
			HtmlInputFile c;

			c = new HtmlInputFile();
			c.ID = ID;
			if (Accept != null) {
				c.Accept = Accept;
			}
			cell.Controls.Add(c);
			m_dataControl = c;
			if (Required) {
				AddRequired(cell);
			}

			if (DownloadHandler != null) {
				LinkButton lb;

				cell.Controls.Add(HtmlUtil.nbsp(2));
				lb = new LinkButton();

				lb.Text = _("MSGID_255FF145");
				// The handler is attached each time the column is built, and
				// DownloadCommandArgument comes back in the command event so one handler can tell
				// rows apart.
				lb.Command += DownloadHandler;
				lb.CommandName = "download";
				lb.CommandArgument = DownloadCommandArgument;

				cell.Controls.Add(lb);
			}
		}

		private void AddRequired(TableCell cell) {
			cell.Controls.Add(new LiteralControl("<font color=#ff0000>*</font>"));
		}

		/// <summary>
		/// Only the overview Label takes a value; in edit mode the item is dropped, since a browser
		/// file input cannot be prefilled.
		/// </summary>
		protected override void OnDataItem(object item)
		{
			if (m_dataControl is Label) {
                ((Label)m_dataControl).Text = Convert.ToString(item);
			}
		}

		protected override object GetDataItem()
		{
			if (m_dataControl is HtmlInputFile) {
				return ((HtmlInputFile)m_dataControl).PostedFile;
			}
			else {
				return ((Label)m_dataControl).Text;
			}
		}
	}

	/// <summary>
	/// Summary description for BrandingInputFileRow.
	/// </summary>
	public class BrandingInputFileRow : InputFileRow {
		public CommandEventHandler SetDefaultHandler;
		public string SetDefaultCommandArgument;
		private string _url;

		public BrandingInputFileRow(string id, string label, string filename, string[] extensions, string url) 
			: base(id, label, filename, extensions) { 
			_url = url;
		}

		public BrandingInputFileRow(string id, string label, string accept, string url) 
			: base(id, label, accept) { 
			_url = url;
		}

		public BrandingInputFileRow(string id, string label, string url) 
			: base(id, label) { 
			_url = url;
		}

		/// <summary>
		/// Replaces the base layout: the file input spans both rows of an inner table, with the
		/// download link in the top-right cell and the set-default button below it. Required is not
		/// consulted here.
		/// </summary>
		public override void CreateRightEditColumn(TableCell cell)
		{
			HtmlInputFile c;

			c = new HtmlInputFile();
			c.ID = ID;
			if (Accept != null) {
				c.Accept = Accept;
			}
			m_dataControl = c;

			//Create a table as follows:
			//|InputControl|-DownLoad-|
			//|InputControl|-SetDefault-|

			Table t = new Table();
			t.BorderWidth = 0;
			t.BorderStyle = BorderStyle.NotSet;
			t.CellPadding = 0;
			t.CellSpacing = 0;

			TableRow tr1 = new TableRow();
			TableRow tr2 = new TableRow();

			TableCell tc1 = new TableCell();
			TableCell tc2 = new TableCell();
			TableCell tc3 = new TableCell();

			tc1.Controls.Add(c);
			tr1.Cells.Add(tc1);
			tr1.Cells.Add(tc2);
			tr2.Cells.Add(tc3);
			tc1.RowSpan = 2;

			t.Rows.Add(tr1);
			t.Rows.Add(tr2);
			
			if (DownloadHandler != null) {
				HyperLink lb;

				lb = new HyperLink();
				lb.Style.Add("font-size", "8pt");
				// The link is a plain GET to _url with the lower-cased, encoded row ID as the
				// download parameter; DownloadHandler here only decides whether the link appears.
				lb.NavigateUrl = _url + "?download=" + HtmlUtil.UrlEncode(ID.ToLower()); 
				lb.Target="_top";
				lb.Text = _("MSGID_25AC4F98");
				lb.Style.Add("color", "#0000ff");

				tc2.Controls.Add(lb);
			}

			if( SetDefaultHandler != null ) {
				LinkButton lb = new LinkButton();
				lb.Style.Add("font-size", "8pt");

				lb.Text = _("MSGID_A4BA494");
				lb.Command += SetDefaultHandler;
				lb.CommandName = "setDefault";
				lb.CommandArgument = SetDefaultCommandArgument;

				tc3.Controls.Add(lb);
			}

			cell.Controls.Add(t);
		}
	}
}
