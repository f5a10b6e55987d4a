/*
 * Describes a file manager service instance. It reports the same plugin ID as CommonDefinitions
 * and an icon, and returns null for its shortcuts, overview page and edit page.
 */
using Minonex.WVH.ServiceFrontendPlugin;

namespace Minonex.Services.FileManager
{
	public class FileManagerServiceComponentInstance:ServiceComponentInstance
	{
		public FileManagerServiceComponentInstance()
		{
		}
		
		public override Minonex.WVH.ServiceComponentID PluginID 
			{
				get {return((Minonex.Services.FileManager.CommonDefinitions.ServiceComponentID));}
			}		
		public override ShortcutLink[] Shortcuts 
			{
				get {return(null);}
			}		
		public override string Icon 
			{
				get {return("filemanager.gif");}
			}		
		public override string OverviewPage 
			{
				get {return(null);}
			}		
		public override string EditPage 
			{
				get {return(null);}
			}
	}
}
