/*
 * Admin page that transfers a capacity to another pool. RenderCanvas builds the transfer form, a
 * reseller quota table without usage, and an update-mode button form. On the first request
 * Page_Load fills the form from CapacityDetails, redirecting home on failure. Save sends the
 * capacity id, chosen target pool and edited quotas to TransferCapacity, then redirects to the
 * pool overview. Cancel returns to the capacity overview.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.Web.UI.WebControls;
using Minonex.ControlPanel;
using LanmeFen.UI;
using LanmeFen.UI.Fliplist;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.Controls;
using LanmeFen.DataBase;
using Minonex.CP.Lib;
using Minonex.WVH;
using Minonex.ResourceManager;

namespace Minonex.CP.ispadmin.rm.capacity {
[SecRoleAccess( (SecondaryLoginRole) LoginLevels.Admin )]
public class capacity_transfer : CapacityPage 
{
	private CapacityTransferForm	m_CapacityForm;
	private LanmeFen.UI.FormTable.FormTable		m_Buttons;
	private EditResellerCapacityServiceQuotaTable			m_QuotaTable;

	protected override void Page_Load(object sender, EventArgs e)
	{
		if( !this.Page.IsPostBack ) 
		{
			try
			{		
				// m_CapacityForm is only assigned in RenderCanvas. If it is still null after this
				// call, the form is left unfilled.
				EnsureChildControls();
				if (m_CapacityForm != null)
				{
					CapacityDetails info = CapacityDetails;

					if (info == null || info.CapacityData == null)
					{
						throw new InternalErrorException(_("MSGID_1189"));						
					}	
					m_CapacityForm.LoadForm(info.CapacityData);
				}

			} 
			catch (Exception ee) 
			{				
				SetSessionErrorMessage(_("MSGID_423"), ee);
				// Passing true ends the current response after the redirect.
				Response.Redirect(Globals.CurrentRootPath, true);
			}
		}
	}

	public override void RenderCanvas(ref Html html)
	{
		m_CapacityForm = new CapacityTransferForm(PoolID);
		HelpId = "transfer_capacity_page";
		m_CapacityForm.Mode = FormTableMode.Overview;
		m_CapacityForm.HasButtons = false;
		m_CapacityForm.Title = _("MSGID_270");
		html += m_CapacityForm;
		
		html += HtmlUtil.Br();
		
		m_QuotaTable =  new EditResellerCapacityServiceQuotaTable(CapacityDetails);
		// Set after construction but before the table is added to the page.
		m_QuotaTable.ShowUsage = false;
		html += m_QuotaTable;

		html += HtmlUtil.Br();

		m_Buttons = new LanmeFen.UI.FormTable.FormTable();
		m_Buttons.HasButtons = true;
		m_Buttons.Mode = FormTableMode.Update;
		m_Buttons.Command += Capacity_Handler;
		
		html += m_Buttons;
	}

	private void Capacity_Handler(Object sender, CommandEventArgs e)
	{
		// The loop body runs once: the break inside the switch only leaves the switch, and the
		// final break leaves the loop.
		while(true) 
		{
			switch(e.CommandName) 
			{
				case "save":

					try 
					{
						// Proceeds only when every validator on the page passes, including the
						// quota regex validators.
						if(Page.IsValid) 
						{
							IProvEngineConn conn = ConnectionManager.CurrentProvEngine();
							conn.TransferCapacity( 
								new CapacityData(CapacityID), 
								m_CapacityForm.TargetPool,	
								m_QuotaTable.getQuota() );							

							// Passing false lets the current request finish instead of ending it.
							Context.Response.Redirect("../pool/pool_overview.aspx?PoolID=" + PoolID, false); 	
						}
					}
					catch (Exception ex) 
					{	
						// A failed transfer keeps the user on this page with an error instead of
						// redirecting.
						SetErrorMessage(_("MSGID_869"), ex);
					}
					break;

				case "cancel":

					// Sets the help id for the capacity overview before redirecting there.
					Globals.LoginLevelData["rHelpID"] = "capacity_overview_page";
					Context.Response.Redirect("capacity_overview.aspx", false);
					break;
			}
			break;
		}
	}


}
}
