/*
 * Defines a form row for choosing how a scope's end IP is obtained: either typed into a text box
 * or generated. Its edit column holds two radio buttons in one group, the text box and two
 * validators. OnDataItem pushes an EndIPSelectionData into those controls, and GetDataItem reads
 * the choice and text back into a new one. The overview column is not supported and throws. The ID
 * and label properties must be set before the edit column is created, because
 * CreateRightEditColumn reads them to name and label the controls.
 */
using System;
using LanmeFen.UI;
using LanmeFen.UI.Controls;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using LanmeFen.UI.FormTable;
using Minonex.WVH;
using Microsoft.Web.UI.WebControls;

namespace Minonex.CP.ispadmin.ip_manager
{
    public class EndIPRow : LanmeFen.UI.FormTable.TextBoxRow
	{
        private HtmlInputRadioButton _rbUseEndIP;
        private HtmlInputRadioButton _rbGenerateEndIP;
        private TextBox _EndIP;
        private string  textboxLabel;
        private string  radioButtonLabel;
        private string  radioButtonID;
        private string  textboxID;

        public EndIPRow(string id, string label):base(id, label)
        {
        }

        public override void CreateRightOverviewColumn(TableCell cell)
        {
            throw new NotImplementedException (_("MSGID_C737396"));
        }

        public string TextboxLabel {
            get { return textboxLabel; }
            set { textboxLabel = value;}
        }

        public string RadioButtonLabel {
            get { return radioButtonLabel; }
            set { radioButtonLabel = value;}
        }

        public string TextboxID {
            get { return textboxID; }
            set { textboxID = value;}
        }

        public string RadioButtonID {
            get { return radioButtonID; }
            set { radioButtonID = value;}
        }

        public override void CreateRightEditColumn(TableCell cell)
        {
            base.CreateRightEditColumn(cell);
            // Whatever the base class put in the cell is discarded, so only the controls added
            // below are rendered.
            cell.Controls.Clear();

            _rbUseEndIP = new System.Web.UI.HtmlControls.HtmlInputRadioButton();
            // Both radio buttons get the name "RadioGroup" plus the row ID, so the browser treats
            // them as one group and lets only one be checked.
            _rbUseEndIP.Name = "RadioGroup" + this.ID;

            _rbUseEndIP.ID = radioButtonID;
            cell.Controls.Add(_rbUseEndIP);
            cell.Controls.Add(new LanmeFen.UI.Controls.EncLabel(textboxLabel));
            addHorizontalSpaces(cell,2);
            _EndIP               = new System.Web.UI.WebControls.TextBox();
            _EndIP.ID = textboxID;
            cell.Controls.Add(_EndIP);

            // The radio/text box validator is bound to the use-end-IP button and the text box, and
            // the IP validator is bound to the same text box. With Display set to None, the first
            // validator shows nothing inline in the cell.
            RadioButtonTextBoxValidator value_validator = new RadioButtonTextBoxValidator();
            IPAddressValidator ip_validator = new IPAddressValidator(_EndIP, _("MSGID_15A5D5C1"));
            value_validator.TextBoxControl         = _EndIP;
            value_validator.RadioButtonControl     = _rbUseEndIP;
            value_validator.ErrorMessage           = _("MSGID_D18C2E");;
            value_validator.Display                = ValidatorDisplay.None;
            
            cell.Controls.Add(value_validator);
            cell.Controls.Add(ip_validator);
            
            addVerticalSpaces(cell,2);
            _rbGenerateEndIP = new System.Web.UI.HtmlControls.HtmlInputRadioButton();
            _rbGenerateEndIP.Name = "RadioGroup" + this.ID;
            // The second button's ID is "bln" prefixed to RadioButtonID; for example,
            // RadioButtonID "useEnd" gives "blnuseEnd".
            _rbGenerateEndIP.ID = "bln" + radioButtonID;
            cell.Controls.Add(_rbGenerateEndIP);
            cell.Controls.Add(new LanmeFen.UI.Controls.EncLabel(radioButtonLabel));

        }

        protected void addHorizontalSpaces(Control c, int n)
        {
            for(int i = 0; i < n; i++)
            {
                c.Controls.Add(LanmeFen.UI.HtmlUtil.nbsp());
            }
        }

        protected void addVerticalSpaces(Control c, int n)
        {
            for(int i = 0; i < n; i++)
            {
                c.Controls.Add(LanmeFen.UI.HtmlUtil.Br ());
            }
        }

        /// <summary>
        /// Relies on the controls created in CreateRightEditColumn, so it must run after that
        /// method. When GenerateEndIP is set, the text box is emptied so that a stored EndIP is not
        /// shown for a generated address.
        /// </summary>
        protected override void OnDataItem(System.Object item)
        {
            EndIPSelectionData data = item as EndIPSelectionData;
            if( data.GenerateEndIP )
            {
                _rbUseEndIP.Checked = false;
                _rbGenerateEndIP.Checked = true;
                _EndIP.Text              = "";
            }
            else
            {
                _rbGenerateEndIP.Checked = false;
                _rbUseEndIP.Checked = true;
                _EndIP.Text              = data.EndIP;
            }
        }
    
        
        /// <summary>
        /// The generate choice is assumed whenever the use-end-IP button is not checked, including
        /// when neither button is checked. EndIP carries the text box content in both branches, so
        /// a consumer must check GenerateEndIP before using it.
        /// </summary>
        protected override object GetDataItem()
        {
            EndIPSelectionData data = new EndIPSelectionData();

            if(_rbUseEndIP.Checked)
            {
                data.GenerateEndIP = false;
                data.EndIP         = _EndIP.Text;
            }
            else
            {
                data.GenerateEndIP = true;
                data.EndIP         = _EndIP.Text;
            }

            return data;
        }

    }

   /// <summary>
   /// Holds the radio choice and the typed end IP. When GenerateEndIP is true, the EndIP text is
   /// not the chosen address.
   /// </summary>
   [Serializable]
   public class EndIPSelectionData
        {
            public bool   GenerateEndIP;
            public string EndIP;
        }
}
