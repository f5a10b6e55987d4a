/*
 * Edits an existing administrator. RenderCanvas builds an Edit-mode AdminForm when the Operations
 * role check passes, and InitializePageData fills it from AdminInfo. Save writes the form's data
 * back with SetAdminUserData and returns to ReturnUrl.
 */
using System;
using System.Web;
using System.Web.UI;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using Minonex.WVH;
using Minonex.CP.Lib;

namespace Minonex.CP.ispadmin.admins
{
	public class edit : AdminBasePage
	{
		#region Instance data
		private AdminForm m_admin_form = null;
		#endregion
		#region Overrides
		
		protected override void InitializePageData()
		{
			EnsureChildControls();
			if ( m_admin_form != null ) 
			{
				m_admin_form.LoadForm(AdminInfo.User);
			}
		}

		protected override void RenderCanvas()
		{
			Html html = new Html();

			if (RequireRole(SecondaryLoginRole.Operations))
			{
			
				m_admin_form = new AdminForm();
				this.HelpId = "edit_admin";
				m_admin_form.Mode = FormTableMode.Edit;
				m_admin_form.Command += new System.Web.UI.WebControls.CommandEventHandler(FormTable_Command);
				html += m_admin_form;
			}
			SetHtml(html);
			if (m_admin_form != null)
			{
				m_admin_form.Title = _("MSGID_192");
			}
		}

		#endregion
		#region Event Handlers

		private void FormTable_Command(object sender, System.Web.UI.WebControls.CommandEventArgs e)
		{
			switch(e.CommandName)
			{
				case "cancel":
					Response.Redirect(ReturnUrl.ToString());
					break;
		 
				case "save":
					if ( Page.IsValid )
					{
						UpdateAdmin();
					}
					break;
			}				
		}
		#endregion

		#region Private Methods
		private void UpdateAdmin()
		{
			// LoginLevelData holds the name of the admin being edited, as ReadQueryString stored
			// it.
			string current_admin = (string)Globals.LoginLevelData["AdminName"];
			UserData admin_data = m_admin_form.GetData();
			// The comparison ignores case, so a name that differs from MasterUsername only in
			// letter case still counts as the master admin.
			bool is_master_admin = current_admin != null && 
				Globals.MasterUsername.ToLower() == current_admin.ToLower();
			try
			{
				IProvEngineConn provcon = ConnectionManager.CurrentProvEngine();
				if (is_master_admin) 
				{
					admin_data.Enabled = true;  // There is no disabling the master admin.
				}
				else
				{
					// The Edit-mode form has no enabled field, so other admins keep the Enabled
					// value already stored for them.
					admin_data.Enabled = AdminInfo.User.Enabled;
				}
				
				provcon.SetAdminUserData(admin_data, null);
				Response.Redirect(ReturnUrl.ToString());
			}
			catch (Exception ex)
			{
				SetErrorMessage(_("MSGID_706"), ex);
			}
		}
		#endregion
	}
}
