/*
 * Holds the file manager component's identity and text lookup: the name and version combine into
 * its ServiceComponentID, and _ maps message IDs to display text through GlobalStrings.
 */
using Minonex.WVH;
using LanmeFen;
using LanmeFen.WVH;
using LanmeFen.UI.I18N;

namespace Minonex.Services.FileManager
{
	public class CommonDefinitions
	{
		public static string _(string str) 
		{
			return GlobalStrings.GetString(str);
		}
		public static string ComponentName 
		{
			get 
			{
				return "filemanager";
			}
		}
		public static string ComponentVersion 
		{
			get 
			{
				return "2.0.0";
			}
		}
		public static string LongName 
		{
			get 
			{
				return _("MSGID_WVH_132338EF");
			}
		}
		
		/// <summary>
		/// A new ID object is built on every read, from "filemanager" and "2.0.0".
		/// </summary>
		public static ServiceComponentID ServiceComponentID 
		{
			get 
			{
				return new ServiceComponentID(CommonDefinitions.ComponentName,CommonDefinitions.ComponentVersion);
			}
		}

		public static string GUID
		{
			get
			{
				return "{FC1411BC-8BDC-4c72-B7DF-C23F4463CD56}";
			}
		}
		
	}
}
