/*
 * Serves an operations-only page where an organization's service that was bought from a reseller
 * has its options edited and saved. RenderCanvas builds the options table and hooks it to the
 * plugins' edit forms. InitializePageData then fills that table from the current service and
 * caches the site info as it was loaded. On save, Options_Command rebuilds the service's config
 * and component list from the table, hands them to an asynchronous site update and redirects to a
 * status page. The reseller's service definition is looked up by ServiceID and kept in
 * _serviceInfo once found.
 */
using System;
using System.Collections;
using System.Web.UI.WebControls;

using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using Minonex.WVH;
using Minonex.WVH.ServiceFrontendPlugin;
using LanmeFen.WVH;
using Minonex.CP.Lib;
using Minonex.CP.services;
using Minonex.CP.common;

namespace Minonex.CP.ispadmin.sites{

[SecRoleAccess(SecondaryLoginRole.RES_ADMIN)]
public	class service_edit: OrgServiceBasePage {

	/// <summary>
	/// Created in RenderCanvas. InitializePageData and Options_Command both use it afterwards, so
	/// they depend on RenderCanvas having run first.
	/// </summary>
	private ResellerServiceInfoOptionsTable _options;

	protected override void InitializePageData() {
		_options.SetServiceConfig(VirtualServiceInfo);
		foreach (VirtualServiceComponentData vscData in VirtualServiceInfo.VirtualServiceComponents) {
			_options.SetServiceComponentConfig(vscData);
		}
		// Keeps the site info as loaded so that the save path can address the update with it. If
		// this cache entry is gone on save, the current SiteInfo is used instead.
		AddToCache("orig_siteinfo", SiteInfo);
	}

	protected override void RenderCanvas() {
		if ( ! Globals.IsOperations) {
			throw new InternalErrorException(_("MSGID_336"));
		}
		Html content  = new Html();	
		_options = new ResellerServiceInfoOptionsTable((ResellerServiceInfo), true);
		_options.HasButtons = true;	// user cannot cancel reseller services
		_options.ID = "options";
		_options.Command += new CommandEventHandler(Options_Command);
		HelpId="edit_service_settings";
		_options.ServiceFormCreator = new ServiceOptionsFormCreator(GetServiceOptionsForm);
		_options.ServiceComponentFormCreator = new ServiceComponentOptionsFormCreator(GetServiceComponentOptionsForm);
		content += _options;
		SetHtml(content);
	}

	// reseller services are interactive!
	private ServiceComponentForm GetServiceOptionsForm(ComponentBundle service) {
		// Attaches the current service instance data to the plugin so that its edit form opens
		// with the saved values. A service with no plugin raises PluginMissingException.
		IVirtualService serviceContainer = ServiceManager.GetVirtualService(ResellerServiceInfo);
		if ( serviceContainer == null ) { throw new PluginMissingException(ResellerServiceInfo.Name); }
		serviceContainer.VirtualServiceData = VirtualServiceInfo.VirtualService;
		return serviceContainer.EditForm();
	}

	// reseller service component are interactive!
	private ServiceComponentForm GetServiceComponentOptionsForm(ComponentData svccomp){
		ResellerServiceComponentData rsvccomp = svccomp as ResellerServiceComponentData;
		IVirtualServiceComponent serviceContainer = ServiceManager.GetVirtualServiceComponent(rsvccomp);
		if ( serviceContainer == null ) { throw new PluginMissingException(_(rsvccomp.DisplayName)); }
		// Gets null when the organization has no instance of this component yet, because
		// GetServiceComponentData returns null when nothing matches.
		serviceContainer.VirtualServiceComponentData = GetServiceComponentData(svccomp);
		serviceContainer.ServiceComponentID = svccomp.ServiceComponentID;
		return serviceContainer.EditForm();
	}

	private VirtualServiceComponentData GetServiceComponentData(ComponentData svccomp) {
		foreach ( VirtualServiceComponentData vscData in VirtualServiceInfo.VirtualServiceComponents ) {
			if ( vscData.ComponentID.ID == svccomp.ComponentID.ID ) {
				return vscData;
			}
		}
		return null;
	}

