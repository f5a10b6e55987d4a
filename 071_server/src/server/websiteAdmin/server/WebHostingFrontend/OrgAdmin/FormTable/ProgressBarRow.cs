/*
 * Provides a table row with an optional caption on the left and a progress bar on the right. At
 * prerender, an empty caption hides the left cell and lets the bar span both columns. A non-empty
 * caption gets a " used/total" figure appended below it. The bar is reached through the
 * ProgressBar property.
 */
using LanmeFen.UI.Controls;
using ProgressBar = Minonex.CP.Lib.Controls.ProgressBar;
using System.Web.UI.WebControls;
using System;
using System.Web.UI;

namespace Minonex.Services.WebHosting.Frontend.OrgAdmin
{
    internal class ProgressBarRow : TableRow, INamingContainer
    {
		public ProgressBarRow () : this ("") {}

		public ProgressBarRow(string leftText) : this (leftText, null) {}

        private string _leftText = "";

		public ProgressBarRow(string leftText, string rowID)
		{
			_leftText = leftText;
			if (null != rowID)
				ID = rowID;

        }
        
        protected override void CreateChildControls()
        {
            _leftCell = new TableCell();
            this.Cells.Add(_leftCell);
            string text = _leftText == "" ? "" : _leftText + ":";
            _leftLabel = new EncLabel(text, "subhead");
            _leftCell.Controls.Add(_leftLabel);            
            _rightCell = new TableCell();
            this.Cells.Add(_rightCell);
            _pb = new ProgressBar();
            _rightCell.Controls.Add(_pb);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender (e);
            // The label text is "" only when the caption given was empty.
            if (_leftLabel.Text == "")
            {
                _leftCell.Visible = false;
                _rightCell.ColumnSpan = 2;
            }
            else
            {
                // With Used 40 and Total 100 this appends " 40/100" in the left cell.
                string l = string.Format(" {0}/{1}", _pb.Used, _pb.Total);
                _leftCell.Controls.Add(new EncLabel(l, "text-normal"));
            }          
        }

        public virtual ProgressBar ProgressBar
        {
            // Ensures the cells exist, so callers can set Used and Total before prerender reads
            // them.
            get { EnsureChildControls(); return _pb; }
        }



        private EncLabel _leftLabel;
        private TableCell _leftCell;
        private TableCell _rightCell;
        private ProgressBar _pb;
    }
}
