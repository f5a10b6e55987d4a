/*
 * Per-user plugin for the FTP service. Its identity comes from the static name and version in
 * CommonDefinitions, and it names an icon plus an overview page and an edit page. The form methods
 * each build a UserOptions form in add, edit or overview mode and pass it VSCConfig. VSCConfig
 * starts as null and must be set before any form method runs, because UserOptions reads its
 * UserIsolationMode while building rows.
 */
using Minonex.WVH;
using Minonex.WVH.ServiceFrontendPlugin;

namespace Minonex.Services.msftpsvc
{
	/// <summary>
	/// User Plugin for MSFTP
	/// </summary>
	public class MSFTPVirtualServiceComponentUser: VirtualServiceComponentUser
	{
		#region Declaration
		public static string ComponentName
		{
			get { return CommonDefinitions.ComponentName;}
		}
		public static string ComponentVersion
		{
			get 
			{
				return CommonDefinitions.ComponentVersion;
			}
		}
		/// <summary>
		/// Returns the display name of the component
		/// </summary>
		public string LongName
		{
			//			MSGID_WVH_16B4625A
			get { return CommonDefinitions.LongName;}
		}

		//Owned Objects
		public MSFTPVSCConfig VSCConfig=null;
		#endregion

		#region Overridden Properties
		/// <summary>
		/// A new ServiceComponentID is built on each read from the static ComponentName and
		/// ComponentVersion, so two reads give equal values rather than the same object.
		/// </summary>
		public override ServiceComponentID PluginID
		{
			get
			{ return new ServiceComponentID(ComponentName, ComponentVersion); }
		}

		#region Form
		public override ServiceComponentForm CreateForm()
		{
			return new UserOptions(ServiceComponentForm.Modes.ADD,VSCConfig);
		}
		public override ServiceComponentForm EditForm()
		{
			return new UserOptions(ServiceComponentForm.Modes.EDIT,VSCConfig);
		}
		public override ServiceComponentForm OverviewForm()
		{
			return new UserOptions(ServiceComponentForm.Modes.OVERVIEW,VSCConfig);
		}
		#endregion

		/// <summary>
		/// A fresh one-element array is returned on each read, holding a single link to
		/// overview.aspx.
		/// </summary>
		public override ShortcutLink[] Shortcuts
		{
			get
			{
				ShortcutLink[] array=new ShortcutLink[1];
				array[0]=new ShortcutLink(_("MSGID_WVH_13E478CA"),"overview.aspx");
				return array;
			}
		}
		public override string Icon
		{
			get { return "files.gif"; }
		}
		public override string OverviewPage
		{
			get	{ return "overview.aspx";}
		}
		public override string EditPage
		{
			get	{ return "Edit.aspx"; }
		}
		#endregion

		public MSFTPVirtualServiceComponentUser()
		{}
	}
}
