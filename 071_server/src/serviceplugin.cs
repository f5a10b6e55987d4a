/*
 * Registers the web hosting frontend plugin under the component's identity. It exposes one
 * shortcut to the reseller bandwidth usage page. It returns null for the icon, overview page and
 * edit page.
 */
namespace Minonex.Services.WebHosting.Frontend.Service{
	using System.Web.UI.WebControls;
	using LanmeFen;
	using Minonex.WVH;
	using Minonex.WVH.ServiceFrontendPlugin;
	
	public class WebHostingFrontend : Service
	{
		public override ServiceComponentID PluginID
		{
			get { return CommonDefinitions.ServiceComponentID; }
		}
		
		
		public  override ShortcutLink[] Shortcuts
		{
			get
			{
				// A new array is built on every read, so callers never share one instance.
				ShortcutLink[] links = new ShortcutLink[1];
				links[0] = new ShortcutLink(_("MSGID_WVH_3B1DFDE9"), "../../../images/icons/service-report-usage.gif", 
					"ResBWUsage.aspx", null);
				
				return links;
			}
		}
		
		public override string Icon
		{
			get
			{
				return null;
			}
		}
		
		public override string OverviewPage
		{
			get
			{
				return null;
			}
		}
		
		public override string EditPage
		{
			get
			{
				return null;
			}
		}
	}
}
