/*
 * Connects the web hosting component to the VirtualService framework with no UI of its own. It
 * reports the shared component ID, while the icon, both page links and all three forms come back
 * null.
 */
using System;
using Minonex.WVH;
using Minonex.WVH.ServiceFrontendPlugin;

namespace Minonex.Services.WebHosting.Frontend.VirtualServiceAdmin
{
	public class WebHostingFrontend: VirtualService
	{
		#region implementation
		public override ServiceComponentID PluginID
		{
			get
			{				
				// Taken from CommonDefinitions, so this plugin reports the same name and version
				// that the shared definitions build.
				return CommonDefinitions.ServiceComponentID;
			}
		}

        public override ShortcutLink[] Shortcuts
        {
            get
            {
                // The array has two elements and neither is assigned, so callers get a length of
                // two with each entry null.
                ShortcutLink[] list = new ShortcutLink[2];
                
                return list;
            }
        }

        public override string Icon
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the link to overview aspx page
        /// </summary>
        public override String OverviewPage
		{
			get
			{
				return null;
			}
		}

        /// <summary>
        /// Returns the link to edit aspx page
        /// </summary>
        public override String EditPage
		{
			get
			{
				return null;
			}
		}

        public override ServiceComponentForm OverviewForm()
        {
            return null;
        }
        
		public override ServiceComponentForm EditForm()
		{
            return null;
        }

        public override ServiceComponentForm CreateForm()
		{
            return null;
        }
		#endregion
	}
}
