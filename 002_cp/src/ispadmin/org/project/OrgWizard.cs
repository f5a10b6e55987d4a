/*
 * Runs the add and edit organization wizard. It fixes the page sequence, seeds page data from an
 * existing site in edit mode, and turns the pages' dictionaries back into a SiteInfo and an admin
 * UserData. Pages exchange data through the Data keys "generalData", "servicesData",
 * "servicesSettings" and "adminData". Provisioning-engine lookups for the original site, active
 * services, pools and enabled plans are stored under fixed cache keys and reused while cached.
 */
namespace Minonex.CP.ispadmin.sites {
using System;
using System.Collections;
using Minonex.CP.Lib;
using Minonex.CP.services;
using Minonex.ResourceManager;
using Minonex.WVH;
using LanmeFen.DataBase;
using LanmeFen.UI.Wizard;
using LanmeFen.UI.FormTable;

using LanmeFen.UI.Wizard.PluginClasses;
using Minonex.CP.common.widgets.plans;

public class OrgWizard : ServiceSelectionWizard {

	/// <summary>
	/// A value of -1 means a new organization, and the int constructor sets it for edit mode;
	/// DoSetDefaults tests for &gt;= 0 while SiteInfo tests for == -1.
	/// </summary>
	protected int _OUID = -1;
	
	public OrgWizard( WizardMode mode) : base(mode) {
		FirstPageType = typeof(OrgInfoPage);
		ServiceConfigWizardPage = typeof (ServiceConfigWizardPage);
		SummaryWizardPage = typeof(AddOrgSummaryWizardPage);
	}

	public OrgWizard()	: this(WizardMode.AddMode) {
	}

	public OrgWizard(int OUID) : this(WizardMode.EditMode) {
		_OUID = OUID;
	}
	
	protected override Type ServiceType {
		get { return typeof(ServiceInfo); }
	}

	/// <summary>
	/// In edit mode SetSiteInfo replaces the empty generalData with the stored site's fields. When
	/// Globals.HasServices is false, every active service is then pre-selected under a
	/// "serviceID{n}" key (ID 7 gives "serviceID7"), and this overwrites any servicesData that
	/// SetSiteInfo wrote.
	/// </summary>
	protected override void DoSetDefaults(IDictionary defaultValues) {
		base.DoSetDefaults(defaultValues);
		defaultValues["currentPlan"] = "";

		defaultValues["generalData"] = new Hashtable();
		if ( _OUID >= 0 ) {
			SetSiteInfo(defaultValues, OrginalSiteInfo);
		}

		if ( !Globals.HasServices ) {
			IDictionary sDict = new System.Collections.Specialized.ListDictionary();
			foreach ( ComponentBundle service in Services ) {
				string key = string.Format("serviceID{0}", service.ServiceID.ID); 
				sDict[key] = true;
			}
			defaultValues["servicesData"] = sDict;
		}
	}

	/// <summary>
	/// Expects Data["adminData"] to be set. The full name is split on single spaces into first
	/// word, last word and the words between, so "Ann Marie Lee" gives FirstName Ann, MiddleName
	/// Marie and LastName Lee, while "Ann" sets only FirstName.
	/// </summary>
	public UserData AdminData {
		get {
			UserData userData = new UserData();
			IDictionary adminProp = Data["adminData"] as IDictionary;
			userData.UserName = adminProp["username"] as string;
			userData.Password = adminProp["password"] as string;
			userData.Enabled = true;
			userData.Role = WVH.UserRole.Admin;
			userData.FullName = adminProp["adminname"] as string;
			if( userData.FullName != null ) {
				string[] names = userData.FullName.Split(new char[]{' '});
				userData.FirstName = names[0];
				if(names.Length > 1) {
					userData.LastName = names[names.Length - 1];
				}
				if( names.Length > 2 ) {
					userData.MiddleName = string.Join(" ", names, 1, names.Length - 2);
				}
			}
			userData.Email = adminProp["adminemail"] as string;
			return userData;
		}
	}
	
