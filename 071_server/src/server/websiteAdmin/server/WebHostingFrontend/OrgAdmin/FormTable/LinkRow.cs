/*
 * Provides a single-cell table row holding one hyperlink built from text, a URL and an optional
 * target. Right alignment floats the link in a padded span. Left alignment puts three non-breaking
 * spaces before it. Link exposes the hyperlink so subclasses can change it after creation.
 */
using LanmeFen.UI.Controls;
using System.Web.UI.WebControls;
using LanmeFen.UI;
using System.Web.UI;

namespace Minonex.Services.WebHosting.Frontend.OrgAdmin
{
    internal class LinkRow : TableRow
    {
		public LinkRow () : this("", "") {}

		public LinkRow(string text, string navigateUrl) : this (text, navigateUrl, null) {}

        protected string _text = "";
        protected string _navigateUrl = "";
        protected string _target = null;
        
        public LinkRow (string text, string navigateUrl, string target)
		{
			_text = text;
			_navigateUrl = navigateUrl;
            _target = target;
            // Alignment is read only when the child controls are created, so a caller can switch
            // it to Right after construction.
            HorizontalAlign = HorizontalAlign.Left;
        }

        protected override void CreateChildControls()
        {
            TableCell tc = new TableCell();
            this.Cells.Add(tc);
            _link = new HyperLink();
            _link.CssClass = "text-normal";
			_link.Text = _text;
			_link.NavigateUrl = _navigateUrl;
			_link.Target = _target;
            // For Right, the link goes inside an opening and closing span, followed by three
            // spaces; otherwise three spaces come before the link.
            if (HorizontalAlign == HorizontalAlign.Right)
            {
                tc.Controls.Add(new LiteralControl("<span style=\"float:right;padding-right:1em;padding-top:4px\">"));
            }
            else
            {
                tc.Controls.Add(HtmlUtil.nbsp(3));
            }            
            tc.Controls.Add(_link);
            if (HorizontalAlign == HorizontalAlign.Right)
            {
                tc.Controls.Add(new LiteralControl("</span>"));
                tc.Controls.Add(HtmlUtil.nbsp(3));
            }
        }

        /// <summary>
        /// Ensures creation first, so values set through Link replace the ones copied from the
        /// fields.
        /// </summary>
        public HyperLink Link
        {
            get
            {
                EnsureChildControls();
                return _link;
            }
        }        

        private HyperLink _link;
	}
}
