#region Using directives

using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

#endregion

namespace FMWeb
{
    /// <summary>
    /// Summary description for Error.
    /// </summary>
    public class Error : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.Label Message;

        #region Page_Load Events

        private void Page_Load(object sender, System.EventArgs e)
        {
            // Put user code to initialize the page here
            Message.Text =  _("MSGID_WVH_1AD56F70");
            Message.Font.Bold = true;
            Message.ForeColor = Color.Red;

            // Remove the FMWebError, so that the browser can connect back to FMWeb again
            this.Context.Session.Remove("FMWebError");

            InitL18NStrings();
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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }

        #endregion

        #region Localization Functions

        public static string _(string str)
        {
            return LanmeFen.UI.I18N.GlobalStrings.GetString(str);
        }

        public void InitL18NStrings()
        {
        }

        #endregion
    }
}
