/*
 * Shows the log page for the site. On the first load, Page_Load asks the backend for a log URL. If
 * the URL is empty, the site's configured URL is shown in a ViewLogForm. Otherwise the browser is
 * redirected through a frame path, with styling, culture, admin name and file manager parameters
 * added to the URL. The form is created only in RenderForm, so it must exist before Page_Load uses
 * it.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Minonex.CP.Lib;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using Minonex.Services;
using Minonex.WVH;

namespace Minonex.Services.w3svc
{
	/// <summary>
	/// Summary description for w3svc_viewlogs.
	/// </summary>
	public class w3svc_viewlogs : W3svcOrgAdminPage
	{
		private ViewLogForm viewlogform;
		private void Page_Load(object sender, System.EventArgs e)
		{
			if(!Page.IsPostBack)
			{
				EnsureChildControls();
				string LogFileURL = "";
				try
				{
					// If this throws, the error is shown and LogFileURL stays "", so the next test
					// still loads the form with the configured URL. A null result skips both
					// branches, so nothing is loaded and nothing is redirected.
					LogFileURL = VSCBackend.GetLogFileURL();
				}
				catch (Exception err)
				{
					SetErrorMessage (err.Message, err);
				}

				if(LogFileURL != null && LogFileURL == ""){
				
					viewlogform.LoadData (this.VSCBackend.Config.URL);
				}
			
				else if(LogFileURL != null && LogFileURL != "")
				{
					string userName = "";
					{
						string fileContent;
						SiteInfo siteInfo = Globals.WorkingSiteInfo();
						userName = siteInfo.Site.AdminUserName;
						string[] files = new string[1];
						string strCulture=System.Globalization.CultureInfo.CurrentUICulture.Name;
						fileContent = BrandingHelper.getInstance().GetBrandingFile (files, "OrganizationCss");
						int strTemp1 = fileContent.LastIndexOf ('/');
						// The first 18 characters of the branding value are dropped, and the rest
						// is passed as CSSFile.
						fileContent = fileContent.Remove (0, 18);
						LogFileURL = LogFileURL + "&CSSFile=" + fileContent;
						LogFileURL = LogFileURL + "&FileManagerAction=FOLDEROP";
						LogFileURL = LogFileURL + "&FolderOperations=UPLOAD";
						// This is the name of the current UI culture, for example "en-US".
						LogFileURL +="&culture="+strCulture;
						LogFileURL +="&orgadmin="+userName;
						// The remaining parameters are sent with empty values.
						LogFileURL = LogFileURL + "&FullPath=";
						LogFileURL = LogFileURL + "&StatusBar_Message_Error=";
						LogFileURL = LogFileURL + "&StatusBar_Message_Warning=";
						LogFileURL = LogFileURL + "&StatusBar_Message_Succes=";
					}

					string urlTemp = Globals.GetFramePath  (LogFileURL);
					// Passing false lets the page finish its lifecycle instead of ending the
					// response at once.
					Response.Redirect (urlTemp,false);

				}
			}
		}
		public override void RenderForm()
		{
			Html html = new Html () ;
			viewlogform = new ViewLogForm ();
			viewlogform.Title = _("MSGID_WVH_1C8608DE")/*View Log*/;
			viewlogform.HasButtons = false;
			html+= viewlogform;
			SetHtml (html);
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
			this.ID="w3svc_viewlogs";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
