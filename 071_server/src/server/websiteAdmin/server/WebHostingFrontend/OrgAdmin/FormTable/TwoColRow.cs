/*
 * Provides a label row whose right cell holds a plain value label. SetValues fills many such rows
 * by control ID.
 */
using LanmeFen.UI.Controls;
using System.Web.UI.WebControls;
using System.Collections;

namespace Minonex.Services.WebHosting.Frontend.OrgAdmin
{
    internal class TwoColRow : LabelRow
    {
        public TwoColRow( ) : base("") {}

        public TwoColRow(string leftText) : base (leftText, null) {}

        public TwoColRow (string leftText, string rowID)
			: base (leftText, rowID)
		{

        }

        protected override void CreateRightCellControls(TableCell cell)
        {
            _rightLabel = new EncLabel("", "text-normal");
            cell.Controls.Add(_rightLabel);
        }


        public virtual EncLabel RightLabel
        {
            get { EnsureChildControls(); return _rightLabel; }
        }

        /// <summary>
        /// Each key must be the ID of a TwoColRow found under parent, and each value becomes its
        /// right label text. For example, { "usedRow": "5" } sets that row's value to "5".
        /// </summary>
        public static void SetValues(WebControl parent, IDictionary values)
        {
            IDictionaryEnumerator e = values.GetEnumerator();
            while (e.MoveNext())
            {
                TwoColRow tr = parent.FindControl(e.Key as string) as TwoColRow;
                tr.RightLabel.Text = e.Value as string;
            }
        }

        private EncLabel _rightLabel;
    }
}
