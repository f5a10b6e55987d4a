/*
 * Shows a read-only overview of an organization plan: a display-mode form with the plan's name,
 * description and enabled flag, followed by one options table for each service configuration in
 * the plan. RenderCanvas creates the form and the tables and stores each table in _options under
 * its service ID. InitializePageData then fills the form and hands each configuration to the table
 * stored under the same ID, so it depends on RenderCanvas having run first. Each table takes its
 * display names from the working reseller unit's services and builds its forms through plugins
 * looked up by name and version.
 */
using System;
using System.Web.UI;
using System.Collections;

using Minonex;
using Minonex.HTTP;
using Minonex.WLM;
using Minonex.WVH;
using Minonex.WVH.ServiceFrontendPlugin;
using LanmeFen.UI;
using LanmeFen.UI.TreeWizard;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.FormTable.Controls;
using LanmeFen.UI.Controls.TabbedControls;
using Minonex.CP.Lib.ControlPanel;
using Minonex.CP.Lib.ControlPanel.HTML;
using Minonex.CP.Lib.ControlPanel.Controls;
using Minonex.CP.common;
using Minonex.CP.services;

namespace Minonex.CP.ispadmin.site_plans
{
	/// <summary>
	/// Summary description for overview_user_template.
	/// </summary>
	public class overview_user_template : OrgTemplatePage
	{
		/// <summary>
		/// Created in RenderCanvas and filled in InitializePageData; it is null until RenderCanvas
		/// runs.
		/// </summary>
		private FormTable _form;
		/// <summary>
		/// Maps a service ID to the ServicePlanConfigOverviewTable rendered for it; if two
		/// configurations share a service ID, the later table replaces the earlier one here.
		/// </summary>
		private IDictionary _options;

		protected override void InitializePageData()
		{
			// 1. Initialize Org Plan properties
			IDictionary planFormProps = new Hashtable();
			planFormProps["name"] = PlanInfo.Plan.Name;
			planFormProps["description"] = PlanInfo.Plan.Description;
			planFormProps["enabled"] = PlanInfo.Plan.Enabled;
			this._form.SetFormProperties(planFormProps);

			// 2. Initialize Service configuration
			foreach (ServicePlanConfigInfo spcinfo in PlanInfo.ServicePlanConfigs)
			{
				ServicePlanConfigOverviewTable table = 
					this._options[spcinfo.ServiceID.ID] as ServicePlanConfigOverviewTable;
				// A configuration with no table under its ID is skipped rather than failing.
				if (table != null)
				{
					table.SetConfig(spcinfo);
				}
			}
		}

		protected override void RenderCanvas()
		{	
			this.SetDiveInToolbar(new OrgTemplateSingularToolbar(this.PlanInfo));

			// Render
			Html html = new Html();

			this._form = new FormTable();
			this.HelpId = "overview_organization_plan";
			this._form.Title = this._("MSGID_1110");
			this._form.Mode = FormTableMode.Display;	// Yes, always "Display"
			this._form.HasButtons = false;
			this._form.Rows.Add(new SubtitleRow(this._("MSGID_270")));
			this._form.Rows.Add(new TextBoxRow("name", this._("MSGID_1035")));
			this._form.Rows.Add(new TextBoxRow("description", this._("MSGID_535")));
			CheckBoxRow row = new CheckBoxRow("enabled", this._("MSGID_992"));
			row.EmbeddedHelpMsg = this._("MSGID_4F3FEE5");
			this._form.Rows.Add(row);
			html += this._form;

			// 2. service configurations
			this._options = new Hashtable();
			// Services of the working reseller unit, passed to every table so it can look up
			// translated display names for its service and its components.
			ResellerServiceInfo[] officialCap = Minonex.CP.Lib.ResellerAdminGlobals.WorkingOU().Services;
			foreach (ServicePlanConfigInfo spcinfo in PlanInfo.ServicePlanConfigs)
			{
				html += HtmlUtil.Br(1);

				ServicePlanConfigOverviewTable table = new ServicePlanConfigOverviewTable(spcinfo, officialCap);
				this._options[spcinfo.ServiceID.ID] = table;
				html += table;
			}

			// finish
			this.SetHtml(html);
		}
	}