	/// <summary>
	/// In edit mode this is the cached original object, which GetSiteInfo overwrites in place, so
	/// the cached copy also carries the pages' edits.
	/// </summary>
	public SiteInfo SiteInfo {
		get {
			SiteInfo siteInfo;
			if ( _OUID == -1 ) {
				siteInfo = new SiteInfo(); // create new
			} 
			else {
				siteInfo = OrginalSiteInfo;
			}
			GetSiteInfo(siteInfo);
			return siteInfo;
		}
	}
	
	/// <summary>
	/// The reverse of GetSiteInfo: it spreads a stored site into the page dictionaries. The short
	/// name is copied only when Globals.HasShortName is set. Each service goes into
	/// servicesSettings under its numeric ID as a dictionary whose "config" holds the service, and
	/// it is flagged as selected in servicesData.
	/// </summary>
	public virtual void SetSiteInfo(IDictionary defaultValues, SiteInfo info) {

		// General page
		IDictionary generalDataDict = new System.Collections.Specialized.ListDictionary();
		defaultValues["generalData"] = generalDataDict;
		SiteData site = info.Site;
		generalDataDict["name"] = site.Name;
		generalDataDict["displayname"] = site.DisplayName;
		if( Globals.HasShortName ) {
			generalDataDict["shortname"] = site.ShortName;
		}
		generalDataDict["contact_name"] = site.ContactName;
		generalDataDict["contact_phone"] = site.ContactPhone;
		generalDataDict["contact_email"] = site.ContactEmail;
		generalDataDict["custom_field_1"] = site.CustomField1;
		generalDataDict["custom_field_2"] = site.CustomField2;

		// service page
		IDictionary services = new System.Collections.Specialized.ListDictionary();
		defaultValues["servicesData"] = services;
		// This method writes into "servicesSettings" but never creates it, so that entry must
		// already exist in defaultValues.
		IDictionary defaultServicesValues = (IDictionary)defaultValues["servicesSettings"];
		foreach (VirtualServiceInfo serviceInfo in info.Services) {
			IDictionary serviceDict = new System.Collections.Specialized.ListDictionary();
			serviceDict["config"] = serviceInfo;
			defaultServicesValues[serviceInfo.ServiceID.ID] = serviceDict;
			string key = string.Format("serviceID{0}", serviceInfo.ServiceID.ID); 
			services[key] = true;
		}
	}
	
	/// <summary>
	/// Copies what the pages gathered into a site's info: the general page's fields into
	/// its SiteData, the settings of each selected service into its services.
	/// </summary>
	public virtual void GetSiteInfo(SiteInfo info) {
		if ( info.Site == null ) {
			info.Site = new SiteData();
		}
		SiteData site = info.Site;
		IDictionary generalDataDict = Data["generalData"] as IDictionary;
		// a wizard without the general page (the add-service wizard) keeps the site's own
		if ( generalDataDict != null && generalDataDict.Contains("name") ) {
			site.Name = generalDataDict["name"] as string;
			site.DisplayName = generalDataDict["displayname"] as string;
			if( Globals.HasShortName ) {
				site.ShortName = generalDataDict["shortname"] as string;
			}
			site.ContactName = generalDataDict["contact_name"] as string;
			site.ContactPhone = generalDataDict["contact_phone"] as string;
			site.ContactEmail = generalDataDict["contact_email"] as string;
			site.CustomField1 = generalDataDict["custom_field_1"] as string;
			site.CustomField2 = generalDataDict["custom_field_2"] as string;
		}

		// A selected service is kept only if servicesSettings holds a "config" entry for it; a
		// selected service without one is left out without an error.
		ArrayList services = new ArrayList();
		IDictionary servicesSettings = (IDictionary)Data["servicesSettings"];
		foreach (ComponentBundle service in SelectedServices) {
			IDictionary serviceDict = servicesSettings[service.ServiceID.ID] as IDictionary;
			VirtualServiceInfo serviceInfo = serviceDict == null ? null : serviceDict["config"] as VirtualServiceInfo;
			if ( serviceInfo != null ) {
				services.Add(serviceInfo);
			}
		}
		info.Services = (VirtualServiceInfo[])services.ToArray(typeof(VirtualServiceInfo));
	}

