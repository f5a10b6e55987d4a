/*
 * Username form row whose length limit is set from the short name's length, with extra checks on
 * the entered text plus a regular-expression validator.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using LanmeFen.UI.FormTable;
using Minonex.WVH;


namespace Minonex.CP.common.widgets
{
	/// <summary>
	/// UserIdentifierRow
	/// </summary>
	public class UserIdentifierRow : UsernameRow
	{

        public UserIdentifierRow(string id, string label, FormTableFlags flags, int shortnameLength) : base(id, label, flags)
		{
            // The limit is whatever remains of 19 characters after the short name: a short name of
            // 5 allows 14.
            allowedLength = 19 - shortnameLength;
		}

        public override void CreateRightEditColumn(TableCell cell)
		{
			base.CreateRightEditColumn (cell);
            ((TextBox)m_dataControl).MaxLength = allowedLength;
		}

        protected override void AddValidators(TableCell cell, System.Web.UI.Control text_control)
        {
            // These checks read the text box's value at the moment validators are added. They
            // throw ValidationUsernameException before any validator is attached if the text is
            // longer than allowedLength or starts with a dot.
            int length = ((TextBox)m_dataControl).Text.Length;
            if (length > allowedLength)
            {
                throw new ValidationUsernameException();
            }

            if (((TextBox)m_dataControl).Text.StartsWith("."))
            {
                throw new ValidationUsernameException();
            }
			// Same character set as ShortNameRow: letters, digits, hyphen, underscore and dot.
			string userNameValidRegEx= "[a-zA-Z0-9-_.]+";//keep in sync with web/common/check_localusernameformat.py
			base.AddValidators (cell, text_control);
			
			string sFailureMessage= _("MSGID_11BC3292");
			RegexValidator v= new RegexValidator (text_control, userNameValidRegEx, sFailureMessage);
			v.ValidationExpression= userNameValidRegEx;
			cell.Controls.Add (v);
		}

        private int allowedLength;
	}
}