	private void Options_Command (object sender, CommandEventArgs e) {

		switch ( e.CommandName ) {
		case "save":
			if ( ! IsValid ) { return; }

			// update service-instance data
			EDictionary config = _options.GetServiceConfig() ?? VirtualServiceInfo.VirtualService.config;
			IDictionary compOptions = _options.GetServiceComponentConfigs();
			
			VirtualServiceInfo serviceInfo = VirtualServiceInfo;
			serviceInfo.VirtualService.config = config;
			try {
				// The quotas are checked by text length: "1234567890" (10 characters) passes and
				// "12345678901" (11) throws. The outer catch then shows the message as a page
				// error.
				if (config.ContainsKey("DiskQuota") && config["DiskQuota"].ToString().Length > 10){
					throw new Exception("Disk Space Allowed value is more than manual limit, select unlimited option!");}
				else if (config.ContainsKey("BandwidthQuota") && config["BandwidthQuota"].ToString().Length > 10){
					throw new Exception("Maximum Bandwidth value is more than manual limit, select unlimited option!");}

				IDictionary vsckByIDTemp = new Hashtable();
				foreach (VirtualServiceComponentData vsc in VirtualServiceInfo.VirtualServiceComponents) {
					vsckByIDTemp[vsc.ComponentID.ID] = vsc;
				}
				ArrayList vscArr = new ArrayList();
				// Only components that the table returned options for are kept. Example: reseller
				// components 1, 2 and 3, options for 1 and 3, and an existing instance for 1 only.
				// The list then holds instance 1 with its new config and a new instance for 3, and
				// 2 is left out of VirtualServiceComponents.
				foreach (ResellerServiceComponentData part in ResellerServiceInfo.ServiceComponents) {
					int vscID = part.ComponentID.ID;
					if (compOptions.Contains(vscID)) { // if svccomp can be edited

						// get the existing virtual service component
						VirtualServiceComponentData vsc = vsckByIDTemp[vscID] as VirtualServiceComponentData;
						if (vsc == null) { // does not exist, so create it
							vsc = new VirtualServiceComponentData();
							vsc.ServiceComponentID = part.ServiceComponentID;
						}
						vsc.config = compOptions[vscID] as EDictionary;

						vscArr.Add(vsc);
					}
				}
				serviceInfo.VirtualServiceComponents = (VirtualServiceComponentData[])vscArr.ToArray(typeof(VirtualServiceComponentData));

				try {
					VirtualServiceInfo[] infoArr = new VirtualServiceInfo[1];
					infoArr[0] = serviceInfo;
					SiteInfo origSiteInfo = GetFromCache("orig_siteinfo") as SiteInfo;
					if (origSiteInfo == null) { origSiteInfo = SiteInfo; } 
					// The update runs asynchronously, and the returned operation ID lets the
					// status page follow it before going on to the overview.
					string opID = ProvEngine.AsyncSiteUpdateServices(origSiteInfo.Site.OUID, infoArr);	
					ISPAdminGlobals.RedirectToAsyncStatusPage(opID, "org_service_overview.aspx");
				} catch (System.Threading.ThreadAbortException te){
					throw te;
				}
			}
			catch(Exception ex){this.SetErrorMessage(_("MSGID_890"), ex);}
			break;

		case "cancel":
			Response.Redirect("org_service_overview.aspx");
			break;
		}
	}

	private ResellerServiceInfo _serviceInfo = null;
	private ResellerServiceInfo ResellerServiceInfo {
		get {
			// The search repeats on each access until a match is found. With no matching ServiceID
			// the property returns null.
			if ( _serviceInfo == null ) {
				ResellerInfo info = ResellerAdminGlobals.WorkingOU(); // reseller service
				foreach ( ResellerServiceInfo res in info.Services ) {
					if ( ServiceID == res.ServiceID.ID ) {
						_serviceInfo = res;
						break;
					}
				}
			}
			return _serviceInfo;
		}
	}
} // service_edit
} // namespace Minonex.CP.ispadmin.sites
