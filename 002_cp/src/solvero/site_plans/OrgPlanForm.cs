/*
 * Read-only form without buttons that shows a site plan's name and description. It fills from a
 * SitePlanInfo through LoadForm.
 */
using System;
using System.Collections;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using Minonex.CP.Lib;
using Minonex.WVH;
using Minonex.WVH.ServiceFrontendPlugin;
using LanmeFen.WVH;

namespace Minonex.CP.ispadmin.site_plans
{
	public class OrgPlanForm : FormTable
	{
		public OrgPlanForm()
		{
			Mode = FormTableMode.View;
			HasButtons = false;
		}

		protected override void OnInit(EventArgs e)
		{
			Title = _("MSGID_1110");

			Help      = new ContextHelp("add_organization_plan_step4", Minonex.CP.ConnectionManager.CurrentProvEngine().Login.IsResAdmin);
			Rows.Add(new SubtitleRow(_("MSGID_270")));
			Rows.Add(new TextBoxRow("name", _("MSGID_1035")));
			Rows.Add(new TextBoxRow("description", _("MSGID_535")));
		}

		/// <summary>
		/// A null plan leaves the fields as they are instead of clearing them.
		/// </summary>
		public void LoadForm(SitePlanInfo planInfo)
		{
			if( planInfo != null )
			{
				Hashtable infos = new Hashtable();
				infos["name"] = planInfo.Plan.Name;
				infos["description"] = planInfo.Plan.Description;
				SetFormProperties(infos);
			}
		}
	}
}
