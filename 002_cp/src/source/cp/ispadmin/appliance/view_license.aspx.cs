using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Minonex.WVH;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.Buttons;
using Minonex.CP.Lib;

namespace  Minonex.CP.ispadmin.appliance
{
	/// <summary>
	/// Interface to view an ISPAppliance license
	/// </summary>
	public class view_license : ISPAdminPage
	{
		private ViewLicenseForm m_viewlicense; 

		private void Page_Load(object sender, System.EventArgs e)
		{
			if ( !Page.IsPostBack )
			{
				// make sure the form gets its data from MotherShip
				EnsureChildControls();
				LicenseData data = ((IProvEngine)ProvEngine).GetLicenseInformation();
				m_viewlicense.LoadData( data );
			}
		}

		public override void RenderForm()
		{
			// render control appropriately
			if ( Globals.IsISP )
			{
				// main html container object
				Html h = new Html();
				
				m_viewlicense = new ViewLicenseForm();
				m_viewlicense.Mode = FormTableMode.READONLY;
				
				m_viewlicense.HasButtons = false;
				m_viewlicense.Title = _("MSGID_744511C");
				SetDiveInToolbar(new AddUpdateLicenseToolBar());
				HelpId = "appliance_view_license";
				// add form control
				h += m_viewlicense;
				// set nested html fragment
				SetHtml(h);
			}
		}
		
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
			this.ID = "Form1";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
