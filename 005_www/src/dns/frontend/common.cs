/*
 * Identifies the DNS frontend component to the service plugin framework. CommonDefinitions holds
 * fixed identity values and a localized display name, and DNSServiceComponentInstance reports that
 * identity along with its icon, its entry pages and two shortcut links.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Minonex.WVH;
using LanmeFen;
using LanmeFen.WVH;
using LanmeFen.UI;
using LanmeFen.UI.Fliplist;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.I18N;
using Minonex.WVH.ServiceFrontendPlugin ;


namespace Minonex.Services.DNS
{
	/// <summary>
	/// 	Common pieces of information
	///		(ComponentName, ComponentVersion, and LongName)
	/// </summary>
	public class CommonDefinitions
	{
		public static String _( string str )
		{
			// Message IDs are resolved to display text through GlobalStrings, so LongName is
			// looked up on every access.
			return GlobalStrings.GetString( str );
		}			
		public static String ComponentName
		{
			get { return "msdns"; }
		}    
		public static String ComponentVersion
		{
			get { return "2.0.0"; }
		}    
		public static string LongName
		{
			get { return _("MSGID_DNS_2717FE0D");}
		}
		public static ServiceComponentID ServiceComponentID
		{
			// A new ID is built from the name and version on each read, so PluginID always matches
			// these two constants.
			get { return new ServiceComponentID ( ComponentName, ComponentVersion ); }
		}
		public static string GUID
		{
			get { return "{247FF151-95FD-4a2e-8389-F150E7DCD057}"; }
		}
	}

	///<summary>
	///		This class inherits from the ServiceComponentInstance 
	///		and is called for identification before handing 
	///		control to the frontend webpage
	///</summary>
	public class DNSServiceComponentInstance : ServiceComponentInstance
	{
		public override ServiceComponentID PluginID 
		{
			get { return CommonDefinitions.ServiceComponentID; }
		}

		public override ShortcutLink[] Shortcuts
		{
			get
			{
				ArrayList shortcuts = new ArrayList();
				shortcuts.Add ( new ShortcutLink ( _("MSGID_DNS_28A26851"), "ListZones.aspx" ) );
				shortcuts.Add ( new ShortcutLink ( _("MSGID_DNS_3AC2B8E"), "AddZone.aspx" ) );
				// ToArray with the element type yields a real ShortcutLink array, which lets the
				// cast succeed; links keep their insertion order.
				return (ShortcutLink[]) shortcuts.ToArray(typeof(ShortcutLink));
			}
		}

		public override String Icon 
		{ 
			get { return "DNS.gif"; } 
		}
		
		/// <summary>
		/// The overview page and the first shortcut both lead to ListZones.aspx.
		/// </summary>
		public override String OverviewPage { get { return "ListZones.aspx"; } }
		public override String EditPage { get { return "AddZone.aspx"; } }
	}

}
