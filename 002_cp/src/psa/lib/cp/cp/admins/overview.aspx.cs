/*
 * Shows one administrator's details read-only. RenderCanvas builds an Overview-mode AdminForm
 * without buttons when the Operations role check passes, and InitializePageData later fills it
 * from AdminInfo.User.
 */
using System.Web;
using System.Web.UI;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using Minonex.WVH;
using Minonex.CP.Lib;
using LanmeFen.DataBase;

namespace Minonex.CP.ispadmin.admins
{
	public class overview : AdminBasePage
	{
		#region Instance data
			private AdminForm m_admin_form = null;
		#endregion
		#region Overrides
		
		protected override void InitializePageData()
		{
			this.EnsureChildControls();
			// m_admin_form stays null when RequireRole failed, so there is nothing to load.
			if (m_admin_form != null) 
			{
				m_admin_form.LoadForm(AdminInfo.User);
			}
		}

		protected override void RenderCanvas()
		{
			SetDiveInToolbar(new SingularToolbar(AdminInfo.User));
			
			Html html = new Html();

			if (RequireRole(SecondaryLoginRole.Operations))
			{
				m_admin_form = new AdminForm();
				HelpId = "overview_admin";
				m_admin_form.Mode = FormTableMode.Overview;
				m_admin_form.HasButtons = false;
				html += m_admin_form;
			}

			SetHtml(html);
		}

		#endregion
	}
}
