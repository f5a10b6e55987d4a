/*
 * Shows an overview of one organization service. When Globals.HasPools is set, it first shows a
 * read-only table with the pool and server name, then an options table for the service and each of
 * its components. RenderCanvas creates both controls and InitializePageData fills them, so
 * InitializePageData relies on RenderCanvas having run first. The service and component forms come
 * from their plugins through delegates, and a missing plugin raises PluginMissingException.
 */
using System.Collections;

using Minonex.ResourceManager;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using Minonex.WVH;
using Minonex.WVH.ServiceFrontendPlugin;
using Minonex.CP.Lib;
using Minonex.CP.services;
using Minonex.CP.common;

namespace Minonex.CP.ispadmin.sites{
public class service_overview: OrgServiceBasePage {
	private FormTable _poolForm;
	private VirtualServiceOptionsTable _options;

	protected override void InitializePageData() {
		if (Globals.HasPools ) {
			IDictionary arr = new Hashtable();
			string desc = PoolData.description;
			// A null or empty description is replaced with a translated default, so the pool row
			// reads "name (description)".
			if(desc == null || desc == "")
				desc=_("MSGID_1182");
			arr["poolname"] = (
				string)(PoolData.name + " ("+ desc + ")");
			arr["resourcename"] = ServerName;
			_poolForm.SetFormProperties(arr);
		}

		_options.SetServiceConfig(VirtualServiceInfo);
		foreach (VirtualServiceComponentData vscData in VirtualServiceInfo.VirtualServiceComponents) {
			_options.SetServiceComponentConfig(vscData);
		}
	}

	protected override void RenderCanvas() {
		SetDiveInToolbar(new ServiceOverviewToolbar());

		if ( ! Globals.IsOperations) {
			throw new InternalErrorException(_("MSGID_336"));
		}
		Html content = new Html();

		if ( Globals.HasPools ) {
			_poolForm = CreatePoolOverviewForm();
			HelpId = "overview_service_settings";
			content += _poolForm;
		}

		_options = new VirtualServiceOptionsTable(VirtualServiceInfo);
		_options.ServiceFormCreator = new ServiceOptionsFormCreator(GetServiceOptionsForm);
		_options.ServiceComponentFormCreator = new ServiceComponentOptionsFormCreator(GetServiceComponentOptionsForm);

		
		// On appliances this help topic replaces the pool-overview topic set above.
		if(Globals.IsAppliance )
		  HelpId = "changing_service_properties";
		content += _options;
		SetHtml(content);
	}
	
	/// <summary>
	/// Finds the service's plugin, gives it the current VirtualService data and returns the
	/// plugin's overview form.
	/// </summary>
	private ServiceComponentForm GetServiceOptionsForm(ComponentBundle service ) {
		VirtualServiceInfo vsinfo = service as VirtualServiceInfo;
		IVirtualService serviceContainer = ServiceManager.GetVirtualService(vsinfo);
		if ( serviceContainer == null ) { throw new PluginMissingException(vsinfo.Name); }
		serviceContainer.VirtualServiceData = VirtualServiceInfo.VirtualService;
		return serviceContainer.OverviewForm();
	}

	private ServiceComponentForm GetServiceComponentOptionsForm(ComponentData svccomp){
		VirtualServiceComponentData vsvcComp = svccomp as VirtualServiceComponentData;
		IVirtualServiceComponent serviceContainer = ServiceManager.GetVirtualServiceComponent(vsvcComp);
		if ( serviceContainer == null ) { throw new PluginMissingException(_(vsvcComp.DisplayName)); }
		// The component data is matched by ID against the current service's components. When none
		// matches, the plugin receives null.
		serviceContainer.VirtualServiceComponentData = GetServiceComponentData(svccomp);
		serviceContainer.ServiceComponentID = svccomp.ServiceComponentID;
		return serviceContainer.OverviewForm();
	}

	private VirtualServiceComponentData GetServiceComponentData(ComponentData svccomp) {
		foreach ( VirtualServiceComponentData vscData in VirtualServiceInfo.VirtualServiceComponents ) {
			if ( vscData.ServiceComponentID.ID == svccomp.ComponentID.ID ) {
				return vscData;
			}
		}
		return null;
	}

	/// <summary>
	/// The row keys "poolname" and "resourcename" must match the dictionary keys that
	/// InitializePageData passes to SetFormProperties.
	/// </summary>
	private FormTable CreatePoolOverviewForm() {
		FormTable form = new FormTable();
		form.Mode = FormTableMode.VIEW;
		form.HasButtons = false;
		form.Title = _("MSGID_501");

		TextBoxRow textbox1=new TextBoxRow("poolname", _("MSGID_617"));
		textbox1.AddStyle = FormTableRowStyle.Bold;
		textbox1.AddStyle = FormTableRowStyle.Bold;
		form.Rows.Add(textbox1);

		textbox1 = new TextBoxRow("resourcename", _("MSGID_526"));
		textbox1.AddStyle = FormTableRowStyle.Bold;
		textbox1.AddStyle = FormTableRowStyle.Bold;
		form.Rows.Add(textbox1);

		return form;
	}

	/// <summary>
	/// Fetched from the engine on first read, using the service's PoolID, and reused for the rest
	/// of the page instance.
	/// </summary>
	PoolData _poolData = null;
	protected PoolData PoolData {
		get{
			if (_poolData == null) {
				Minonex.WVH.IProvEngineConn providerConnection = ConnectionManager.CurrentProvEngine();
				_poolData = providerConnection.GetPool(new PoolData(VirtualServiceInfo.VirtualService.PoolID));
			}
			return _poolData;
			}
	}

	/// <summary>
	/// Returns the first non-empty ServerName among the components, or an empty string when none
	/// has one.
	/// </summary>
	protected string ServerName {
		get {
			foreach(VirtualServiceComponentData vscData in VirtualServiceInfo.VirtualServiceComponents) {
				if (vscData.ServerName != null && vscData.ServerName != "" ) {
					return vscData.ServerName;
				}
			}
			return "";
		}
	}
} // service_overview
} // namespace Minonex.CP.ispadmin.sites
