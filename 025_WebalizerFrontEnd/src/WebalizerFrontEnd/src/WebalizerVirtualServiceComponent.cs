using System;
using Minonex.WVH.ServiceFrontendPlugin;
using ServiceComponentID = Minonex.WVH.ServiceComponentID;

	namespace Minonex.Services.Webalizer
	{
	/// <summary>
	/// Summary description for WebalizerVirtualServiceComponent.
	/// </summary>
	public class WebalizerVirtualServiceComponent : VirtualServiceComponent
	{
	
		//Required Implementation. This method is called to get the Component's plugin id.
		public override ServiceComponentID  PluginID 
		{
			get { return CommonDefinitions.ServiceComponentID;}
		}
		public WebalizerSvcConfig  Config = null;

		

		//Required Implementation. This method will be called to get the Create Page
		public override ServiceComponentForm CreateForm()
		{
			return null ;
		}

		//Required Implementation. This method will be called to get the Edit Page
		public override ServiceComponentForm EditForm()
		{
			 return null ;
		}

		//Required Implementation. This method will be called to get the overview form.
		public override ServiceComponentForm OverviewForm()
		{
			return null;
		}

        public override String EditPage 
        { 
            get { return null ;}
        }


		public override String OverviewPage 
		{ 
			get 
			{ 
				return "Reports.aspx";
			}
		}

		public override string Icon
		{
			get 
			{ 
				return "webalizer.gif"; 
			}
		}

		//Graphical Link to Webalizer.
		public override ShortcutLink [] Shortcuts
		{ 
			get 
			{ 
				return new ShortcutLink [] {new ShortcutLink(_("MSGID_WVH_1658A61F"), "Reports.gif", "Reports.aspx", "_top") }; 
			}
		}

		// Storage
		public override QuotaObject [] QuotaObjects
		{
			get
			{
			return new QuotaObject [] 
				{
					new QuotaObject("A053B184-325C-4f0b-9F45-0A3E095667CE",
						"9B9FE79D-C055-48ac-94BA-BC22E3B328CA",
						1000d) 
				};
			}
		}

	}
}
