/*
 * Defines the pages of the wizard that creates a reseller plan template. ServicesRootNode tells
 * the base tree which page classes pick services and configure each one. ServiceConfigWizardPage
 * moves the ServicePlanConfigInfo stored under "config" in its page data between that object and
 * the form controls. SummaryWizardPage reads the general data and the stored config of every
 * selected service back out of the wizard data, and shows a read-only summary with pools and
 * quotas.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Minonex.ProvisioningEngine.ExternalTypes.ServiceYVersions.UsEn;
using Minonex.CP.common.widgets.plans;
using Minonex.CP.Lib;
using Minonex.CP.services;
using Minonex.Interfaces.Provisioning;
using LanmeFen.DataBase;
using LanmeFen.DataUtil;
using LanmeFen.Security;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.TreeWizard;
using TreeNode = LanmeFen.UI.TreeWizard.TreeNode;
using LanmeFen.WVH;
using Minonex.WVH;
using Minonex.WVH.ServiceFrontendPlugin;
using Minonex.CP.ispadmin.rm;

namespace Minonex.CP.ispadmin.reseller_plans {
public class ServicesRootNode : BaseServicesRootNode
{
	public ServicesRootNode(String id, TreeNode t, Hashtable data) : base(id, t, data) {}
	
	protected override Type SelectServicesPageType() { 
		return typeof(SelectServicesPage); 
	}
	
	protected override Type ServiceConfigPageType() {
		return typeof(ServiceConfigWizardPage);
	}
}

public class SelectServicesPage : BaseTemplateSelectServicesPage{
	public SelectServicesPage(String id, TreeNode t, Hashtable data) : base(id, t, data) {}
	
	public override void Initialize(Hashtable initData) 
	{
		Title = _("MSGID_708");
		Description = _("MSGID_906");
	}

	/// <summary>
	/// The bundle must be a ServiceInfo. Its display name goes through the same _ lookup as the
	/// page texts.
	/// </summary>
	protected override string ServiceDisplayName(ComponentBundle serviceInfo)
	{
		ServiceInfo o = serviceInfo as ServiceInfo;
		return _(o.Service.DisplayName);
	}

	protected override string ServiceVersion(ComponentBundle serviceInfo)
	{
		ServiceInfo o = serviceInfo as ServiceInfo;
		return o.Service.Version;
	}

	protected override void PrepareForm(FormTable Form)
	{
		base.PrepareForm
			(Form);
	}

}

public partial class ServiceConfigWizardPage : BaseTemplateServiceConfigPage 
{
	protected FormTable Form;
	protected EditResellerServiceQuotaTable m_QuotaTable;

	public ServiceConfigWizardPage(String id, TreeNode t, Hashtable data) : base(id, t, data) {}
	
	public new ResellerTemplateWizard Wizard {
		get { return (ResellerTemplateWizard) base.Wizard; }
	}

	protected ServiceInfo ServiceInfo {
		get { return Service as ServiceInfo; }
	}

	protected override String DefaultPoolName {
		get { return Wizard.DefaultPoolName; }
	}

	protected override void LoadPageData(IDictionary data) 
	{
		Title = _(ServiceInfo.Service.DisplayName);
		Description = _("MSGID_532");

		// The page data's "config" entry holds the ServicePlanConfigInfo. Loading and saving both
		// work on that same object.
		WriteServicePlanConfigInfo(data["config"] as ServicePlanConfigInfo);
	}
	
	protected override void SavePageData(IDictionary data) 
	{	
		ReadServicePlanConfigInfo(data["config"] as ServicePlanConfigInfo);
	}
	
	public void WriteServicePlanConfigInfo(ServicePlanConfigInfo spcinfo) 
	{
		// Builds Form and m_QuotaTable first, since both are used below.
		EnsureChildControls();

		// Form exists only when pools are enabled, so the pool value is set under the same
		// condition.
		if(Globals.HasPools) {
			IDictionary h = new ListDictionary();
			h["poolname"] = spcinfo.ServicePlanConfig.DefaultPoolName;
			Form.SetFormProperties(h);
		}

		// Plan-level settings and every component's settings are flattened into one dictionary for
		// the quota table. A key that appears in more than one of them makes ListDictionary.Add
		// throw an ArgumentException.
		IDictionary d = new ListDictionary();
		EDictionary ocd = new EDictionary(spcinfo.ServicePlanConfig.config);
		CopyConfigIntoDictionary(d, ocd);

		EDictionary cd;
		foreach(ServiceComponentPlanConfigData scpcinfo 
			in spcinfo.ServiceComponentPlanConfigs) 
		{
			cd = new EDictionary(scpcinfo.config);
			CopyConfigIntoDictionary(d, cd);
		}
		
		m_QuotaTable.Data = d;
	}

	protected static void CopyConfigIntoDictionary(IDictionary target, 
	                                               EDictionary source) 
	{
	    // Relies on the cast of EDictionary to Hashtable. Entries are added, not overwritten, so
	    // the target must not already hold any of the keys.
	    Hashtable ht = (Hashtable)source;
		IDictionaryEnumerator ienum = ht.GetEnumerator();
		while(ienum.MoveNext()) {
			target.Add(ienum.Key, ienum.Value);
		}
	}
	
	protected override void CreateChildControls()
	{
		if(Globals.HasPools) {
			Form = new FormTable();
			Form.Mode = FormTableMode.Add;
			Form.HasButtons = false;
			Form.Title = _("MSGID_308");

			// Each pool becomes a dropdown item whose value and text are both the pool name, and a
			// choice is required.
			Minonex.ResourceManager.PoolData[] pools = Wizard.GetPools();
			DropDownListRow pm = new DropDownListRow("poolname", _("MSGID_617"),
			                                         FormTableFlags.Required);
			pm.EmbeddedHelpMsg=_("MSGID_2CE31FA3");
			foreach(Minonex.ResourceManager.PoolData pool in pools) {
				pm.AddItem(pool.name, pool.name);
			}
			Form.Rows.Add(pm);
			
			Controls.Add(Form);
			Controls.Add(HtmlUtil.Br());
		}

		m_QuotaTable = new EditResellerServiceQuotaTable(ServiceInfo);
		Controls.Add(m_QuotaTable);
	}

    private string FindGroupID()
	{
		ServiceInfo si = ServiceInfo;

		// look for a component with a quotaGroupId attached
		foreach(ServiceComponentData cinfo in si.ServiceComponents) {
			if (cinfo.QuotaGroupID != null) { 
				return cinfo.QuotaGroupID; 
			}
		}

		// find the default components
		ServiceComponentID sid = new ServiceComponentID
			(si.Service.Name, si.Service.Version);
		IVirtualService vs = ServiceManager.GetVirtualService(sid);

		// use the first quota object of the virtual service
		IOrganizationPlan op = vs as IOrganizationPlan;
		QuotaObject[] qobjs = op.QuotaObjects;
        
		if ((qobjs != null) && (qobjs.Length > 0)) {
			return qobjs[0].QuotaGroupId;
		}
		return null;
	}
} // ServiceConfigWizardPage

public class SummaryWizardPage : WizardPage 
{
	public SummaryWizardPage(String id, TreeNode t, Hashtable data) : base(id, t, data) {}

	public override void Initialize(Hashtable initData) 
	{
		Title = _("MSGID_645");
		Description = _("MSGID_350");
	}
	
	public new ServiceWizard Wizard {
		get { return (ServiceWizard) base.Wizard; }
	}
	
	protected override void LoadPageData(IDictionary data) 
	{
		// Fills the plan form from the general data entered earlier in the wizard, stored under
		// "root.generalData". If that entry is missing, the form stays empty.
		IDictionary d = Wizard.WizardData["root.generalData"] as IDictionary;
		if(d != null) {
			_planForm.SetFormProperties(d);
		}
	}
	
	/// <summary>
	/// The summary only displays data, so nothing is written back.
	/// </summary>
	protected override void SavePageData(IDictionary data) 
	{
	}

	protected override void CreateChildControls()
	{
		_planForm = new PlanForm(false);
		Controls.Add(_planForm);

		ServiceInfo[] selectedServices = (ServiceInfo[]) Wizard.SelectedServices;
		IDictionary wizardData = Wizard.WizardData;
		// Counts pool forms so each one gets a distinct field name: the first selected service
		// uses "poolname0" and the second "poolname1".
		int pm_index = 0;
		foreach(ServiceInfo si in selectedServices) {
			// Each service's config page stored its data under a key built from the service ID. A
			// service with ID 7 is read from "root.services.serviceID_7", and that entry must
			// exist and hold a "config" entry.
			string key = String.Format("root.services.serviceID_{0}",((Key) si.ServiceID).ID);
			IDictionary serviceData = wizardData[key] as IDictionary;
			ServicePlanConfigInfo spcinfo = (ServicePlanConfigInfo) 
				serviceData["config"];

			if(Globals.HasPools) {
				FormTable ptable = CreatePoolSelectionForm
					(pm_index++, spcinfo.ServicePlanConfig.DefaultPoolName);
				Controls.Add(ptable);
			}

			OverviewServiceQuotaTable services = new OverviewServiceQuotaTable
				(si, GetQuotas(spcinfo));
			Controls.Add(services);
			Controls.Add(HtmlUtil.Br());
		}
	}

	private Minonex.ResourceManager.QuotaData[] GetQuotas
		(ServicePlanConfigInfo spcinfo)
	{
		// Collects quotas from the plan-level config and then from each component config, in that
		// order, and returns them as one QuotaData array.
		ArrayList al = new ArrayList();

		al.AddRange(Minonex.CP.ispadmin.rm.server.RegisterServerWizard.QuotaHashAsQuotaData
			    ((Hashtable) spcinfo.ServicePlanConfig.config));

		foreach (ServiceComponentPlanConfigData scpcInfo 
			 in spcinfo.ServiceComponentPlanConfigs)
	    {
			al.AddRange(Minonex.CP.ispadmin.rm.server.RegisterServerWizard.QuotaHashAsQuotaData
				    ((Hashtable) scpcInfo.config));
		}
		
		return (Minonex.ResourceManager.QuotaData[]) al.ToArray(typeof(Minonex.ResourceManager.QuotaData));
	}
	
	private FormTable CreatePoolSelectionForm(int i, string poolname)
	{
		FormTable pm = new FormTable();
		pm.Mode = FormTableMode.Add;
		pm.HasButtons = false;
		pm.Title = _("MSGID_373");
		
		// Shows the pool name as static text, not as an input, under a field name suffixed with
		// the index.
		TextBoxRow row = new TextBoxRow
			("poolname"+i, _("MSGID_1138"));
		row.AddStyle = FormTableRowStyle.StaticText;
		row.AddStyle = FormTableRowStyle.StaticText;
		pm.Rows.Add(row);

		IDictionary h = new ListDictionary();
		h["poolname"+i] = poolname;
		pm.SetFormProperties(h);
		return pm;
	}

	protected PlanForm _planForm;

} // SummaryWizardPage
} // Minonex.CP.ispadmin.reseller_plans
