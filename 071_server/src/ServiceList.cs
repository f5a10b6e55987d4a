/*
 * Holds the web hosting component's fixed identity, a name and version combined into a new
 * ServiceComponentID on each read, plus a helper that looks up localized strings by message ID for
 * the pages in this component.
 */
namespace Minonex.Services.WebHosting.Frontend.Service{
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using LanmeFen;
	using LanmeFen.UI.Fliplist;
	using Minonex.WVH;
	using Minonex.CP.Lib;
	
	public class CommonDefinitions
    {

	
		/// <summary>
		/// Every user-visible string in this component's pages passes through here, keyed by a
		/// message ID rather than literal text.
		/// </summary>
		public static string _(string str)
		{
			return LanmeFen.UI.I18N.GlobalStrings.GetString(str);
		}
			
		public static string ComponentName
		{
			get { return "WebHosting"; }
		}
        
		public static string ComponentVersion
		{
			get { return "2.0.0"; }
		}
        
		public static string LongName
		{
			get { return (_("MSGID_WVH_8F5D8F5")); }
		}

		public static ServiceComponentID ServiceComponentID
		{
			get 
			{
				return new ServiceComponentID(ComponentName, ComponentVersion);
			}
		}
	}
}
