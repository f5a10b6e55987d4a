/*
 * Shows the configured maximum numbers of SQL and Access data sources in a view-only form, filled
 * on the first load.
 */
using System;
using System.Web.UI;

using LanmeFen;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.I18N;
using Minonex.CP.siteadmin;
using Minonex.WVH;
using Minonex.CP.siteadmin.Help;

namespace Minonex.Services.ODBC
{
	public class odbc_overviewpage : ODBCOrgAdminPage
	{
		private ODBCOverviewForm m_ODBCOverviewForm;
		
		protected override void OnLoad(EventArgs e)
		{
			if (!IsPostBack)
			{
				EnsureChildControls();
				m_ODBCOverviewForm.LoadForm();
			}
		}

		public override void RenderForm()
		{
			Html ParentHtml = new Html();

			// The counts come from `VSCBackend.Config`, which must already be assigned, because
			// the form's constructor reads both counts from it.
			m_ODBCOverviewForm = new ODBCOverviewForm(VSCBackend.Config);
			m_ODBCOverviewForm.Title = _("MSGID_WVH_1633DC96");
			m_ODBCOverviewForm.Mode = FormTableMode.View;
			this.HelpId = "iis_odbc_overview_ds";
			ParentHtml += m_ODBCOverviewForm;
			SetHtml(ParentHtml);
		}
	}
}
