/*
 * Configures one service of an organization plan inside the plan wizard and adds a default-pool
 * picker above the base page's option forms. When Globals.HasPools holds, CreateChildControls
 * builds the pool dropdown from the wizard's pool list, WriteServicePlanConfigInfo fills it from
 * the plan config's DefaultPoolName, and ReadServicePlanConfigInfo copies the choice back. The
 * options table gets two factory delegates that ask the service or component plugin for a create
 * or edit form, chosen by the wizard's mode.
 */
using System.Web.UI;
using System.Collections;

using Minonex;
using Minonex.HTTP;
using Minonex.WLM;
using Minonex.WVH;
using Minonex.WVH.ServiceFrontendPlugin;
using Minonex.ResourceManager;
using LanmeFen.UI;
using LanmeFen.UI.Controls;
using LanmeFen.UI.TreeWizard;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.FormTable.Controls;
using LanmeFen.UI.Controls.TabbedControls;

using Minonex.CP.Lib;
using Minonex.CP.Lib.ControlPanel;
using Minonex.CP.Lib.ControlPanel.HTML;
using Minonex.CP.Lib.ControlPanel.Controls;
using Minonex.CP.services;
using Minonex.CP.common;
using Minonex.CP.common.widgets.plans;


namespace Minonex.CP.ispadmin.site_plans
{
	public class ServiceConfigWizardPage : BasePlanServiceOptionsConfigPage, IControlledValidation
	{	
		///////////////////////////////////////////////////
		//
		// Constructor
		//
		public ServiceConfigWizardPage(string id, TreeNode t, Hashtable data)
			: base(id, t, data)
		{
		}

		///////////////////////////////////////////////////
		//
		// Properties
		//
		protected ServiceInfo ServiceInfo
		{
			get
			{
				// ServiceInfo is Service cast with as, so this page expects the base Service to
				// hold a ServiceInfo.
				return this.Service as ServiceInfo;
			}
		}
		
		public OrgTemplateWizard Wizard
		{
			get
			{
				return (OrgTemplateWizard)base.Wizard;
			}
		}


		///////////////////////////////////////////////////
		//
		// Overrided Base Methods
		//
		protected override void LoadPageData(IDictionary data)
		{
			this.Title = this._(this.ServiceInfo.Service.DisplayName);
			this.Description = this._("MSGID_1084");

			base.LoadPageData(data);
		}

		protected override void WriteServicePlanConfigInfo(ServicePlanConfigInfo spcinfo)
		{
			base.WriteServicePlanConfigInfo(spcinfo);
			// This is the same HasPools test as in CreateChildControls, the only place _poolForm
			// is built. A null DefaultPoolName leaves the dropdown in its initial state.
			if (Globals.HasPools)
			{
				if (spcinfo.ServicePlanConfig.DefaultPoolName != null)
				{
					IDictionary data = new Hashtable(); 
					data["poolname"] = spcinfo.ServicePlanConfig.DefaultPoolName;
					this._poolForm.SetFormProperties(data);
				}
			}
		}

		protected override void ReadServicePlanConfigInfo(ServicePlanConfigInfo spcinfo)
		{
			base.ReadServicePlanConfigInfo(spcinfo);
			if (Globals.HasPools)
			{
				// The dropdown row is keyed "poolname", so the selected pool name is written back
				// as the plan's default and replaces the previous value.
				IDictionary props = this._poolForm.GetFormProperties();
				string poolname = (string) props["poolname"];
				spcinfo.ServicePlanConfig.DefaultPoolName = poolname;
			}
		}

		protected override string DefaultPoolName
		{
			get
			{
				return this.Wizard.DefaultPoolName;
			}
		}

		///////////////////////////////////////////////////
		//
		// IControlledValidation
		//
		
		/// <summary>
		/// This property is set to false.
		/// </summary>
		public bool NeedsValidation
		{
			get
			{
				return false;
			}
		}
		
		
		///////////////////////////////////////////////////
		//
		// Overrided Methods for rendering UI
		//
		protected override void CreateChildControls()
		{
			// The pool form is added before base.CreateChildControls runs, so it comes ahead of
			// the base page's controls.
			if (Globals.HasPools)
			{
				this._poolForm = this.CreatePoolSelectionForm();
				this.Controls.Add(this._poolForm);
				this.Controls.Add(HtmlUtil.Br());
			}

			base.CreateChildControls();
		}

		FormTable _poolForm;

		FormTable CreatePoolSelectionForm()
		{
			FormTable form = new FormTable();
			form.Mode = FormTableMode.New;
			form.HasButtons = false;
			form.Title = this._("MSGID_736");
			
			PoolData[] pools = this.Wizard.Pools;
			
			DropDownListRow poolRow = new DropDownListRow("poolname", this._("MSGID_634"), FormTableFlags.Mandatory);
			poolRow.EmbeddedHelpMsg = this._("MSGID_2CE31FA3");
			// Each pool's name is both the shown text and the value. An empty pool list leaves
			// this mandatory dropdown with no choices.
			foreach (PoolData pool in pools)
			{
				poolRow.AddItem(pool.name, pool.name);
			}
			form.Rows.Add(poolRow);

			return form;
		}

		protected override IServiceOptionsTable CreateOptionsTable()
		{
			IServiceOptionsTable optionsTable = new ServiceInfoOptionsTable(this.ServiceInfo, true);

			// The table calls these delegates to get the forms for the service and for each of its
			// components.
			optionsTable.ServiceFormCreator = new ServiceOptionsFormCreator(this.GetServiceOptionsForm);
			optionsTable.ServiceComponentFormCreator = new ServiceComponentOptionsFormCreator(this.GetServiceComponentOptionsForm);

			return optionsTable;
		}

		ServiceComponentForm GetServiceOptionsForm(ComponentBundle service)
		{
			ServiceInfo serviceInfo = service as ServiceInfo;
			IVirtualService virtualService = ServiceManager.GetVirtualService(serviceInfo);
			// Without a plugin for the service no form can be built, so the page fails with the
			// localized service name.
			if (virtualService == null)
			{
				throw new PluginMissingException(this._(serviceInfo.Service.DisplayName));
			}

			// New mode asks the plugin for a create form, and any other mode gets the edit form.
			if (this.Wizard.Mode == FormTableMode.New)
			{
				return ((IOrganizationPlan)virtualService).CreateSitePlan();
			}
			else
			{
				return ((IOrganizationPlan)virtualService).EditSitePlan();
			}
		}

		ServiceComponentForm GetServiceComponentOptionsForm(ComponentData svccomp)
		{
			ServiceComponentData svcCompData = svccomp as ServiceComponentData;
			IVirtualServiceComponent virtualSvcComp = ServiceManager.GetVirtualServiceComponent(svcCompData);
			if (virtualSvcComp == null)
			{
				throw new PluginMissingException(this._(svcCompData.DisplayName));
			}
			// The component plugin receives this component's id before its form is requested.
			virtualSvcComp.ServiceComponentID = svcCompData.ServiceComponentID;
			if (this.Wizard.Mode == FormTableMode.New)
			{
				return ((IOrganizationPlan)virtualSvcComp).CreateSitePlan();
			}
			else
			{
				return ((IOrganizationPlan)virtualSvcComp).EditSitePlan();
			}
		}
		
	}
}
