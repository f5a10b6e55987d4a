/*
 * Draws a grid of option labels, each preceded by a checked or unchecked image taken from its
 * boolean value. The options come from a SortedList kept in ViewState, so they appear in key
 * order. Rows are built at prerender: cells fill ColumnCount columns left to right, and the last
 * row is padded with blank cells. Each cell gets an equal share of the width.
 */
using System;
using System.Collections;
using System.Web.UI;
using System.Web.UI.WebControls;

using Minonex.CP.Lib;

using LanmeFen.UI.Controls;
using LanmeFen.UI;

namespace Minonex.Services.WebHosting.Frontend.OrgAdmin
{
	internal class OptionsTable : Table, INamingContainer
	{
        /// <summary>
        /// Sets the defaults of a full-width, single-column table and the standard check images.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit (e);
            Width  = Unit.Percentage(100);
            ColumnCount = 1;
            ImageOn = Globals.ImagePath + "/check.gif";
            ImageOff = Globals.ImagePath + "/notchecked.gif";
            EnableViewState = true;
        }

		protected override void OnPreRender(EventArgs ev)
		{
			// index is the position within the current row, and a new row starts each time it
			// wraps to 0. For example, 5 fields and 2 columns give rows of 2, 2 and 1 cells.
			int index = 0;
            IDictionaryEnumerator enumerator = Fields.GetEnumerator();
            TableRow tr = null;
			while (enumerator.MoveNext())
			{
				if (index == 0)
				{
					tr = new TableRow();
					Rows.Add(tr);
				}
                
                TableCell td = CreateCell();
                tr.Cells.Add(td);
                Image i = new Image();
                // Each Fields value must be a boxed bool.
                i.ImageUrl = (bool)enumerator.Value ? ImageOn : ImageOff;
                // When the chosen image URL is empty, no image or spacer is added, only the label.
                if (i.ImageUrl != string.Empty)
                {
                    td.Controls.Add(i);
                    td.Controls.Add(HtmlUtil.nbsp());
                }
                td.Controls.Add(new EncLabel(enumerator.Key.ToString(), "subhead"));                    
				index = ((index + 1) % ColumnCount);
			}
            // In the 5-field, 2-column example, the last row gets 2 - 1 = 1 blank cell.
            if (null != tr)
            {
                // add blank cells
                int missing = ColumnCount - tr.Cells.Count;
                for (int j = 0; j < missing; j++)
                {
                    TableCell td = CreateCell();
                    tr.Cells.Add(td);
                    td.Controls.Add(HtmlUtil.nbsp());
                }
            }
            base.OnPreRender(ev);
		}

        private TableCell CreateCell()
        {
            TableCell tc = new TableCell();
            tc.CssClass = "tableContent-rightColumn";
            tc.Style.Add("nowrap", "nowrap");
            // For example, 3 columns give each cell 33.33 percent; a non-positive count falls back
            // to 100.
            double p = ColumnCount > 0 ? 100.0/ColumnCount : 100.0;
            tc.Width = Unit.Percentage(p);
            return tc;
        }

        public int ColumnCount
        {
            get { return (int)ViewState["ColumnCount"]; }
            set { ViewState["ColumnCount"] = value; }
        }

        /// <summary>
        /// A sortedList containing the Text and State of each Option item
        /// </summary>
        public SortedList Fields
        {
            get { 
                // The first read of an empty ViewState stores a new list, so the entries that
                // callers add are persisted.
                SortedList list = ViewState["OptionsFields"] as SortedList;
                if (null == list)
                    ViewState["OptionsFields"] = list = new SortedList();
                return list;
            }
            set { ViewState["OptionsFields"] = value; }
        }

        public string ImageOn
        {
            get { return ViewState["ImageOn"] as string; }
            set { ViewState["ImageOn"] = value; }
        }

        public string ImageOff
        {
            get { return ViewState["ImageOff"] as string; }
            set { ViewState["ImageOff"] = value; }
        }
	}
}
