namespace LanmeFen.UI.Controls
{
    using System;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using LanmeFen.UI;
    using LanmeFen.UI.I18N;
    using LanmeFen.UI.Controls;

    /// <summary>
    /// EmbeddedHelp type.
    /// </summary>
    public class EmbeddedHelp : WebControl ,INamingContainer
    {
        private ShowHideButton button;
        private HelpMessageControl HelpMessageControl;


        /// <summary>
        /// EmbeddedHelp constructor.
        /// </summary>
        public EmbeddedHelp()
        {
            button = new ShowHideButton();
            HelpMessageControl = CreateHelpMessageControl();
            button.ControlToHandle = HelpMessageControl;
        }

        /// <summary>
        /// Set the cssClass for the ShowHide Button and the Help Message Control.
        /// <param name="ButtonCss">css class for Show Hide Button.</param>
        /// <param name="HelpMessageCss">css class for Help Message Control.</param>
        /// </summary>
        public void SetCssClass(string ButtonCss, string HelpMessageCss)
        {
            button.ShowClass = ButtonCss;
            button.HideClass = ButtonCss;

            HelpMessageControl.SetCssClass(HelpMessageCss);
        }

        /// <summary>
        /// Set the help string for the embedded Help Message Control.
        /// <param name="HelpMessageString">help message string.</param>
        /// </summary>
        public void SetHelpMessageString(string HelpMessageString)
        {
            HelpMessageControl.SetHelpMessageString(HelpMessageString);
        }

        /// <summary>
        /// The help button.
        /// </summary>
        public ShowHideButton HelpButton
        {
            get { return button; }
            set { button = value; }
        }

        /// <summary>
        /// The help message control.
        /// </summary>
        public HelpMessageControl Message
        {
            get { return HelpMessageControl; }
            set { HelpMessageControl = value; }
        }

        /// <summary>
        /// Create a message control for the help button.
        /// </summary>
        private HelpMessageControl CreateHelpMessageControl()
        {
            return new HelpMessageControl(button);
        }

        /// <summary>
        /// Write css classes to the composite type.
        /// </summary>
        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
        }

        /// <summary>
        /// Add child controls to the composite type.
        /// </summary>
        protected override void CreateChildControls()
        {
            Controls.Add(button);
            Controls.Add(HelpMessageControl);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            HelpMessageControl.Style["display"] = "none";
        }
    }

    /// <summary>
    /// HelpMessageControl is a table with one Row.
    /// This row will contains one cell with the help
    /// message alignment.
    /// </summary>
    public class HelpMessageControl : System.Web.UI.WebControls.Table
    {
        private ShowHideButton button;
        private TableCell embeddedHelpCell;
        private string HelpMessageString = "";

        /// <summary>
        /// The HelpMessageControl constructor.
        /// <param name="button">the Help Button.</param>
        /// </summary>
        public HelpMessageControl(ShowHideButton button)
            : base()
        {
            this.button = button;

            TableRow embeddedRow = new TableRow();
            this.Rows.Add(embeddedRow);

            embeddedHelpCell = new TableCell();
            embeddedHelpCell.CssClass = "embededHelp";
            embeddedRow.Cells.Add(embeddedHelpCell);
        }

        /// <summary>
        /// Set CSS class for the Help Message.
        /// <param name="CssClass">CssClass.</param>
        /// </summary>
        public void SetCssClass(string CssClass)
        {
            this.CssClass = CssClass;
        }

        /// <summary>
        /// Set the help message.
        /// <param name="HelpMessageString">the message for help.</param>
        /// </summary>
        public void SetHelpMessageString(string HelpMessageString)
        {
            this.HelpMessageString = HelpMessageString;
        }

        /// <summary>
        /// Write css classes for the control.
        /// </summary>
        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
            writer.AddAttribute(HtmlTextWriterAttribute.Id, this.ClientID);
            if (this.CssClass != String.Empty)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Class,
                    this.CssClass);
            }
        }

        /// <summary>
        /// Create child controls for this table.
        /// </summary>
        protected override void CreateChildControls()
        {
            embeddedHelpCell.Controls.Add(new EncLabel(HelpMessageString));

            if (button != null)
            {
                string close = HtmlUtil.Encode(_("MSGID_2C515F21"));               
                string openCloseButtonHtml = String.Format(
                    "<span class=\"float-right\"><a href=\"{0}\">{1}</a></span>", 
                    button.GetHideHyperlink, close);
                embeddedHelpCell.Controls.Add(new LiteralControl(openCloseButtonHtml));
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            this.Style["display"] = "none";
        }

        public string _(string str) { return GlobalStrings.GetString(str); }
    }
    
    /// <summary>
    /// HelpMessageRow is a row with a table cell.
    /// Table cell contains a help message and
    /// a close span button.
    /// </summary>
    public class HelpMessageRow : TableRow
    {
        public ShowHideButton ControlButton;
        private TableCell _cell;
        public string Message = "";

        public HelpMessageRow()
            : base()
        {
            _cell = new TableCell();
            _cell.CssClass = "tableContent-embedded-help";
            this.Cells.Add(_cell);
        }

        public HelpMessageRow(ShowHideButton button) : this()
        {
            ControlButton = button;
        }


        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);

            if (this.ClientID != null && this.ClientID != String.Empty)
                writer.AddAttribute(HtmlTextWriterAttribute.Id, this.ClientID);

            if (this.CssClass != String.Empty)
                writer.AddAttribute(HtmlTextWriterAttribute.Class,
                    this.CssClass);
        }

        protected override void CreateChildControls()
        {
            _cell.Controls.Add(new EncLabel(Message));

            if (ControlButton != null)
            {
                string close = HtmlUtil.Encode(_("MSGID_2C515F21"));                
                string openCloseButtonHtml = 
                    String.Format("<span class=\"float-right\"><a href=\"{0}\">{1}</a></span>", 
                        ControlButton.GetHideHyperlink, close);
                _cell.Controls.Add(new LiteralControl(openCloseButtonHtml));
            }
        }

        public string _(string str) { return GlobalStrings.GetString(str); }
    }
}
