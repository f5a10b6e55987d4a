/*
 * Text-box form row for a short name, capped at 14 characters and checked by a regular-expression
 * validator added after the base row's validators.
 */
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using LanmeFen.UI.FormTable;


namespace Minonex.CP.common.widgets
{
    public class ShortNameRow : TextBoxRow
	{
        public ShortNameRow(string id, string label)
            : this(id, label, (FormTableFlags)0)
        {
        }

        public ShortNameRow(string id, string label, FormTableFlags flags)
			: base (id, label, flags)
		{
		}

		public override void CreateRightEditColumn (TableCell cell)
		{
			base.CreateRightEditColumn (cell);
        	((TextBox)m_dataControl).MaxLength = 14;
		}

		protected override void AddValidators(TableCell cell, System.Web.UI.Control text_control)
		{
			// The class accepts letters, digits, hyphen, underscore and dot. A hyphen right after
			// a range or at the end of a class is literal.
			string shortNameValidRegEx= "[a-zA-Z0-9-_.-]+";//keep in sync with web/common/check_localusernameformat.py  , added "." for ps155136.

			base.AddValidators (cell, text_control);
			string sFailureMessage= _("MSGID_129F70B4");
			RegexValidator v= new RegexValidator (text_control, shortNameValidRegEx, sFailureMessage);
			v.ValidationExpression= shortNameValidRegEx;
			cell.Controls.Add (v);
		}
	}
}
