/*
 * Provides a two-column row whose value label floats to the right.
 */
using LanmeFen.UI.Controls;

using System.Web.UI.WebControls;

namespace Minonex.Services.WebHosting.Frontend.OrgAdmin
{
    internal class RightAlignTwoColRow : TwoColRow
    {
        public RightAlignTwoColRow() : base() {}

        public RightAlignTwoColRow(string leftText) : base (leftText) {}

        public RightAlignTwoColRow (string leftText, string rowID)
            : base (leftText, rowID) {}

        protected override void CreateChildControls()
        {
            base.CreateChildControls ();
            // The base call runs first, so the right label already exists when its class is
            // replaced.
            RightLabel.CssClass = "float-right text-normal";
        }
    }
}
