using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using LanmeFen.UI.Controls;

namespace LanmeFen.UI
{
	/// <summary>
	/// The title row of a FormTable or MinonexTable: one cell spanning the
	/// table with the title text, an optional image, description and help
	/// control. The embedded help message has a row of its own that the
	/// owning table adds after this one.
	/// </summary>
	public class TitleTableRow : TableRow
	{
		private TableCell m_Cell;
		private HelpMessageRow m_EmbeddedHelpRow;

		public string Text = String.Empty;
		public string Description = String.Empty;
		public string ImageUrl = String.Empty;
		public string CellCss = "tableContent-title";
		public string CellSpanCss = String.Empty;
		public Control HelpControl;

		public TitleTableRow()
		{
			m_Cell = new TableCell();
			Cells.Add(m_Cell);
			m_EmbeddedHelpRow = new HelpMessageRow();
		}

		public int ColumnSpan
		{
			get { return m_Cell.ColumnSpan; }
			set { m_Cell.ColumnSpan = value; }
		}

		public HelpMessageRow EmbeddedHelpRow
		{
			get { return m_EmbeddedHelpRow; }
		}

		public string EmbeddedHelpMsg
		{
			get { return m_EmbeddedHelpRow.Message; }
			set { m_EmbeddedHelpRow.Message = value; }
		}

		protected override void CreateChildControls()
		{
			m_Cell.CssClass = CellCss;
			if (ImageUrl != null && ImageUrl != String.Empty)
			{
				System.Web.UI.WebControls.Image image = new System.Web.UI.WebControls.Image();
				image.ImageUrl = ImageUrl;
				m_Cell.Controls.Add(image);
			}
			if (HelpControl != null)
			{
				m_Cell.Controls.Add(HelpControl);
			}
			Label title = new EncLabel(Text);
			if (CellSpanCss != null && CellSpanCss != String.Empty)
			{
				title.CssClass = CellSpanCss;
			}
			m_Cell.Controls.Add(title);
			if (Description != null && Description != String.Empty)
			{
				m_Cell.Controls.Add(new Br());
				m_Cell.Controls.Add(new EncLabel(Description));
			}
		}
	}
}
