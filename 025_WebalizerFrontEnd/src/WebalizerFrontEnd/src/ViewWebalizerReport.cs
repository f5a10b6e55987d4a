/*
 * Shows a page that asks the backend for the Webalizer user name and report URL. On success it
 * shows instructions with a link and a script that opens the report in a window named Webalizer;
 * on failure it shows an error block with the exception message. RenderForm picks the content and
 * creates the report form, and Page_Load fills that form on first load. A cancel command redirects
 * to the services list.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Minonex.CP.siteadmin;
using Minonex.CP.Lib;
using LanmeFen;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.I18N;
using Minonex.WVH.ServiceFrontendPlugin;

namespace Minonex.Services.Webalizer
{
	public class ViewWebalizerReport : Minonex.Services.Webalizer.WebalizerOrgAdminPage
	{
		private string siteName;
		private string url=null;
		private string user=null;
		/// <summary>
		/// An empty string means no error, and RenderForm tests against "" to choose the error
		/// layout.
		/// </summary>
		private string error="";
		private WebalizerReportForm WebalizerReportForm ;

		private string getDisplayContent(string url, string user){
			string result = "";
			result += _("MSGID_WVH_186572FD");
			result += "<br>";
			result += _("MSGID_WVH_2CB936CD");
			result += "<br><br>";
			result += _("MSGID_WVH_34C9065F");
			result +=" <b>\"" + user + "\" </b> ";
			result += _("MSGID_WVH_1EE099B0");
			result += "<br><br>";
			result += _("MSGID_WVH_1BD1D2DF");
			result += "<br>";
			result +="<a href=\"" + url + "\" TARGET=\"Webalizer\">" + url + "</a>";
			// The script opens the URL in the same named window that the link targets, so both
			// reuse one browser window.
			result += "<SCRIPT LANGUAGE=\"JavaScript\"> window.open(\"" + url + "\",\"Webalizer\");";
			result += "</SCRIPT>";
			return result;
		}

		private string getErrorContent(string message){
			string result = "<h3>";
			result += _("MSGID_WVH_29CBF70E");
			result += "</h3>";
			result += _("MSGID_WVH_186572FD");
			result += "<br>";
			result += _("MSGID_WVH_2CB936CD");
			result += "<br>";
			result += _("MSGID_WVH_17D60687");
			result += "<br>";
			result += _("MSGID_WVH_27A604E2");
			result += "<br>";
			result +="<i>" + message + "</i>";
			return result;
		}

		private new void Page_Load(object sender, System.EventArgs e)
		{
			siteName  = (string) Context.Session["SelectedSite"];

			if (!Page.IsPostBack)
			{
				this.EnsureChildControls();
				// The form exists only when RenderForm took the success path, so this null check
				// skips loading after an error.
				if (this.WebalizerReportForm != null) this.WebalizerReportForm.LoadData(getDisplayContent(url, user));
			}
		}

		private void Form_Action_Handler(Object sender, CommandEventArgs e)
		{

            switch(e.CommandName)
            {
                case "cancel":
			        Response.Redirect("../../services/list.aspx");
                    break;

                default:
                    break;
            }
        }

		public override void RenderForm()
		{
			try
			{
				user=VSCBackend.GetWebalizerUser();
				url=VSCBackend.GetWebalizerUrl();
			}
			catch (Exception ex)
			{
				// A failure in either call is kept as its message; if the user call throws, the
				// URL call is never made.
				error=ex.Message;
			}

			Html html = null;
			if(error!="")
				html = new Html(getErrorContent(error));
			else
			{
				html = new Html();
				WebalizerReportForm=new WebalizerReportForm();
				this.WebalizerReportForm.Title = _("MSGID_WVH_29CBF70E");
				// Set up the Help URL for the tabbed navigation
				this.HelpId = "wvh_about_Webalizer_reports";
				this.WebalizerReportForm.HasButtons = false;
		 		html += this.WebalizerReportForm;
			}
			this.SetHtml (html);
		}
		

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
			ID = "ViewUrchinReport";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
