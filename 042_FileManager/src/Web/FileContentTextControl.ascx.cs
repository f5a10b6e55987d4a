/*
 * A user control that shows a file's text in a text box with a save button, inside the FMWeb page
 * whose session (SID) it reads. The constructor connects to the remote interface; if that fails,
 * it records an error message and sets the Redirect flag instead of throwing. Page_Load turns off
 * saving for .log files on the first load of a visible control, and on every load it writes the
 * domain and the requested path into the host page's label. OnFileEdited raises FileEdited for
 * subscribers.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

#endregion

namespace Minonex.Services.FileManager
{
    /// <summary>
    ///		Summary description for FileContent.
    /// </summary>
    public partial class FileContentTextControl : System.Web.UI.UserControl
    {

        #region delegates

        /// <summary>
        /// The handler takes no arguments and is invoked only through OnFileEdited.
        /// </summary>
        public event FileEditedEventHandler FileEdited;

        #endregion

        #region Remoting

        private Minonex.Remoting.FileManager.FileManagerRemoteInterface mRemoteObject;

        #endregion

        #region Protected Members

        protected System.Web.UI.WebControls.Button SaveButton;
        protected System.Web.UI.WebControls.TextBox FileContent;
        /// <summary>
        /// The status fields start as NULL and null messages. In the code here, only the error
        /// message is set, and only by the constructor.
        /// </summary>
        protected StatusCode StatusBar_Code = StatusCode.NULL;
        protected string StatusBar_Message_Warning = null;
        protected string StatusBar_Message_Error = null;
        protected string StatusBar_Message_Succes = null;
        protected bool Redirect = false;

        #endregion

        #region Constructor / Destructors
        #region Localization Functions

        /// <summary>
        /// This looks up the localized text for a message id through GlobalStrings.
        /// </summary>
        public static string _(string str)
        {
            return LanmeFen.UI.I18N.GlobalStrings.GetString(str);
        }
        #endregion

        /// <summary>
        /// If the connection fails, mRemoteObject stays null; the failure is kept in
        /// StatusBar_Message_Error and Redirect for later handling rather than thrown.
        /// </summary>
        public FileContentTextControl()
        {
            try
            {
                //connect to remoting interface
                mRemoteObject = FMWeb.GetRemoteInterface();
            }
            catch(Exception)
            {
                StatusBar_Message_Error = _("MSGID_WVH_2AB3DD48");
                Redirect = true;
            }
        }

        #endregion

        #region Public Methods

        public void DisableButtons()
        {
            SaveButton.Enabled = false;
        }

        public void EnableButtons()
        {
            SaveButton.Enabled = true;
        }

        public void DisableTextBox()
        {
            FileContent.Enabled = false;
        }

        public void EnableTextBox()
        {
            FileContent.Enabled = true;
        }

        #endregion

        #region Web Page EventHandlers

        private void Page_Load(object sender, System.EventArgs e)
        {
            //Localization
            InitL18NStrings();
            // Put user code to initialize the page here
            if(this.IsPostBack == false & this.Visible == true)  //important for live scenario
            {
                // The check ignores case, so "trace.LOG" gives ".LOG", which becomes ".log" and
                // disables saving. A null FMCurrFile gives a null extension, which the null check
                // skips.
                string fileextension = System.IO.Path.GetExtension(((FMWeb)this.Page).SID.FMCurrFile);
                if(fileextension != null && ".log" == fileextension.ToLower())
                {
                    DisableButtons();
                }
            }

            ((FMWeb)this.Page).CurrentFileFolder.Text = ((FMWeb)this.Page).SID.ParentDomain.DomainName + " : " + Request.QueryString["target"] + Request.QueryString["file"];
        }

        #endregion

        #region Web Public Properties

        /// <summary>
        /// Text reads and writes the text box contents directly.
        /// </summary>
        public string Text
        {
            get
            {
                return FileContent.Text;
            }
            set
            {
                FileContent.Text = value;
            }
        }

        #endregion

        #region Web Form Designer generated code

        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SaveButton.Click += new System.EventHandler(this.SaveButton_Click);
            this.Load += new System.EventHandler(this.Page_Load);
        }

        #endregion

        #region Helper Functions


        private string GetCurrentDirectory()
        {
            string target = null;
            // The session's current directory wins when it is not empty. Otherwise the target
            // query value is used, or the root "\" if there is none.
            if(((FMWeb)this.Page).SID.FMCurrDir == "")
            {
                if(Request.QueryString ["target"] != null)
                {
                    target = Request.QueryString ["target"].ToString();
                }
                else
                {
                    target = @"\";
                }
            }
            else
            {
                target = ((FMWeb)this.Page).SID.FMCurrDir;
            }
            return target;
        }

        #endregion

        #region On Fire Events

        protected virtual void OnFileEdited()
        {
            // The null check keeps the raise from failing when no handler is attached.
            if(FileEdited != null)
                FileEdited();
        }
        #endregion

        #region L18N
        /// <summary>
        /// This is called at the start of every Page_Load and currently sets nothing.
        /// </summary>
        public void InitL18NStrings()
        {
        }

        #endregion

    }


}
