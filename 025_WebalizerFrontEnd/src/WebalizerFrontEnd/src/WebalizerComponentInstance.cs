using Minonex.WVH.ServiceFrontendPlugin;
using Minonex.WVH;
using System;

namespace Minonex.Services.Webalizer
{
	/// <summary>
	/// Summary description for WebalizerComponentInstance.
	/// </summary>
	public class WebalizerComponentInstance : ServiceComponentInstance
	{
		//Required Implementation.WVHServices will get called PluginID and will return the
		//CommonDefinitions.ServiceComponentID
		public WebalizerComponentInstance(){
				
		}
			
		public override ServiceComponentID  PluginID 
		{
			get 
			{ 
				return CommonDefinitions.ServiceComponentID;
			}
		}

		//Graphical Link to Webalizer.
		public override ShortcutLink [] Shortcuts
		{ 
			get 
			{ 
				return null;
			}
		}
		public override string Icon
		{
			get 
			{ 
				return "webalizer.gif"; 
			}
		}

		//Where should a user go when they click on the Icon?
		public override String OverviewPage 
		{ 
			get 
			{ 
				return  null ;
			}
		}

        public override String EditPage 
        { 
            get { return null ;}
        }
	}

} // namespace Minonex.Services.Webalizer
