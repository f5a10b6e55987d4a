/*
 * Holds the mail component's fixed identity: its name "mail", version, display name and GUID. It
 * also has a helper that passes a string key to GlobalStrings.GetString.
 */
namespace Minonex.Services.mail
{
	public class CommonDefinitions
	{
		public static string _(string str)
		{
			return LanmeFen.UI.I18N.GlobalStrings.GetString(str);
		}

		public static string ComponentName
		{
			get
			{
				return "mail";
			}
		}

		public static string ComponentVersion
		{
			get
			{
				return "1.5.0";
			}
		}

		public static string LongName
		{
			get
			{
				return _("MSGID_MAIL_753AF04");
			}
		}

		public static Minonex.WVH.ServiceComponentID ServiceComponentID
		{
			get
			{
				// A new ID object is built from ComponentName and ComponentVersion on every read.
				return new Minonex.WVH.ServiceComponentID(ComponentName, ComponentVersion);
			}
		}

		public static string GUID
		{
			get
			{
				return "{F1A598E5-D41E-412d-9860-A84BDFA4CA5E}";
			}
		}
	}
}
