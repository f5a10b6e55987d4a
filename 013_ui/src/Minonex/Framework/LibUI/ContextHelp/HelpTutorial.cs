/*
 * A ContextHelp whose anchor shows localized MSGID_728 text instead of an image, with
 * tutorial_banner.gif as the default image URL.
 */
using System;
using System.Web;

namespace LanmeFen.UI
{
	public class HelpTutorial:ContextHelp
	{
		public HelpTutorial(String helpID):this(helpID,HttpContext.Current.Request.ApplicationPath + "/images/tutorial_banner.gif")
		{
			// When the base constructor failed, the EmptyHelpAnchor clears this text again before
			// rendering.
			_helpAnchor.Text=_("MSGID_728");
		}

		public HelpTutorial(string helpID,bool IsResAdmin):this(helpID,HttpContext.Current.Request.ApplicationPath + "/images/tutorial_banner.gif",IsResAdmin)
		{
		   _helpAnchor.Text=_("MSGID_728");
		}
		public HelpTutorial(String helpID, string imageUrl):base(helpID, imageUrl)
		{			
			_helpAnchor.Text=_("MSGID_728");
		}

		public HelpTutorial(String helpID, string imageUrl, bool IsResAdmin):base(helpID, IsResAdmin, imageUrl)
		{			
			_helpAnchor.Text=_("MSGID_728");
		}
	}
}
