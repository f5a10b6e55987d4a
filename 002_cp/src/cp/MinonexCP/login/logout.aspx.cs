using System;
using System.Web.UI;
using System.Web.Security;
using Minonex.WVH;
using LanmeFen.UI;
using Minonex.CP.Lib;

namespace Minonex.CP.login {
	public class Logout : Page {
		
		private void Page_Load(object sender, System.EventArgs e) {
			if (ConnectionManager.IsStackEmpty) {
				ConnectionManager.Logout();
				FormsAuthentication.SignOut();
				Response.Redirect(Globals.LoginPath, false);
				return;
			}

			// we need to delete the brandingFil on logout.
			BrandingHelper brandingHelper = BrandingHelper.getInstance();
			brandingHelper.deleteUserBrandingFile();
			
			ConnectionManager.CurrentProvEngine();
			
			string autoLoginReturnUrl = Globals.AutoLoginReturnUrl;
			ConnectionManager.Logout();

			if (ConnectionManager.IsStackEmpty) {
				FormsAuthentication.SignOut();
				Response.Redirect(Globals.ApplicationPath, false);
				return;
			}

			if (autoLoginReturnUrl != null) {
				string url = Globals.CurrentRootPath + "?DestUrl=" + HtmlUtil.UrlEncode(autoLoginReturnUrl);
				//setting endResponse = false, because it is running perl script in QA. if it 
				//throws exception then perl script is aborted.
				Response.Redirect(url, false);
			} else {
				Response.Redirect(Globals.CurrentRootPath, false);
			}
		}
		
		override protected void OnInit(EventArgs e) {
			
			InitializeComponent();
			base.OnInit(e);
		}
		
		private void InitializeComponent() {    
			
			this.PreRender += new System.EventHandler(this.Page_Load);
		}
		
	}
}
