/*
 * Lays out the control panel page as one full-width table of rows: banner, top navigation, a
 * middle row with the left column beside the content, and a footer. The constructor builds the
 * table once and keeps each part's cell, while pages fill and hide the exposed panels. OnPreRender
 * then matches each row or cell to its panel's visibility, so a hidden part takes no room.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Minonex.CP.Lib.Pages
{
	/// <summary>
	/// The control panel's page layout: the banner and the top navigation across the
	/// top, a left column (login information, favorites and the task boxes of the
	/// role's menu) beside the content, and a footer. A part that is made invisible
	/// takes no room.
	/// </summary>
	public class TwoColumnPageFrame : WebControl, IBasePageFrame
	{
		private Panel m_Banner = new Panel();
		private Panel m_TopNavigation = new Panel();
		private Panel m_TopNavigationFiller = new Panel();
		private Panel m_Left = new Panel();
		private Panel m_Login = new Panel();
		private Panel m_Favorites = new Panel();
		private Panel m_TaskBoxes = new Panel();
		private Panel m_Content = new Panel();
		private Panel m_Footer = new Panel();

		/// <summary>
		/// Kept so OnPreRender can hide each cell, or its row through Parent, since the panels
		/// alone would leave empty rows.
		/// </summary>
		private TableCell m_BannerCell;
		private TableCell m_TopNavigationCell;
		private TableCell m_LeftCell;
		private TableCell m_ContentCell;
		private TableCell m_FooterCell;

		public TwoColumnPageFrame()
		{
			ID = "frame";
			m_Banner.CssClass = "banner";
			m_TopNavigation.CssClass = "topNavigation";
			m_TopNavigationFiller.CssClass = "topNavigation-filler";
			m_Left.CssClass = "leftColumn";
			m_Login.CssClass = "loginInfo";
			m_Favorites.CssClass = "favorites";
			m_TaskBoxes.CssClass = "taskBoxes";
			m_Content.CssClass = "content";
			m_Footer.CssClass = "footer";

			m_Left.Controls.Add(m_Login);
			m_Left.Controls.Add(m_Favorites);
			m_Left.Controls.Add(m_TaskBoxes);

			Table table = new Table();
			table.Width = Unit.Percentage(100);
			table.CellPadding = 0;
			table.CellSpacing = 0;

			m_BannerCell = AddRow(table, m_Banner, 2);
			m_TopNavigationCell = AddRow(table, m_TopNavigation, 2);
			// The filler shares the navigation cell, so the row stays visible while either the
			// navigation or the filler is shown.
			m_TopNavigationCell.Controls.Add(m_TopNavigationFiller);

			TableRow middle = new TableRow();
			table.Rows.Add(middle);
			m_LeftCell = new TableCell();
			m_LeftCell.VerticalAlign = VerticalAlign.Top;
			m_LeftCell.CssClass = "leftColumn-cell";
			m_LeftCell.Controls.Add(m_Left);
			middle.Cells.Add(m_LeftCell);
			m_ContentCell = new TableCell();
			m_ContentCell.VerticalAlign = VerticalAlign.Top;
			m_ContentCell.CssClass = "content-cell";
			m_ContentCell.Controls.Add(m_Content);
			middle.Cells.Add(m_ContentCell);

			m_FooterCell = AddRow(table, m_Footer, 2);
			Controls.Add(table);
		}

		/// <summary>
		/// Adds a row holding one cell that spans the given columns (2 here, matching the middle
		/// row's two cells) and returns the cell.
		/// </summary>
		private static TableCell AddRow(Table table, Control part, int columns)
		{
			TableRow row = new TableRow();
			table.Rows.Add(row);
			TableCell cell = new TableCell();
			cell.ColumnSpan = columns;
			cell.Controls.Add(part);
			row.Cells.Add(cell);
			return cell;
		}

		public Panel Banner
		{
			get { return m_Banner; }
		}

		public Panel TopNavigation
		{
			get { return m_TopNavigation; }
		}

		public Panel TopNavigationFiller
		{
			get { return m_TopNavigationFiller; }
		}

		public Panel Left
		{
			get { return m_Left; }
		}

		public Panel Login
		{
			get { return m_Login; }
		}

		public Panel Favorites
		{
			get { return m_Favorites; }
		}

		public Panel TaskBoxes
		{
			get { return m_TaskBoxes; }
		}

		public Panel Content
		{
			get { return m_Content; }
		}

		public Panel Footer
		{
			get { return m_Footer; }
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			// Full-width parts hide their whole row, while the middle parts hide only their own
			// cell.
			m_BannerCell.Parent.Visible = m_Banner.Visible;
			m_TopNavigationCell.Parent.Visible = m_TopNavigation.Visible || m_TopNavigationFiller.Visible;
			m_LeftCell.Visible = m_Left.Visible;
			m_ContentCell.Visible = m_Content.Visible;
			m_FooterCell.Parent.Visible = m_Footer.Visible;
			// A hidden left column lets the content span both columns, and a hidden content does
			// the same for the left cell.
			if (!m_Left.Visible)
				m_ContentCell.ColumnSpan = 2;
			if (!m_Content.Visible)
				m_LeftCell.ColumnSpan = 2;
		}

		/// <summary>
		/// Skips WebControl's own Render, so no wrapping tag of the frame is written, only the
		/// table.
		/// </summary>
		protected override void Render(HtmlTextWriter writer)
		{
			RenderChildren(writer);
		}
	}
}
