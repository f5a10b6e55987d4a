/*
 * Org admin entry point that sends the browser to the external file manager. On the first request
 * it asks the backend for the base URL and appends query parameters: the branding stylesheet, the
 * upload folder operation, the UI culture and the site's admin user name. It then redirects
 * through the frame path. Any failure instead renders an error message on the page.
 */
using System;
using Minonex.WVH;
using LanmeFen.WVH;
using LanmeFen;
using Minonex.CP.Lib;
using LanmeFen.UI;
using System.Globalization;
using System.Web.UI.WebControls;

namespace Minonex.Services.FileManager
{
	public class ViewFileFolder : FileManagerOrgAdminPage
	{
		string siteName;
		public ViewFileFolder()
		{
		}
		
		private void Page_Load(object sender, System.EventArgs e)
		{
			string checkingvar ="";
			// Read on every load, including postbacks; it is null if the session holds no selected
			// site.
			siteName = (string)Context.Session["SelectedSite"];
			
			if(!Page.IsPostBack)
			{
				EnsureChildControls();
				string redirectURL= null;
				string siteusername ="";
				
				string checkforpath="";
				SiteInfo SI = Globals.WorkingSiteInfo();
				siteusername = SI.Site.AdminUserName;
                string currentLanguage = CultureInfo.CurrentUICulture.Name;
				try
				{
					redirectURL = this.VSCBackend.GetFileManagerUrl();
					string FileManagerCSS;

				string[] helper = new string[1];
				FileManagerCSS=BrandingHelper.getInstance().GetBrandingFile(helper,"OrganizationCss");

				// Drops the first 18 characters of the branding file path and passes the rest as
				// CSSFile. A path shorter than 18 characters throws here and ends up in the catch.
				checkforpath = FileManagerCSS.Remove(0,18);
				redirectURL = redirectURL + "&CSSFile="+ checkforpath;
				redirectURL = redirectURL + "&FileManagerAction=FOLDEROP";
				redirectURL = redirectURL + "&FolderOperations=UPLOAD";
				redirectURL = redirectURL +"&culture="+ currentLanguage  ;
				redirectURL = redirectURL + "&orgadmin="+siteusername;
				// These parameters are sent with empty values.
				redirectURL = redirectURL + "&FullPath=";
				redirectURL = redirectURL + "&StatusBar_Message_Error=";
				redirectURL = redirectURL + "&StatusBar_Message_Warning=";
				redirectURL = redirectURL + "&StatusBar_Message_Succes=";
                Response.Redirect(Globals.GetFramePath(redirectURL),false);
				}
				catch(Exception Ex)
				{
					checkingvar = Ex.Message;
					SetHtml(new Html(_("Error: Can't redirect to File Manager. "+ checkingvar)));
				}
			}
		}
            private void Form_Action_Handler(object sender, CommandEventArgs e)
            {
                switch (e.CommandName)
                {
                    case "view":
                        break;
                case "cancel":
                    Response.Redirect("../../services/list.aspx");
                    break;
            }
        }
	
			protected override void OnInit(System.EventArgs e)
			{
				InitializeComponent();
				base.OnInit(e);
			}
	
			/// <summary>
			/// This call is required by the ASP.NET Web Form Designer.
			/// </summary>
			private void InitializeComponent()
			{
				ID = "ViewFileFolder";
				this.Load += new System.EventHandler(Page_Load);			
			}	
	}
}
