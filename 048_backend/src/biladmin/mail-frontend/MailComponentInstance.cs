using Minonex.WVH;
using Minonex.WVH.ServiceFrontendPlugin;

namespace Minonex.Services.mail
{
	public class MailComponentInstance : ServiceComponentInstance
	{
		public override ServiceComponentID PluginID
		{
			get
			{
				return CommonDefinitions.ServiceComponentID;
			}
		}
		
		public override ShortcutLink[] Shortcuts
		{
			get
			{
				return null;
			}
		}
		
		// this is the icon of the domain link under the web domains fliplist
		public override string Icon
		{
			get
			{
				return "mail.gif";
			}
		}

		public override string OverviewPage
		{
			get
			{
				return null;
			}
		}
		
		
		public override string EditPage
		{
			get
			{
				return null;
			}
		}
		
	}
}
