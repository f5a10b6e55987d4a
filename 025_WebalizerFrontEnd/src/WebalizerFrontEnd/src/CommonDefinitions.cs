/*
 * Supplies the component's fixed identity (name, version and localized long name) and builds the
 * ServiceComponentID from the name and version.
 */
using LanmeFen.UI.I18N;
using Minonex.WVH.ServiceFrontendPlugin;
using Minonex.WVH;

namespace Minonex.Services.Webalizer
{

	public class CommonDefinitions
	{
		#region Constants

		/// <summary>
		/// Looks up the localized text for a message id through GlobalStrings.
		/// </summary>
		public static string _(string str) 
		{ 
			return GlobalStrings.GetString(str);
		}		
		
		public static string ComponentName
		{
			get{return "webalizer";}
		}
		
		public static string ComponentVersion
		{
			get{return "1.0.0";}
		}

		public static string LongName
		{
			get{return _("MSGID_WVH_15237327");}
		}


		#endregion "Constants"
	
	
		#region Common

		/// <summary>
		/// Builds a new ID object on every read, pairing "webalizer" with "1.0.0".
		/// </summary>
		public static ServiceComponentID ServiceComponentID
		{
			get { return new ServiceComponentID(ComponentName, ComponentVersion);}
		}

		#endregion "Common"
	}
}
