/*
 * Toolbar for a single organization template. For marketing logins it offers edit, suspend or
 * activate, and remove. Commands go through OnToolbarCommand, which either deletes the template or
 * flips its Enabled flag and saves it through the provisioning engine, then redirects.
 */
using System;
using System.Web.UI.WebControls;
using LanmeFen;
using LanmeFen.UI;
using Minonex.WVH;
using Minonex.CP.Lib;

namespace Minonex.CP.ispadmin.site_plans
{
	public class OrgTemplateSingularToolbar : IEToolbar
	{
		private string         _param;
		private PlanDefInfo    _planInfo;
		private PlanDefKey     _planDefID;

		public OrgTemplateSingularToolbar(PlanDefInfo info)
		{
			MenuPosition  = LanmeFen.UI.IEToolbar.Position.Upper;
			NeedSeparator = true;
			ToolbarCommand += new CommandEventHandler( OnToolbarCommand );

			_planInfo     = info;
			_planDefID    = info.Plan.PlanDefID;
			// Query suffix reused by the edit link and the redirect back to the overview; plan ID
			// 7 gives "?planDefID=7".
			_param        = String.Format("?planDefID={0}",((Key)info.Plan.PlanDefID).ID);
		}

		protected override void OnInit(EventArgs e)
		{
			if (Globals.IsMarketing)
			{
				AddItem(_("MSGID_31"), "edit_org_template.aspx"+_param, "edit");
				// Only one of suspend or activate is offered, depending on the plan's current
				// Enabled state.
				if( _planInfo.Plan.Enabled )
				{
					AddItem(_("MSGID_552"), "suspend");
				}
				else
				{
					AddItem(_("MSGID_947"), "activate");
				}
				AddItem(_("MSGID_22"), "remove");
			}
		}

		private void OnToolbarCommand(object sender, CommandEventArgs e)
		{
			switch (e.CommandName)
			{
				case "activate":
					SuspendResumePlan(true, _("MSGID_852"));
					break;
				case "suspend":
					SuspendResumePlan(false, _("MSGID_124"));
					break;
				case "remove":
					RemovePlan();
					break;
			}
		}

		//delete plan
		private void RemovePlan()
		{
			try
			{
				IProvEngine pe = ConnectionManager.CurrentProvEngine();
				pe.DeleteSiteTemplate(_planDefID);

				Context.Response.Redirect("list_org_templates.aspx", false);
			}
			catch (Exception e)
			{
				Page.SetErrorMessage(_("MSGID_743"), e);
			}
		}

		/// <summary>
		/// Enabled is changed on the held plan object before saving, so the whole plan is written
		/// back with the new state. On failure the given message is shown.
		/// </summary>
		protected void SuspendResumePlan(bool enabled, string errorMsg)
		{
			try
			{
				_planInfo.Plan.Enabled = enabled;

				IProvEngineConn provEngineConn = ConnectionManager.CurrentProvEngine();

				provEngineConn.SetSiteTemplateInfo(_planInfo as SitePlanInfo);

				Context.Response.Redirect("overview_org_template.aspx"+_param);
			}
			catch (Exception e)
			{
				Page.SetErrorMessage(errorMsg, e);
			}
		}
	}
}
