/*
 * Connects the msftpsvc virtual service to a front-end plugin framework by overriding base-class
 * hooks. The component identifies itself by a fixed name and version pair. For add, edit and
 * overview requests, on both site plans and normal users, it returns a new
 * AdvancedIISFtpServiceComponent. It also supplies page names, an icon, shortcut links and one
 * quota object. Shortcuts reads the Config field, so Config must be assigned before Shortcuts is
 * used.
 */
using System;
using System.Collections;

using Minonex.WVH;
using Minonex.WVH.ServiceFrontendPlugin;

namespace Minonex.Services.msftpsvc
{
	/// <summary>
	/// External Service Plugin for msftpsvc
	/// Provides presentation and representationl services for the msftpsvc 
	/// virtual service
	/// </summary>
	public class MSFTPVirtualServiceComponent: VirtualServiceComponent
	{
		/// <summary>
		/// Returns the component name of this object
		/// </summary>
		public static String ComponentName
		{
			get { return "msftpsvc";}
		}
		/// <summary>
		/// Returns the component version of this object
		/// </summary>
		public static String ComponentVersion
		{
			get 
			{
				return "2.0.0";
			}
		}
		/// <summary>
		/// Returns the display name of the component
		/// </summary>
		public String LongName
		{
			//			MSGID_WVH_16B4625A
			get { return _("MSGID_WVH_16B4625A");}
		}
		public static ServiceComponentID m_ID
		{
			// Builds a new ServiceComponentID on every read from ComponentName and
			// ComponentVersion, so PluginID never hands out a shared instance.
			get
			{ return new ServiceComponentID(ComponentName, ComponentVersion); }
		}

		//Owned Objects
		public MSFTPVSCConfig Config=null;

		#region Ctor
		public MSFTPVirtualServiceComponent():base()
		{
		}
		#endregion

		#region Overridden Properties
		public override ServiceComponentID PluginID 
		{
			get { return m_ID;}
		}
		#endregion

		#region Overridden UI Methods

		#region Site Plan
		public override ServiceComponentForm CreateSitePlan()
		{
			// Each factory returns a fresh form; the mode (ADD, EDIT or OVERVIEW) and operation
			// must match, here ADD with CREATE_SITE_PLAN.
			return new AdvancedIISFtpServiceComponent(ServiceComponentForm.Modes.ADD,ContextObject.Operation.CREATE_SITE_PLAN);
		}
		public override ServiceComponentForm EditSitePlan()
		{
			return new AdvancedIISFtpServiceComponent(ServiceComponentForm.Modes.EDIT,ContextObject.Operation.EDIT_SITE_PLAN);
		}
		public override ServiceComponentForm OverviewSitePlan()
		{
			return new AdvancedIISFtpServiceComponent(ServiceComponentForm.Modes.OVERVIEW,ContextObject.Operation.OVERVIEW_SITE_PLAN);
		}
		#endregion

		#region Regular User
		public override ServiceComponentForm CreateForm()
		{
			return new AdvancedIISFtpServiceComponent(ServiceComponentForm.Modes.ADD,ContextObject.Operation.CREATE_NORMAL);
		}
		public override ServiceComponentForm EditForm()
		{
			return new AdvancedIISFtpServiceComponent(ServiceComponentForm.Modes.EDIT,ContextObject.Operation.EDIT_NORMAL);
		}
		public override ServiceComponentForm OverviewForm()
		{
			return new AdvancedIISFtpServiceComponent(ServiceComponentForm.Modes.OVERVIEW,ContextObject.Operation.OVERVIEW_NORMAL);
		}
		#endregion

		public override string Icon
		{
			get	{ return "files.gif"; }
		}

		public override string EditPage
		{
			get	{ return "edit.aspx";	}
		}
		public override string OverviewPage
		{
			get { return "overview.aspx"; }
		}
		public override ShortcutLink[] Shortcuts
		{
			get 
			{	
				ArrayList links = new ArrayList();
				links.Add(new ShortcutLink(_("MSGID_WVH_13E478CA"),"overview.gif","overview.aspx","_top"));
				links.Add(new ShortcutLink(_("MSGID_WVH_20DF6E47"),"virtual_dir.gif","ListVirtualDir.aspx","_top"));
				links.Add(new ShortcutLink(_("MSGID_WVH_21288A23"),"listUserDiskUsage.aspx","_top"));
				// Config starts as null and nothing in this class sets it, so reading Shortcuts
				// before another piece of code assigns it throws NullReferenceException. The list
				// has three links, or five when SiteLogs is true.
				if (Config.SiteLogs)
				{
					links.Add(new ShortcutLink(_("MSGID_WVH_345B983"),"view_logs.gif","viewlogs.aspx","_top"));
					links.Add(new ShortcutLink(_("MSGID_WVH_A1F67B2"),"log_schedule.gif","managelogs.aspx","_top"));
				}
				// Converts the untyped ArrayList into a ShortcutLink array, keeping the order in
				// which the links were added.
				return (ShortcutLink[])links.ToArray(typeof(ShortcutLink));
			}
		}
		public override QuotaObject[] QuotaObjects
		{
			get
			{
				// Returns a new one-element array on each read, so callers can change it without
				// affecting later reads.
				QuotaObject[] quotaObjects = new QuotaObject[1];
				quotaObjects[0] = 
					new QuotaObject(	"A053B184-325C-4f0b-9F45-0A3E095667CE",// id for DB
											"54706BC6-B37C-477e-87E6-614896716CBC",
											1000.0);
				return quotaObjects;
			}
		}
		#endregion
	}
}
