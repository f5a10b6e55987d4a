/*
 * Connects the web hosting service to the VirtualService framework. CommonDefinitions supplies the
 * component name, version and ID. WebHostingFrontendVirtualService reports that ID and hands out
 * WebHostingForm instances in create, edit and view modes: once for a service, passing the Config
 * field, and once for a site plan, without it. It also lists four shortcut links, an icon and
 * three quota entries, and leaves both page links null.
 */
using System;
using LanmeFen.UI.I18N;
using Minonex.WVH;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.FormControl;
using Minonex.WVH.Framework;
using Minonex.WVH.ServiceFrontendPlugin;
using Minonex.WVH.ServicePlugin;

namespace Minonex.Services.WebHosting.Frontend
{
	public class CommonDefinitions
	{
		public static String _(string str)
		{
			return GlobalStrings.GetString(str);
		}

		#region Service Definitions
		public static String ComponentName
		{
			get
			{
				return "WebHosting";
			}
		}

		public static String ComponentVersion
		{
			get
			{
				return "2.0.0";
			}
		}

		public static String LongName
		{
			get
			{
				return _("MSGID_WVH_8F5D8F5");
			}
		}		

		/// <summary>
		/// A fresh ID is built on each read from the fixed name and version.
		/// </summary>
		public static ServiceComponentID PluginID
		{
			get
			{
				return new ServiceComponentID(CommonDefinitions.ComponentName, CommonDefinitions.ComponentVersion);
			}
		}
		#endregion
	}

    [Immovable()]
	public class WebHostingFrontendVirtualService : VirtualService
    {
        /// <summary>
        /// This is null until a caller sets it; whatever it holds when a form method runs is passed
        /// unchanged to that form.
        /// </summary>
        public WebHostingConfig Config = null;

		#region implementation
		public override ServiceComponentID PluginID
		{
			get
			{				
				return CommonDefinitions.PluginID;
			}
		}

		public override ServiceComponentForm CreateForm()
		{
			// Each form method pairs a form mode with the matching context operation, so keep the
			// two in step when adding one.
			return new WebHostingForm(ServiceComponentForm.Modes.Create, ContextObject.Operation.Create, Config);
		}
        
		public override ServiceComponentForm EditForm()
		{
			return new WebHostingForm(ServiceComponentForm.Modes.Edit, ContextObject.Operation.Edit, Config);
		}

		public override ServiceComponentForm OverviewForm()
		{
            return new WebHostingForm(ServiceComponentForm.Modes.View, ContextObject.Operation.View, Config);
        }

        public override ShortcutLink[] Shortcuts
        {
            get
            {
                int counter = 0;
                // counter fills slots 0 to 3 in order. The length must equal the number of links,
                // or a fifth assignment throws IndexOutOfRangeException.
                ShortcutLink[] list = new ShortcutLink[4];
                // Only this link and its icon use paths up the directory tree; the other three are
                // relative to the current page.
                list[counter++] = new ShortcutLink(_("MSGID_WVH_D4E4FF3"), "../../../images/icons/Services-List-Services.gif", "../list.aspx", "_top");
                list[counter++] = new ShortcutLink(_("MSGID_WVH_1AF1D734"), "ServiceDetails.gif", "ServiceDetails.aspx", "_top");
                list[counter++] = new ShortcutLink(_("MSGID_WVH_86C7A38"), "BWUsage.gif", "BWUsage.aspx", "_top");
                list[counter++] = new ShortcutLink(_("MSGID_WVH_21438C47"), "DiskUsage.gif", "DiskUsage.aspx", "_top");

                return list;
            }
        }

        public override string Icon
        {
            get
            {
                return "webhosting.gif";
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
			get
			{
				return null;
			}
		}

        #region implementation for site plan
        /// <summary>
        /// Site plan forms use the constructor without Config, so Config is not passed to them.
        /// </summary>
        public override ServiceComponentForm CreateSitePlan()
		{
			return new WebHostingForm(ServiceComponentForm.Modes.Create, ContextObject.Operation.CreateSitePlan);
		}
        
		public override ServiceComponentForm EditSitePlan()
		{
            return new WebHostingForm(ServiceComponentForm.Modes.Edit, ContextObject.Operation.EditSitePlan);
		}

		public override ServiceComponentForm OverviewSitePlan()
		{
			return new WebHostingForm(ServiceComponentForm.Modes.View, ContextObject.Operation.ViewSitePlan);
		}

        public override QuotaObject[] QuotaObjects
        {
            get
            {
                // All three entries share the same first identifier and differ in the second
                // identifier and in the integer passed last.
                QuotaObject[] resourceList = new QuotaObject[3];
                resourceList[0] = new QuotaObject("A053B184-325C-4f0b-9F45-0A3E095667CE", "F0758450-3059-459e-8549-999EFD94A8E9", 25);
                resourceList[1] = new QuotaObject("A053B184-325C-4f0b-9F45-0A3E095667CE", "E365F62C-76A1-4167-B08A-75443F8D488C", 1024);
                resourceList[2] = new QuotaObject("A053B184-325C-4f0b-9F45-0A3E095667CE", "B4317C72-E9F9-4954-8D26-BEBBC5F5D6F4", 5);
                return resourceList;
            }
        }        
        #endregion

        #endregion
    }
}
