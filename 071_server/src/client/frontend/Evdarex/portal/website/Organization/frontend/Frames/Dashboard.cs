/*
 * Builds the web hosting dashboard page for the working site. ReadQueryString stores the site's
 * WebHosting service and virtual service IDs in login-level data. RenderForm adds a
 * WebhostingDashboardSection when the site has the ignite or webalizer component, then always a
 * SiteOverviewSection. On the first, non-postback load, OnLoad gives each section's IgniteControl
 * the ignite config, the backend's ignite info and the ignite types grouped by category. OnLoad
 * reads the Dashboards list that RenderForm fills, after calling EnsureChildControls.
 */
using System;
using System.Collections;
using System.Web.UI;
using System.Web.UI.WebControls;

using Minonex.CP.Lib;
using LanmeFen.UI;
using LanmeFen.UI.I18N;
using LanmeFen.WVH;
using Minonex.Services.WebHosting;
using Minonex.WVH;

namespace Minonex.Services.WebHosting.Frontend.OrgAdmin
{
    public class Dashboard : Minonex.CP.siteadmin.VirtualServicePage
    {
	private ArrayList Dashboards = new ArrayList();
	private SiteOverviewSection SiteOverview;

	public void PrepareDashboards()
	{
	    // Ignite, Webalizer
	    if (ServiceAccess.HasVirtualServiceComponent("ignite")
		|| ServiceAccess.HasVirtualServiceComponent("webalizer")) 
	    {
		Dashboards.Add(new WebhostingDashboardSection());
	    }
	}

	// overriden to set the Service and VirtualService seesion variables for further processing
	protected override void ReadQueryString()
	{
	    base.ReadQueryString();

	    SiteInfo siteinfo = Globals.WorkingSiteInfo();
	    VirtualServiceInfo vsInfo = null;

	    foreach(VirtualServiceInfo info in siteinfo.Services)
	    {
		// Only the first service named WebHosting is used; if none matches, the session values are
		// left unchanged.
		if(info.VirtualService.ServiceName=="WebHosting")
		{
		    vsInfo=info;
		    break;
		}
	    }

	    //Adding service and virtualservice id to the session
	    if(vsInfo!=null)
	    {
		Globals.LoginLevelData["SelectedService"]=vsInfo.ServiceID;
		Globals.LoginLevelData["SelectedVirtualService"]=vsInfo.VirtualService.VirtualServiceID;
	    }
	}

	public override void RenderForm()
	{
	    PrepareDashboards();

	    Html output = new Html();
	    foreach (DashboardSection section in Dashboards) 
	    {
		output += section;
	    }

	    SiteOverview = new SiteOverviewSection();
	    output += SiteOverview;
	    this.HelpId = "wvh_using_the_dashboard";
	    SetHtml(output);
	}

	protected override void OnLoad(EventArgs e) 
	{
	    base.OnLoad(e);
	    if (!IsPostBack) 
	    {
		EnsureChildControls();
		WebHostingVSCBackend backend = new WebHostingVSCBackend();
		IDictionary info = backend.GetIgniteInfo();
		IDictionary igniteTypes = GetIgniteTypesForServiceComponents();
		EDictionary igniteConfig = IgniteConfig;

		foreach (DashboardSection section in Dashboards)
		{
		    // GetIgniteTypesForServiceComponents returns a Hashtable on every path, so this is
		    // true whenever that call returns.
		    section.HasIgnite = (igniteTypes != null);
		    section.IgniteControl.PrepareData(igniteConfig, info, igniteTypes, section.IgniteCategories);
		}
	    }
	}
	
	/// <summary>
	/// Returns the config of the first component named ignite, searching every service of the site
	/// in order, or null if there is none.
	/// </summary>
	protected EDictionary IgniteConfig
	{
	    get
	    {
		SiteInfo siteinfo = Globals.WorkingSiteInfo();

		foreach(VirtualServiceInfo info in siteinfo.Services)
		{
		    foreach(VirtualServiceComponentData comp in info.VirtualServiceComponents)
		    {
			if(comp.ComponentName == "ignite")
			    return comp.config;
		    }
		}
		return null;
	    }
	}

	/// <summary>
	/// Groups the backend's ignite type entries by their Category value, each key mapping to an
	/// ArrayList of entries in backend order. Example: entries with categories A, B, A give A with
	/// the first and third entries and B with the second.
	/// </summary>
	protected IDictionary GetIgniteTypesForServiceComponents()
	{
	    WebHostingVSCBackend backend = new WebHostingVSCBackend ();
	    IDictionary cats = new Hashtable();
	    IDictionary [] uiinfos = backend.GetIgniteTypeList();
	    
	    foreach (IDictionary info in uiinfos)
	    {
		// An entry without a string Category yields a null key, and Hashtable throws on a null
		// key.
		string category = info["Category"] as string;
		ArrayList filterlist = cats[category] as ArrayList;

		if (filterlist == null)
		{
		    filterlist = new ArrayList();
		    cats[category] = filterlist;
		}

		filterlist.Add(info);
	    }

	    return cats;
	}
   }
}
