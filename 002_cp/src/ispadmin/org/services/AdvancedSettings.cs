/*
 * Renders a shortcut table for the current organization service, with one group for each service
 * component whose plugin exposes parent-action links. Each link is a LinkButton. Clicking it
 * stores the component's service-component and virtual-service-component keys in login-level data
 * and then redirects to the link's URL. The button keeps its keys and URL in ViewState, so they
 * are still there on the postback that raises Click.
 */
using System;
using System.Web.UI.WebControls;

using LanmeFen.UI.I18N;
using Minonex.WVH.VirtualServiceComponentSettingPlugin;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.FormTable.FormCreator;
using LanmeFen.UI.ShortCut;

using Minonex.CP.Lib;

namespace Minonex.CP.ispadmin.sites{
public class AdvancedSettings : OrgServiceBasePage {

	protected override void RenderCanvas() {

		Html content = new Html();
		// VirtualServiceInfo comes from OrgServiceBasePage and throws when the current service ID
		// matches none of the site's services.
		ParentActionsShortcuts shortcuts = new ParentActionsShortcuts(VirtualServiceInfo, new EventHandler(OnServiceClick)); 
		HelpId = "advanced_settings";
		content += shortcuts;
		SetHtml(content);	
	}	// RenderCanvas

	protected override void InitializePageData() { 
	}	// InitializePageData()

	private void OnServiceClick(object sender, EventArgs e) {
		VSCLinkButton lbutton = (VSCLinkButton)sender;
		Globals.LoginLevelData["SelectedVirtualService"] = lbutton.SCKey;
		Globals.LoginLevelData["SelectedVirtualServiceComponent"] = lbutton.VSCKey;
		// Passing false lets the request finish instead of ending the response at once.
		Response.Redirect(lbutton.Url, false);
	}
}

} 

//Parent Action Classes

namespace Minonex.CP.ispadmin.sites{

using System;
using LanmeFen;
using LanmeFen.UI;
using LanmeFen.DataBase;
using LanmeFen.UI.I18N;
using Minonex.WVH;
using LanmeFen.UI.ShortCut;
using Minonex.CP.services;
using Minonex.WVH.ServiceFrontendPlugin;
using Minonex.ResourceManager;

// shortcut selection table
public class ParentActionsShortcuts : ShortCutTable, IGlobalization {

	/// <summary>
	/// All groups go into one untitled section. A component whose plugin is not found, or whose
	/// plugin returns no links, gets no group. The group's icon is taken from the plugin as
	/// IPageNavigation.
	/// </summary>
	public ParentActionsShortcuts(VirtualServiceInfo vsinfo, EventHandler eventHandler){
		Title = string.Format(_("MSGID_37"));
		ShortCutSection section = new ShortCutSection(null);
		Sections.Add(section);
		foreach( VirtualServiceComponentData vsc in vsinfo.VirtualServiceComponents){
			IVirtualServiceComponent ins = ServiceManager.GetVirtualServiceComponent(vsc);
			if ( ins != null ) {
				ShortcutLink[] links = ins.ParentActionURLs;
				if ( links != null && links.Length > 0 ){
					IPageNavigation pagenav = ins as IPageNavigation;
					ShortCutGroup cutGroup = new ShortCutGroup(pagenav.IconURL, _(vsc.DisplayName), null);
					foreach ( ShortcutLink sl in links ){
						ServiceComponentKey sckey = vsc.ServiceComponentID;
						VirtualServiceComponentKey vsckey = vsc.VirtualServiceComponentID;
						cutGroup.ShortCuts.Add(new VSCShortCut(sl.Text, sl.Url, sckey, vsckey, eventHandler));
					}
					section.Groups.Add(cutGroup);
				}
			}
		}
	}

	/// <summary>
	/// The explicit IGlobalization member forwards to _.
	/// </summary>
	string IGlobalization._(string key) { return _(key);	}
}	// ParentActionsShortcuts

// created for changing the service parent Actions so that the services can have a defined way of doing it
//shortcut to observe services' shortcuts
internal class VSCShortCut : ShortCut {
	private VSCLinkButton m_Button;

	public VSCShortCut(string title, string url, ServiceComponentKey sckey, VirtualServiceComponentKey vsckey, EventHandler handler) : base(title, url){
		m_Button = new VSCLinkButton();
		m_Button.Text = Title;
		m_Button.Click += handler;
		m_Button.Url = url;
		m_Button.SCKey = sckey;
		m_Button.VSCKey = vsckey;
	}

	/// <summary>
	/// The button replaces a plain link, so a click posts back and runs the handler, which records
	/// the keys before redirecting.
	/// </summary>
	public override System.Web.UI.Control Render(){
        return m_Button;
	}
}

/// <summary>
/// These values sit in ViewState because the Click handler reads them on a later postback, after
/// the object that set them is gone.
/// </summary>
internal class VSCLinkButton : LinkButton {
	// The serviceComponentkey of the serviceComponent
	public ServiceComponentKey SCKey {
		get { return (ServiceComponentKey)ViewState["ServiceComponentKey"];}
		set { ViewState["ServiceComponentKey"] = value; }
	}

	// The virtualservicecomponentkey of the serviceComponent
	public VirtualServiceComponentKey VSCKey {
		get { return (VirtualServiceComponentKey)ViewState["VirtualServiceComponentKey"]; }
		set { ViewState["VirtualServiceComponentKey"] = value; }
	}

	// The redirect url of the serviceComponent
	public string Url {
		get { return (string)ViewState["Url"]; }
		set { ViewState["Url"] = value; }
	}
}
} 
