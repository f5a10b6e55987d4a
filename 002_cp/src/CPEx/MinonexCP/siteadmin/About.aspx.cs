using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Web.UI;
using System.Web.UI.WebControls;
using LanmeFen.UI;
using LanmeFen.UI.Controls;
using LanmeFen.UI.FormTable;
using Minonex.CP.Lib;
using Minonex.WVH;
namespace Minonex.CP.siteadmin 
{
	public class About : SiteAdminPage 
	{
		private AboutForm about;

		private void Page_Load(object sender, System.EventArgs e) 
		{
			if (!Page.IsPostBack) 
			{
				EnsureChildControls();
				about.LoadForm();
			}
		}

		public override void RenderForm() 
		{
			Html html = new Html();
			
			about = new AboutForm();
			about.HasButtons = false;

			html+= about;
			
			SetHtml(html);
		}
		#region Web Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		override protected void OnInit(EventArgs e) 
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{    

			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
