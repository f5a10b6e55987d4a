/*
 * User-level counterpart of the component. It reports the same name, version and display name as
 * CommonDefinitions, and builds its plugin ID from the name and version. The create, edit and
 * overview forms are all UserOptions, which differ only in the mode passed in. It offers one
 * overview shortcut, and it returns null for ParentActions, OverviewPage and EditPage.
 */
using System;
using System.Collections;

using VSCUBackend = Minonex.WVH.ServiceFrontendPlugin.VirtualServiceComponentUserBackendWrapper;
using Minonex.CP.debug;

using Minonex.WVH.ServiceFrontendPlugin;
using ServiceComponentID = Minonex.WVH.ServiceComponentID;
using LanmeFen.WVH;
using Minonex.CP.Lib.Pages;
using LanmeFen.UI.FormTable;

namespace Minonex.Services.FrontPage 
{
	/// <summary>
	/// User-level virtual service component for the FrontPage server extensions.
	/// </summary>
	public class FrontPageVirtualServiceComponentUser : VirtualServiceComponentUser
	{
		#region public member
		#endregion 
		#region properties
		public static string ComponentName
		{
			get { return CommonDefinitions.ComponentName; }
		}
		
		public static string ComponentVersion
		{
			get { return CommonDefinitions.ComponentVersion; }
		}

		public string LongName
		{
			get { return CommonDefinitions.LongName; }
		}

		public override ServiceComponentID PluginID
		{
			get{
                // Gives the same name and version as CommonDefinitions.ServiceComponentID, built
                // as a new object on every read.
                return new ServiceComponentID(ComponentName, ComponentVersion);
				}
		}
		#region get component specific forms
		public override ServiceComponentForm CreateForm() 
		{
			return new UserOptions(ServiceComponentForm.Modes.Add);
		}

		public override ServiceComponentForm EditForm() 
		{
			return new UserOptions(ServiceComponentForm.Modes.Edit);
		}

		public override ServiceComponentForm OverviewForm() 
		{
			return new UserOptions(ServiceComponentForm.Modes.Overview);
		}
		#endregion
		#region Menu/Shortcut Pages
		public override ShortcutLink[] ParentActions 
		{
			// Returns null rather than an empty array.
			get { return null; }
		}
		
		public override ShortcutLink[] Shortcuts 
		{
			get 
			{
				ArrayList v = new ArrayList();
				// Links to Overview.aspx, not the overviewFPSE.aspx page that the service-level
				// classes use.
				v.Add(new ShortcutLink(_("MSGID_WVH_13E478CA"), "Overview.aspx"));
				return (ShortcutLink[])v.ToArray(typeof(ShortcutLink));
			}
		}
		
		public override string Icon 
		{
			get { 
				return "frontpage.gif";
			}
		}
		
		public override String OverviewPage 
		{
			get 
			{
				return null;
			}
		}

		public override String EditPage 
		{
			get { return null; }
		}
		#endregion
		#endregion
	}
}
