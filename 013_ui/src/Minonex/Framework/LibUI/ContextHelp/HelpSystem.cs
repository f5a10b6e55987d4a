/*
 * A ContextHelp that uses online_help.gif as its default icon. The IsResAdmin overloads route
 * through the admin and locale folder choice.
 */
using System;
using System.Web;



namespace LanmeFen.UI
{
	public class HelpSystem:ContextHelp
	{
		public HelpSystem(String helpID):this(helpID, HttpContext.Current.Request.ApplicationPath + "/images/online_help.gif")
		{
		}

		public HelpSystem(String helpID, string imageUrl):base(helpID, imageUrl)
		{
		}

		public HelpSystem(String helpID, bool IsResAdmin):this(helpID, HttpContext.Current.Request.ApplicationPath + "/images/online_help.gif", IsResAdmin)
		{

		}
		public HelpSystem(String helpID, string imageUrl, bool IsResAdmin):base(helpID, IsResAdmin, imageUrl)
		{
		}
	}
}
