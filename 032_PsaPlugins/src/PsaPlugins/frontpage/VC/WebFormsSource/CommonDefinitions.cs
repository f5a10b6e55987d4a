/*
 * Holds the identity of this component, which the form and component classes here share: its short
 * name, version and display name, and a ServiceComponentID built from the name and version. It
 * also has the _ helper, which forwards a key to GlobalStrings.GetString.
 */
using LanmeFen.UI.I18N;

using Minonex.CP.Lib.Pages;
using Minonex.WVH;
using Minonex.WVH.ServiceFrontendPlugin;


namespace Minonex.Services.FrontPage {
	public class CommonDefinitions 
	{
        // Handy definitions
        public static string _(string str)      // Helper Shorter than GlobalStrings.getString()
        {       
            return GlobalStrings.GetString(str);
        }



		public static string ComponentName
		{
			get {  return "frontpage"; }
		}
		
		public static string ComponentVersion
		{
			get {  return "2.0.0"; }
		}

		public static string LongName
		{
			get {  return _("MSGID_WVH_33E63F73"); }
		}

		public static ServiceComponentID ServiceComponentID
		{
			get{
				// Builds a new ServiceComponentID object on every read.
				return new ServiceComponentID(ComponentName, ComponentVersion);
				}
		}

		public static string GUID
		{
			get { return "{5DBD05CA-CE8F-4cb4-AD2A-8F7578CABA99}"; }
		}

	}
}