	public SiteInfo OrginalSiteInfo { 
		// The site for _OUID is fetched once and cached. A missing connection or a missing site
		// raises InternalErrorException instead of returning null.
		get {
			object siteInfo = GetFromCache("siteInfoCacheKey");
			if (siteInfo != null) {
				return (SiteInfo)siteInfo;
			}
			IProvEngineConn providerConnection = ConnectionManager.CurrentProvEngine();
			if ( providerConnection == null ) { throw new InternalErrorException(_("MSGID_194")); }
			SiteInfo info = providerConnection.GetSiteInfo(new OUKey(_OUID));
			if ( info == null ) { throw new InternalErrorException(_("MSGID_964")); }
			AddToCache("siteInfoCacheKey", info);
			return info;
		}
	}

	public override ComponentBundle[] Services {
		// The active services are cached only when non-null, so a null result is fetched again on
		// the next read.
		get {
			ServiceInfo[] services = (ServiceInfo[])GetFromCache("servicesListCacheKey");
			if ( services == null ) {
				services = ServiceHelper.GetActiveServices();
				if ( services != null ) {
					AddToCache("servicesListCacheKey", services);
				}
			}
			return services;
		}
	}

	// ########### POOL stuff ##########3

	public PoolData[] Pools { 
	  // Lists all pools with no filter and caches the array. Without an engine connection it
	  // returns null and caches nothing.
	  get { 
		object poolCacheObj = GetFromCache("poolCacheKey");
		if (poolCacheObj != null) {
			return (PoolData[])poolCacheObj;
		}
		IProvEngineConn providerConnection = ConnectionManager.CurrentProvEngine();
		if ( providerConnection == null ) { return null; }
		PoolData[] pools = providerConnection.ListPools(null).items; 
		AddToCache("poolCacheKey", pools);
		return pools;
	  }
	}
	
	/// <summary>
	/// This is an object rather than an int so that null can mean "not yet computed". It becomes 0
	/// when no pool is flagged as default, and the result is kept for the life of the wizard
	/// instance.
	/// </summary>
	object _defPoolID = null; 
	public int DefaultPoolID {
		get { 
			// get default pool of org
			if ( _defPoolID == null ) {
				_defPoolID = 0; 
				foreach (PoolData pool in Pools ) {
					if (pool.isDefault) {
						_defPoolID = pool.id;
						break; 
					}
				}
			}
			return (int)_defPoolID;
		}
	}

	/// <summary>
	/// Compares names exactly and case-sensitively, and returns -1 when no pool matches.
	/// </summary>
	public int GetPoolID(string poolName) {
		foreach ( PoolData pool in Pools ) {
			if ( pool.name == poolName ) {
				return (int) pool.id;
			}
		}
		return -1;
	}

	/// <summary>
	/// Returns null when no pool has the given ID.
	/// </summary>
	public string GetPoolName(int poolID) {
		foreach ( PoolData pool in Pools ) {
			if ( pool.id == poolID ) {
				return pool.name;
			}
		}
		return null;
	}

	// plan
	public SitePlanInfo CurrentPlanInfo {
		// Returns null when generalData has no "planname" or when that name is not among the
		// enabled plans.
		get {
			IDictionary generalDict = Data["generalData"] as IDictionary;
			string planname = generalDict["planname"] as string;
			if ( planname == null ) {
				return null; 
			}
			foreach ( PlanDefInfo plan in EnabledPlans ) {
				if (plan.Plan.Name == planname) {
					return (SitePlanInfo)plan;
				}
			}
			return null;
		}
	}

	public SitePlanInfo[] EnabledPlans {
		// Asks for site templates whose Enabled equals 1 and caches them. Without an engine
		// connection it returns null and caches nothing.
		get {
			object enabledPlansCacheObj = GetFromCache("plansCacheKey");
			if (enabledPlansCacheObj != null) {
				return (SitePlanInfo[])enabledPlansCacheObj;
			}
            IProvEngineConn providerConnection = ConnectionManager.CurrentProvEngine();
			if ( providerConnection == null ) { return null; }
			SearchObject search = new SearchObject();
			search.AddComparison(new Comparison("Enabled", 1));
			SitePlanInfo[] enabledPlans = providerConnection.GetSiteTemplateInfoList(search).plans;
			AddToCache("plansCacheKey", enabledPlans);
			return enabledPlans;
		}
	}
}
}
