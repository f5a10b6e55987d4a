#region Using directives

using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using LanmeFen.DataBase;
using LanmeFen.UI;
using Minonex.CP.email_templates;
using Minonex.CP.Lib;

#endregion

namespace Minonex.CP.siteadmin.email_templates {
	#region class list_templates
	/// <summary>
	/// </summary>
	public class list_templates : SiteAdminPage {

		private void Page_Load(object sender, System.EventArgs e) {
			Globals.LoginLevelData["templateid"] = "";
		}

		public override void RenderForm()
		{			
			Html myHtml = new Html();

            EmailTemplatesList templatesList = new EmailTemplatesList();
			HelpId = "email_templates";	
			
            templatesList.DataSource = new EmailTemplatesDataSource();
			templatesList.Command += new CommandEventHandler(ActionHandler);			
			myHtml += templatesList;            

			SetHtml(myHtml);
		}

		public void ActionHandler(object sender, CommandEventArgs e){}
		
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
		
	}
	#endregion
}
