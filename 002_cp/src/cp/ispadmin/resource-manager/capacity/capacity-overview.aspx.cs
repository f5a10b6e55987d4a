/*
 * Base for pages that show one capacity record chosen through login-level data. OnInit creates the
 * toolbar, reads CapacityID and PoolID, and fetches the capacity. RenderForm then installs the
 * toolbar and lets the subclass draw its content through RenderCanvas.
 */
using System;
using System.Web;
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
using Minonex.ResourceManager;

namespace Minonex.CP.ispadmin.rm.capacity
{
	#region pages
	public abstract class CapacityPage : ISPAdminPage
	{
		private CapacityDetails m_Capacity;
		private CapacitySingularToolbar toolbar;
		private string _toolbar_display;
		
		protected int CapacityID;
		protected int PoolID;

		public CapacityPage()
		{
			_toolbar_display = _("MSGID_47");
		}

		public abstract void RenderCanvas(ref Html html);

		public CapacityDetails CapacityDetails
		{
			get
			{
				// Retries the fetch lazily if the attempt in OnInit left no capacity.
				if(m_Capacity == null)
				{
					InitCapacity();
				}
			

				// Marks the toolbar as an allocation only for a provisioned capacity held by a
				// reseller role whose name matches the working OU's reseller. The flag is set when
				// this property is read and is never cleared here.
				if(
					(m_Capacity != null)
					&&
					(m_Capacity.CapacityData != null)
					&&
					(m_Capacity.CapacityData.resourceId != null)
					&& 
					(m_Capacity.CapacityData.poolData.roleData.roleTypeData.name
					 == "reseller")
				   &&
					(m_Capacity.CapacityData.poolData.roleData.name == 
					(String) ResellerAdminGlobals.WorkingOU().Reseller.Name)
					)
				{
					toolbar.IsAllocation = true;
				}

				return m_Capacity;
			}
		}

		public string ToolbarDisplay
		{
			get
			{
				return _toolbar_display;
			}
			set
			{
				_toolbar_display = value;
			}
		}
		
		protected virtual void Page_Load(object sender, System.EventArgs e)
		{
			if(!Page.IsPostBack) 
			{
				EnsureChildControls();
			}
		}
	
		private void InitCapacity()
		{
			try 
			{
				IProvEngineConn puConn = ConnectionManager.CurrentProvEngine();
				m_Capacity = puConn.GetCapacity
					(new CapacityData(CapacityID), true);
			}
			catch(Exception ex)
			{
				// On failure the message goes into the session and m_Capacity stays null, so
				// callers must handle a null CapacityDetails.
				String msg = _("MSGID_453") + ex.Message;
				ErrorHandler eh = new ErrorHandler(Severity.Error, msg, ex);
				Session["errorMessage"] = eh.getMessage();
			}
		}


		public override void RenderForm()
		{
			Html html = new Html();

			SetDiveInToolbar(toolbar);

			RenderCanvas(ref html);

			SetHtml(html);
		}

		protected override void OnInit(EventArgs e)
		{
			Load += new EventHandler(Page_Load);
			base.OnInit(e);

			// The toolbar must exist before anything reads CapacityDetails, because that getter
			// writes to it.
			toolbar = new CapacitySingularToolbar();

			// Both values must be present as ints in the login-level data. Subclasses can change
			// CapacityID before they call base.OnInit.
			CapacityID = (int) Globals.LoginLevelData["CapacityID"];
			PoolID = (int) Globals.LoginLevelData["PoolID"];

			InitCapacity();
		}
	}
	#endregion
}
