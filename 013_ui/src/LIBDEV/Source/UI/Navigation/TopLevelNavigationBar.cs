/*
 * Panel that renders a one-row table of navigation links in place of its normal output. AddLink
 * stores each link under an id in insertion order and can mark it as selected. Render writes an
 * optional blank offset cell, a leading separator, and each link cell followed by a separator. Any
 * TableCell children added through AddCustomCell come last.
 */
namespace LanmeFen.UI.Navigation
{
    using System.Collections;
    using System.Collections.Specialized;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;

    public class TopLevelNavigationBar : System.Web.UI.WebControls.Panel
    {
        private struct LinkPair
        {
            public string Text;
            public string Url;

            public LinkPair(string txt, string url)
            {
                this.Text = txt;
                this.Url = url;
            }
        }
        /// <summary>
        /// Width of an empty leading cell; a zero value, the default, writes no cell.
        /// </summary>
        public Unit Offset;

        /// <summary>
        /// ListDictionary keeps insertion order, so links render in the order they were added;
        /// adding a duplicate id throws ArgumentException.
        /// </summary>
        private ListDictionary _items = new ListDictionary();
        private string _selected_item = "";
        private string _target = "";

        public void AddLink(string id, string text, string url)
        {
            this.AddLink(id, text, url, false);
        }

        public void AddLink(string id, string text, string url, bool selected)
        {
            this._items.Add(id, new LinkPair(text, url));
            if (selected)
            {
                // Only one id is remembered, so a later selected link replaces an earlier one.
                this._selected_item = id;
            }
        }

        public void AddLink(string id, string text, string url, bool selected, string target)
        {
            this._items.Add(id, new LinkPair(text, url));
            if (selected)
            {
                this._selected_item = id;
            }
            // There is one target for all links, so the last call to this overload sets the target
            // of every rendered link.
            this._target = target;
        }

        protected override void Render(HtmlTextWriter writer)
        {
            // Begin main div            
            writer.AddAttribute(HtmlTextWriterAttribute.Class, "navbar-background");
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            // Begin Table                        
            writer.AddAttribute(HtmlTextWriterAttribute.Class, "navbuttons");
            writer.AddAttribute(HtmlTextWriterAttribute.Border, "0");
            writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding, "0");
            writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "0");
            writer.RenderBeginTag(HtmlTextWriterTag.Table);
            writer.RenderBeginTag(HtmlTextWriterTag.Tr);

            // Hard-coded offset
            if (Offset.Value != 0)
            {
                // Offset.ToString gives, for example, "20px" for Unit.Pixel(20), and false writes
                // it without encoding.
                writer.AddAttribute(HtmlTextWriterAttribute.Width, Offset.ToString(), false);
                writer.RenderBeginTag(HtmlTextWriterTag.Td);
                writer.RenderEndTag();
            }
            // Begin first separator, since there is a first separator but no last separator.
            if (this._items.Count != 0)
            {
                // One separator goes before the first link and one after each link, so n links
                // produce n+1 separators; three links give four.
                this.RenderSeparator(writer);
            }
            IDictionaryEnumerator ie = this._items.GetEnumerator();
            while (ie.MoveNext())
            {
                bool selected = (this._selected_item == ((string)ie.Key));
                LinkPair p = (LinkPair)(ie.Value);
                // Begin navButton
                string navButtonCss = "navButton-off";
                if (selected)
                {
                    navButtonCss = "navButton-on";
                }

                writer.AddAttribute(HtmlTextWriterAttribute.Class, navButtonCss);
                writer.RenderBeginTag(HtmlTextWriterTag.Td);

                // Begin link
                writer.AddAttribute(HtmlTextWriterAttribute.Href, p.Url);
                // If no target was set, an empty target attribute is written.
                writer.AddAttribute(HtmlTextWriterAttribute.Target, this._target);
                writer.RenderBeginTag(HtmlTextWriterTag.A);
                writer.Write(HtmlUtil.Encode(p.Text));
                writer.RenderEndTag(); // End link
                writer.RenderEndTag(); // End navButton

                this.RenderSeparator(writer);
            }

            if (this.Controls.Count > 0)
            {
                foreach (Control c in this.Controls)
                {
                    // Only TableCell children are written here; other children added to the panel
                    // are not rendered.
                    if (c is TableCell)
                    {
                        c.RenderControl(writer);
                    }
                }
            }

            // End Table
            writer.RenderEndTag();
            // RenderEndTag closes the most recently opened tag, so the row, the table and the div
            // close in reverse order of opening.
            writer.RenderEndTag();
            // End main div
            writer.RenderEndTag();
        }

        protected virtual void RenderSeparator(HtmlTextWriter writer)
        {
            // Begin separator
            writer.RenderBeginTag(HtmlTextWriterTag.Td);
            // The class is added after the cell begins, so it applies to the inner div rather than
            // to the td.
            writer.AddAttribute(HtmlTextWriterAttribute.Class, "navbar-separator");
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            writer.RenderEndTag();
            writer.RenderEndTag(); // End separator
        }

        // Use this method to add custom Table Cell to the navigation bar.
        public TableCell AddCustomCell(TableCell td)
        {
            // Cells added here render inside the same row, after the separator that follows the
            // last link.
            this.Controls.Add(td);
            return td;
        }
    }
}
