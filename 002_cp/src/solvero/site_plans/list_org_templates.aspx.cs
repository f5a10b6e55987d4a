/*
 * Lists organization templates in a plan list widget backed by a data source that queries site
 * templates from the provisioning engine. Marketing logins see all templates with status, edit and
 * add actions. Other logins see only enabled templates, read-only.
 */
using System;
using Minonex.CP.common.widgets.plans;
using Minonex.CP.Lib;
using Minonex.CP.services;
using LanmeFen;
using LanmeFen.DataBase;
using LanmeFen.UI;
using Minonex.WVH;

namespace Minonex.CP.ispadmin.site_plans
{
	/// <summary>
	/// Site Template list page.
	/// </summary>
	public class list_org_templates : ISPAdminPage
	{
		public override void RenderForm()
		{
			Html html = new Html();

			PlanList widget = new PlanList();
			widget.Title = _("MSGID_40");

			widget.OverviewUrl = "overview_org_template.aspx";
			widget.EditUrl = "edit_org_template.aspx";

			this.HelpId       = "list_org_templates";

			OrgTemplatesDataSource ds = new OrgTemplatesDataSource();
			widget.DataSource = ds;

			// In the non-marketing branch the edit link is cleared and the status column is
			// hidden, leaving only the overview link.
			if (Globals.IsMarketing)
			{
				ds.ShowOnlyActiveRecords = false;
				widget.GlobalActions.Add( new ToolbarLink(_("MSGID_42"), "add_org_template.aspx") );
			}
			else
			{
				ds.ShowOnlyActiveRecords = true;
				widget.ShowStatusColumn = false;
				widget.EditUrl = null;
			}

			html += widget;

			SetHtml(html);
		}
	}

	public class OrgTemplatesDataSource : PlansDataSource
	{
		public bool ShowOnlyActiveRecords = false;

		protected override PlanInfoList LoadPlanList(SearchObject search)
		{
			// Filtering adds an Enabled = 1 comparison to the caller's search object before the
			// query.
			if( ShowOnlyActiveRecords )
			search.AddComparison(new Comparison("Enabled", 1));

			IProvEngineConn pe = ConnectionManager.CurrentProvEngine();
			SitePlanInfoList ret = pe.GetSiteTemplateInfoList(search);
			// Copies the count and plans into the generic list type that the base plan data source
			// expects.
			PlanInfoList list = new PlanInfoList();
			list.totalCount = ret.totalCount;
			list.plans = ret.plans;
			return list;
		}

		protected override Minonex.WVH.ServiceFrontendPlugin.IPageNavigation getServicePlugin(ServiceComponentID pluginID)
		{
			return ServiceManager.GetVirtualService(pluginID);
		}
	}
}
