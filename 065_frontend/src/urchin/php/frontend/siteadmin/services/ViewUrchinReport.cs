/*
 * Shows an organization admin how to reach the Urchin reports. RenderForm fetches the user,
 * password and URL from the backend, then builds either an error page or a report form without
 * buttons. On the first load, Page_Load fills that form with HTML built from the same fields. Only
 * RenderForm sets these fields, so the form text depends on it having run before Page_Load reaches
 * LoadData.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;


using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using Minonex.CP.Lib.Pages;

namespace Minonex.Services.Urchin {
    /// <summary>
    /// Page that shows how to access the Urchin reports.
    /// </summary>
    public class ViewUrchinReport : UrchinOrgAdminPage {
        
        #region Web Form Designer generated code

        protected override void OnInit(EventArgs e) {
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
        private void InitializeComponent() {
            this.ID = "ViewUrchinReport";
            this.Load += new System.EventHandler(this.Page_Load);
        }

        #endregion

        private UrchinReportForm urchinReportForm;

        /// <summary>
        /// Set by RenderForm; until then url and user are null and password is empty.
        /// </summary>
        private string url = null;
        private string user = null;
        private string password = "";
        
        private void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                EnsureChildControls();
                // The null check skips loading when RenderForm took the error path or has not
                // created the form yet.
                if (urchinReportForm != null) urchinReportForm.LoadData(getDisplayContent(url, user, password));
            }
        }

        private void Form_Action_Handler(object sender, CommandEventArgs e)
        {
            switch (e.CommandName)
            {
                case "cancel":
                    Response.Redirect("../../services/list.aspx");
                    break;
                case "view":
					break;
            }
	    }   // end Form_Action_Handler()

        public override void RenderForm()
        {
            // An empty errMsg marks success. An exception from any of the three calls stops the
            // remaining ones, so the later fields keep their initial values.
            string errMsg = "";
            try
            {
                user = VSCBackend.GetUrchinUser();
                password = VSCBackend.GetUrchinPassword();
                url = VSCBackend.GetUrchinUrl();
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }

            Html html=null;

            if ("" != errMsg)
            {
                html = new Html(getErrorContent(errMsg));
            }
            else
            {
                html = new Html();
                urchinReportForm = new UrchinReportForm();
                HelpId = "wvh_about_urchin_reports";
                urchinReportForm.Title = "View Urchin Report";
                urchinReportForm.HasButtons = false;
                // The form is added to the page HTML here but only gets its text later, in
                // Page_Load.
                html += urchinReportForm;
            }

            SetHtml(html);
        }

        private string getDisplayContent(string url, string user, string password)
        {
			string syntax = "";
            syntax += _("MSGID_URCHIN4_1F0B70F1");
            syntax += "<br>";
            syntax += _("MSGID_URCHIN4_8F1A813");
            syntax += "<br>";
            syntax += _("MSGID_URCHIN4_BAE7A0E");
            syntax += "<br>";
            syntax += "<br>";
            syntax += _("MSGID_URCHIN4_191754F0");
			syntax += "<b>\"" + user + "\" </b>";
            syntax += _("MSGID_URCHIN4_27C26CA6");
            syntax += "<br><br>";
            syntax += _("MSGID_URCHIN4_28A2DF87");
			syntax += "<br><a href=\"http://" + url + "\" TARGET=\"urchin\">http://" + url + "</a>";
			syntax += "<SCRIPT LANGUAGE=\"JavaScript\"> window.open(\"http://" + url + "\",\"Urchin\");";
			syntax += "</SCRIPT>";
		
			return syntax;
		}

        /// <summary>
        /// Repeats the three introductory lines of the report view under a localized heading, then
        /// adds one more line and the exception message in italics.
        /// </summary>
        private string getErrorContent(string message)
        {
			string syntax = "<h3>";
			syntax += _("MSGID_URCHIN4_3778CE7E");
			syntax += "</h3>";
            syntax += _("MSGID_URCHIN4_1F0B70F1");
            syntax += "<br>";
            syntax += _("MSGID_URCHIN4_8F1A813");
            syntax += "<br>";
            syntax += _("MSGID_URCHIN4_BAE7A0E");
            syntax += "<br>";
            syntax += _("MSGID_URCHIN4_2F4A431C");
            syntax += "<br>";
            syntax += "<i>" + message + "</i>";

			return syntax;
		}
    }
}
