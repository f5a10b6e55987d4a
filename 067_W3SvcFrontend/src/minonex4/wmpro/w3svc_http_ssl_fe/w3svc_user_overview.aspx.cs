using System;
using System.Web ;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Minonex.AbstractAPIs ;
using Minonex.CP.Lib;
using LanmeFen ;
using LanmeFen.UI;
using LanmeFen.UI.FormTable ;
using LanmeFen.UI.Tables ;
using LanmeFen.UI.SlimTable ;
using LanmeFen.UI.Styles ;
using Minonex.Services ;


namespace Minonex.Services.w3svc
{
	/// <summary>
	/// Summary description for user_overview.
	/// </summary>
	public class w3svc_user_overview : W3svcUserAdminPage
	{
		
		private UserAdminForms m_UserOverviewForm;
		
		private void Page_Load(object sender, System.EventArgs e)
		{
			if (!Page.IsPostBack)
			{
				EnsureChildControls();
				W3SvcVSCUConfig config = VSCUBackend.Config;
				m_UserOverviewForm.LoadData ("<a href=" +config.URL+ " target=new><u>"+config.URL+"</u></a>") ;
			}
		}

		public override void RenderForm()
		{
			Html html = new Html () ;
			m_UserOverviewForm = new UserAdminForms();			
			m_UserOverviewForm.Title = _("MSGID_WVH_1FBE414F")/*Web Settings*/;
			m_UserOverviewForm.Mode = FormTableMode.View;
            HelpId ="wvh_about_iis_web_service";
			m_UserOverviewForm.HasButtons = false;
			html += m_UserOverviewForm;
			SetHtml(html);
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
			this.ID="w3svc_user_overview_page";
			this.Load += new System.EventHandler(this.Page_Load);
			
		}
		#endregion
	}
}
