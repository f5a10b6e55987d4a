using System;
using Minonex.WVH;

namespace Minonex.Services.PHP {
	/// <summary>
	/// Summary description for CommonDefinitions.
	/// </summary>
	public class CommonDefinitions {
		/// <summary>
		/// Returns the localized string for a message ID.
		/// </summary>
		public static String _(String str){
			return LanmeFen.UI.I18N.GlobalStrings.GetString(str);
		}

		/// <summary>
		/// Component name
		/// </summary>
		public static string ComponentName {
			get {
				return "php";
			}
		}

		/// <summary>
		/// Component version
		/// </summary>
		public static string ComponentVersion {
			get {
				return "2.0.0";
			}
		}

		/// <summary>
		/// <see cref="ServiceFrontendPlugin.ServiceComponentInstance.LongName"/>
		/// </summary>
		public static string LongName {
			get {
				return _("MSGID_WVH_18F7337F");
			}
		}

		/// <summary>
		/// Component ID.
		/// </summary>
		public static ServiceComponentID ServiceComponentID
		{
			get
			{
				 return new ServiceComponentID(
					  ComponentName, ComponentVersion);
			}
		}


		/// <summary>
		/// POA Service GUID.
		/// </summary>
		public static string GUID 
		{
			get 
			{
				return "{D8887305-C67B-44d3-87EE-A0327292CBF8}";
			}
		}
	}
}
