using System;
using System.Data;
using System.Collections;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Minonex.WVH;
using LanmeFen;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.Buttons;
using Minonex.CP.Lib;

namespace  Minonex.CP.ispadmin.appliance
{
	/// <summary>
	/// Interface to update an ISPAppliance license
	/// </summary>
	public class update_license : ISPAdminPage
	{
		private UpdateLicenseForm m_updatelicense; 

		private void Page_Load(object sender, System.EventArgs e)
		{
			if ( !Page.IsPostBack )
			{
				// make sure the form gets its data from MotherShip
				EnsureChildControls();
				m_updatelicense.LoadData();
			}
		}

		public override void RenderForm()
		{
			// render control appropriately
			if ( Globals.IsISP )
			{
				// main html container object
				Html h = new Html();
				
				m_updatelicense = new UpdateLicenseForm();
				m_updatelicense.Mode = FormTableMode.Edit;
				m_updatelicense.Command += new CommandEventHandler(OnClick);
				m_updatelicense.Title = _("MSGID_26221F8B");
				HelpId = "appliance_update_license";
				// add form control
				h += m_updatelicense;
				// set nested html fragment
				SetHtml(h);
			}
		}

		private void OnClick(Object sender, CommandEventArgs e)
		{
			switch (e.CommandName)
			{
				case "save":
					try
					{
						// load the data selected by the user
						if (Page.IsValid)
						{
							Hashtable d = m_updatelicense.GetData();
							string license = d["license"] as string;

							((IProvEngine)ProvEngine).SetLicenseInformation(license);
							// return to license page
							Context.Response.Redirect( "view_license.aspx", false );
						}
					}
					catch (Exception ex)
					{
						SetErrorMessage(_("MSGID_72FD3E7"), ex);
					}
					break;
				case "cancel":
					// return to license page
					Context.Response.Redirect( "view_license.aspx" );
					break;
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
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
