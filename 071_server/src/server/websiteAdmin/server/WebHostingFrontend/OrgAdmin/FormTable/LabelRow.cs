/*
 * Provides a two-cell table row with a bold caption on the left. Subclasses fill the right cell
 * through CreateRightCellControls. A rowID, when given, becomes the control ID.
 */
using LanmeFen.UI.Controls;

namespace Minonex.Services.WebHosting.Frontend.OrgAdmin
{
    internal class LabelRow : System.Web.UI.WebControls.TableRow
    {
        public LabelRow() : this("") { }

		public LabelRow(string leftText) : this (leftText, null) {}

        private string _leftText = "";

        public LabelRow (string leftText, string rowID)
		{
			_leftText = leftText;
			if (null != rowID)
				ID = rowID;
        }

        protected override void CreateChildControls()
        {
            System.Web.UI.WebControls.TableCell tc = new System.Web.UI.WebControls.TableCell();
            this.Cells.Add(tc);
            // A colon is added only to non-empty text, so "Name" becomes "Name:" and "" stays "".
            string text = _leftText == "" ? "" : _leftText + ":";
            _leftLabel = new EncLabel(text, "subhead");
            tc.Controls.Add(_leftLabel);            
            System.Web.UI.WebControls.TableCell tc_value = new System.Web.UI.WebControls.TableCell();
            // The hook fills the right cell before that cell is added to the row.
            CreateRightCellControls (tc_value);
            this.Cells.Add(tc_value);
        }

        protected virtual void CreateRightCellControls(System.Web.UI.WebControls.TableCell cell)
        {
        }

        /// <summary>
        /// Ensures the cells exist, so callers can reach the label before rendering.
        /// </summary>
        public virtual EncLabel LeftLabel
        {
            get { EnsureChildControls(); return _leftLabel; }
        }

        private EncLabel _leftLabel;
    }
}
