/*
 * Defines a form with a single text area row keyed "messageData", whose text is supplied after
 * construction. OnInit adds the row and LoadData sets its value through the same key, so the two
 * keys must stay identical.
 */
namespace Minonex.Services.Urchin {
    using System;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    using System.Collections;
	
    using LanmeFen.UI;
    using Minonex.CP.Lib.UI.PageControls;
    using LanmeFen.UI.FormTable;
	
    /// <summary>
    ///	Constructs the form object.
    /// </summary>
    public class UrchinReportForm : FormTable {
        protected override void OnInit(EventArgs e) {
            TextAreaRow messageRow = new TextAreaRow("messageData", _("MSGID_URCHIN4_19E2D366"));
            messageRow.AddStyle = FormTableRowStyle.SupportStart;
            // Encoding is off so that the HTML built by ViewUrchinReport renders as markup rather
            // than as literal text.
            messageRow.EncodeHtml = false ;
            Rows.Add(messageRow);
        }

        public void LoadData(string reportData) {
            Hashtable props = new Hashtable();
            props.Add("messageData",reportData);
            SetFormProperties(props);
        }
    }
}
