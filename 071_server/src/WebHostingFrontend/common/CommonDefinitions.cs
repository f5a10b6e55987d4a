/*
 * Holds the web hosting component's fixed name and version, builds its ServiceComponentID from
 * them, and turns message IDs into localized text through GlobalStrings.
 */
using System;
using Minonex.WVH;
using LanmeFen.UI.I18N;

namespace Minonex.Services.WebHosting.Frontend.VirtualServiceAdmin
{
	public class CommonDefinitions
	{
		public static String _(string str)
		{
			return GlobalStrings.GetString(str);
		}

		#region Service Definitions
		public static String ComponentName
		{
			get
			{
				return "WebHosting";
			}
		}

		public static String ComponentVersion
		{
			get
			{
				return "2.0.0";
			}
		}

		public static String LongName
		{
			get
			{
				return _("MSGID_WVH_8F5D8F5");
			}
		}

		public static ServiceComponentID ServiceComponentID
		{
			get
			{
				// A new ID object is built on every read, always from the same two constants.
				return new ServiceComponentID(CommonDefinitions.ComponentName, CommonDefinitions.ComponentVersion);
			}
		}
		#endregion
	}
}
