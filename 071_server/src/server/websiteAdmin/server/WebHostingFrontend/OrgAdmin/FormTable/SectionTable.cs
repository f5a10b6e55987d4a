/*
 * Provides a full-width table that adds a title row on top at render time when a non-empty title
 * is set.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

using LanmeFen.UI.Controls;

namespace Minonex.Services.WebHosting.Frontend.OrgAdmin
{
	internal class SectionTable : Table
	{
        public string Title
        {
            get { return ViewState["Title"] as string; }
            set { ViewState["Title"] = value; }
        }

        /// <summary>
        /// The ViewState entry is unboxed directly; the OnInit default of 1 supplies a value.
        /// </summary>
        public int ColumnCount
        {
            get { return (int)ViewState["ColumnCount"]; }
            set { ViewState["ColumnCount"] = value; }
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit (e);
            Width  = Unit.Percentage(100);
            CellSpacing = 2;
            ColumnCount = 1;
        }

        /// <summary>
        /// The title row is inserted at index 0 just before output, and its cell spans ColumnCount
        /// columns. A null or empty Title adds nothing.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            if (null != Title && Title != string.Empty)
            {
                TableRow titleRow = new TableRow();
                Rows.AddAt(0, titleRow);
                TableCell titleCell = new TableCell();
                titleRow.Cells.Add(titleCell);
                titleCell.CssClass = "sub-header-a padding-header";
                titleCell.Width = Unit.Percentage(100);
                titleCell.ColumnSpan = ColumnCount;
                titleCell.Controls.Add(new EncLabel(Title, "header-stats"));
            }
			base.Render (writer);
        }
	}
}
