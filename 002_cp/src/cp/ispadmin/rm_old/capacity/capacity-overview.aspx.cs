/*
 * Shows one capacity read-only, as an info form followed by its quota table. RenderCanvas builds
 * both controls, and Page_Load fills the form on the first request. allocation_overview reuses all
 * of this with a different toolbar label.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Minonex;
using LanmeFen;
using Minonex.Common.Logging;
using LanmeFen.DataBase;
using LanmeFen.DataUtil;
using LanmeFen.Security;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using LanmeFen.WVH;
using Minonex.WVH;
using Minonex.WVH.ServiceFrontendPlugin;
using Minonex.Interfaces.Provisioning;
using Minonex.CP.Lib;
using Minonex.CP.services;

namespace Minonex.CP.ispadmin.rm.capacity
{
	[SecRoleAccess(SecondaryLoginRole.Reseller)]
	public class capacity_overview : CapacityPage
	{
		private CapacityInfoForm m_CapacityForm;
		private CapacityServiceQuotaTable m_QuotaTable;
		
		protected override void Page_Load(object sender, System.EventArgs e)
		{
			if(!Page.IsPostBack) 
			{
				try
				{
					EnsureChildControls();
					// The form exists only once RenderCanvas has run; until then, loading is
					// skipped.
					if(m_CapacityForm != null)
					{
						CapacityDetails capInfo = CapacityDetails;

						// A missing capacity is turned into an error, so the catch below reports
						// it in the session and returns to the root path.
						if(capInfo == null || capInfo.CapacityData == null)
						{
							throw new InternalErrorException(_("MSGID_1189"));
						}
						
						m_CapacityForm.LoadForm(capInfo.CapacityData);
					}
				}
				catch(Exception ex)
				{
					SetSessionErrorMessage(_("MSGID_423"), ex);
					Response.Redirect(Globals.CurrentRootPath,true);
				}
			}
		}

		public override void RenderCanvas(ref Html html)
		{
			m_CapacityForm = new CapacityInfoForm(PoolID);
			// The login-level data must hold "rHelpID", which sets this page's help topic.
			string helpID = Globals.LoginLevelData["rHelpID"].ToString();
			HelpId = helpID;
			m_CapacityForm.Mode = FormTableMode.View;
			m_CapacityForm.HasButtons = false;
			m_CapacityForm.Title =
				_("MSGID_270");

			html += m_CapacityForm;
			html += HtmlUtil.Br();

			m_QuotaTable = new CapacityServiceQuotaTable
				(CapacityDetails);
			m_QuotaTable.ShowAllocated = false;
			// Usage is shown only for a provisioned capacity, meaning one with a resource ID.
			if(IsProvisioned)
			{
				m_QuotaTable.ShowUsage = true;
			}
			else
			{
				m_QuotaTable.ShowUsage = false;
			}
			html += m_QuotaTable;
		}

		bool IsProvisioned
		{
			get
			{
				CapacityDetails capInfo = CapacityDetails;

				if(capInfo == null || capInfo.CapacityData == null) 
				{
					return false;
				}


				if(capInfo.CapacityData.resourceId != null)
				{
					return true;
				}

				return false;
			}
		}
	}
	[SecRoleAccess(SecondaryLoginRole.Reseller)]
	public class allocation_overview : capacity_overview
	{
		public allocation_overview()
		{
			ToolbarDisplay = _("MSGID_1008");
		}
	}
}
