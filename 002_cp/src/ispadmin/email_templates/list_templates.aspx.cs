using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Minonex.WVH;
using LanmeFen;
using LanmeFen.UI;
using Minonex.CP.email_templates;
using Minonex.CP.Lib;

namespace Minonex.CP.ispadmin.email_templates
{
	public class list_templates : ISPAdminPage
	{
		private void Page_Load(object sender, System.EventArgs e)
		{
			Globals.LoginLevelData["templateid"] = "";
		}

		public override void RenderForm()
		{
			// main html container object
			Html h = new Html();
			// create a list object
			EmailTemplatesList l = new EmailTemplatesList();
			// set the help id for this page
			HelpId = "isp_email_templates_list";
			// attach the data source to the list
			l.DataSource = new EmailTemplatesDataSource(ResellerAdminGlobals.SubResellersEnabled);
			// attach a message handler to the list
			l.Command += new CommandEventHandler(ActionHandler);
			// add the list control to the html object
			h += l;
			// set the nested html fragment
			SetHtml(h);
		}

		#region Action_Handler
		public void ActionHandler(Object sender, CommandEventArgs e)
		{
		}
		#endregion
		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e); // OnInit triggers Page_Load, so this must come afterwards
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

	}
}