	/// <summary>
	/// Options table for one service plan configuration, with service and component names taken
	/// from the reseller's service list and forms built by the plugins registered for the plan.
	/// </summary>
	internal class ServicePlanConfigOverviewTable : GenericServiceOptionsTable
	{
		private string _serviceDisplayName;
		// ServiceComponent Display is indexed by ComponentData.ComponentID
		private Hashtable _componentDisplayNames;

		public ServicePlanConfigOverviewTable(ServicePlanConfigInfo spcinfo, ResellerServiceInfo[] services)
			: base(spcinfo)
		{
			this.ServiceFormCreator = new ServiceOptionsFormCreator(this.CreateServiceOptionsForm);
			this.ServiceComponentFormCreator = new ServiceComponentOptionsFormCreator(this.CreateServiceComponentOptionsForm);

			// get the display name of the associated service
			this._serviceDisplayName = "";
			this._componentDisplayNames = new Hashtable();
			// Scans all reseller services for the one matching this configuration's service ID;
			// with no match the service name stays empty and no component names are known, and
			// with several matches the last one wins.
			foreach (ResellerServiceInfo info in services)
			{
				if (info.ServiceID.ID == spcinfo.ServiceID.ID)
				{
					this._serviceDisplayName = this._(info.Service.ServiceDisplayName);
					foreach (ResellerServiceComponentData data in info.ServiceComponents)
					{
						this._componentDisplayNames[data.ComponentID.ID] = this._(data.DisplayName);
					}
				}
			}
		}

		/// <summary>
		/// Null if the bundle held by the base class is not a ServicePlanConfigInfo.
		/// </summary>
		protected ServicePlanConfigInfo ServicePlanConfigInfo
		{
			get
			{
				return this.ComponentBundle as ServicePlanConfigInfo;
			}
		}

		/// <summary>
		/// Applies the service-level configuration first, then each component configuration in list
		/// order.
		/// </summary>
		public void SetConfig(ServicePlanConfigInfo config)
		{
			this.SetServiceConfig(config);
			foreach (ServiceComponentPlanConfigData svcCompPlanData in config.ServiceComponentPlanConfigs)
			{
				this.SetServiceComponentConfig(svcCompPlanData);
			}			
		}

		protected override string GetServiceName()
		{
			return this._serviceDisplayName;
		}
		
		protected override string GetServiceVersion()
		{
			return this.ServicePlanConfigInfo.ServicePlanConfig.Version;
		}

		protected override string GetServiceComponentName(ComponentData svccomp)
		{
			ServiceComponentPlanConfigData svcCompPlanConfigData = svccomp as ServiceComponentPlanConfigData;
			// Expects a ServiceComponentPlanConfigData; returns null when the constructor found no
			// display name for that component ID.
			return this._componentDisplayNames[svcCompPlanConfigData.ComponentID.ID] as string;
		}
		
		ServiceComponentForm CreateServiceOptionsForm(ComponentBundle service)
		{
			// Builds the plugin key from this table's plan config name and version, not from the
			// argument.
			ServiceComponentID id = new ServiceComponentID(this.ServicePlanConfigInfo.ServicePlanConfig.Name, this.ServicePlanConfigInfo.ServicePlanConfig.Version);
			IOrganizationPlan svc = ServiceManager.GetVirtualService(id);
			if (svc == null)
			{
				// A plan whose plugin isn't registered stops rendering with PluginMissingException
				// carrying the looked-up ID.
				throw new PluginMissingException(id.ToString());
			}

			return svc.OverviewSitePlan();
		}

		ServiceComponentForm CreateServiceComponentOptionsForm(ComponentData svccomp)
		{
			ServiceComponentID id = new ServiceComponentID(svccomp.ComponentName, svccomp.ComponentVersion);
			IVirtualServiceComponent svcComp = ServiceManager.GetVirtualServiceComponent(id);
			if (svcComp == null)
			{
				throw new PluginMissingException(id.ToString());
			}
			// Binds the resolved plugin object to this component's ID before asking it for the
			// form.
			svcComp.ServiceComponentID = svccomp.ComponentID;
			// The cast throws InvalidCastException if the component plugin does not also implement
			// IOrganizationPlan.
			return ((IOrganizationPlan)svcComp).OverviewSitePlan();
		}
	}
}
