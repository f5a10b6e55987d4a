/*
 * Registers the file manager as a virtual service component. It supplies no create, edit or
 * overview forms and points its overview page at ViewFileFolder.aspx. It also lists shortcuts to
 * the folder view and default-permission pages, plus one quota object.
 */
using Minonex.WVH.ServiceFrontendPlugin;
using LanmeFen.WVH;
using Minonex.WVH;

namespace Minonex.Services.FileManager
{
	public class FileManagerVirtualServiceComponent:VirtualServiceComponent
	{
	/// <summary>
	/// Starts as null and is not assigned anywhere in this class.
	/// </summary>
	public FileManagerVSCConfig Config =null;

		public FileManagerVirtualServiceComponent()
		{
		}
		public override Minonex.WVH.ServiceComponentID PluginID 
		{	
			get {return(CommonDefinitions.ServiceComponentID);}
		}
		public override ServiceComponentForm CreateForm () 
		{
			return (null);
		}
		public override ServiceComponentForm EditForm () 
		{
			return (null);
		}
		public override ServiceComponentForm OverviewForm () 
		{
			return (null);
		}
		public override string EditPage {
			get {
				return(null);
			}
		}
		public override string OverviewPage {
			get {
				return ("ViewFileFolder.aspx");
			}
		} 
		public override string Icon 
		{
			get {return("filemanager.gif");}
		}
		public override ShortcutLink[] Shortcuts 
		{
			get 
			{
				// A new array is built on each read; i goes 0 then 1, filling both slots.
				ShortcutLink[] shortcuts = new ShortcutLink[2];
				int i = 0;
				shortcuts[i++] = new ShortcutLink(_("MSGID_WVH_38EDCD22"),"ViewFileFolder.gif",
					"ViewFileFolder.aspx","_top");
				shortcuts[i++] = new ShortcutLink(_("MSGID_WVH_290DF9AA"),"SetDefaultPermission.gif",
					"SetDefaultPermission.aspx","_top");
				return shortcuts;
			}
		}
		public override QuotaObject[] QuotaObjects 
		{
			get 
			{
				QuotaObject[] result = new QuotaObject[1];
				// Built fresh on each read, with fixed identifiers and a value of 1000.0.
				result[0] = new QuotaObject("A053B184-325C-4f0b-9F45-0A3E095667CE","046A4333-F988-4a1e-89C1-11CD9CC44909",1000.0);
				return result;
			}
		}
	}
}
