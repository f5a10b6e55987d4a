/*
 * Per-service options step of the user template wizard. CreateOptionsTable builds an options table
 * for the current virtual service and hands it two callbacks, which the table uses to obtain the
 * plugin form for the service itself and for each of its components. Both callbacks find the
 * plugin by name and version through ServiceManager, throw PluginMissingException if none is
 * found, and return the plugin's create form when the wizard is in New mode and its edit form
 * otherwise.
 */
using System.Collections;
using System.Resources;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.TreeWizard;
using Minonex.Resource;
using Minonex.WVH;
using Minonex.CP;
using Minonex.CP.common;
using Minonex.CP.common.widgets.plans;
using Minonex.CP.services;
using LanmeFen.UI.Controls;
using ServiceComponentForm=Minonex.WVH.ServiceFrontendPlugin.ServiceComponentForm;


namespace Minonex.CP.siteadmin.usertemplates
{
    public class ServiceConfigWizardPage : BasePlanServiceOptionsConfigPage, IControlledValidation
    {
        public ServiceConfigWizardPage(string id, TreeNode t, Hashtable data)
            : base(id, t, data)
        {
        }

        /// <summary>
        /// Uses as, so this is null whenever Service holds a ComponentBundle that is not a
        /// VirtualServiceInfo.
        /// </summary>
        protected VirtualServiceInfo VirtualServiceInfo
        {
            get
            {
                return Service as VirtualServiceInfo;
            }
        }

        protected override void LoadPageData(System.Collections.IDictionary data)
        {
            // The title is the message text followed by the localized display name of the service.
            Title = _("MSGID_1151") + _(VirtualServiceInfo.VirtualService.ServiceDisplayName); // "User Template - "
            Description = _("MSGID_752"); // "Edit the parameters for this service below.";
            base.LoadPageData(data);
        }


        protected override IServiceOptionsTable CreateOptionsTable()
        {
            IServiceOptionsTable options =
                new VirtualServiceOptionsTable(VirtualServiceInfo, true);

            options.ServiceFormCreator = new ServiceOptionsFormCreator(GetServiceOptionsForm);
            options.ServiceComponentFormCreator = new ServiceComponentOptionsFormCreator(GetServiceComponentOptionsForm);

            return options;
        }


        private ServiceComponentForm GetServiceOptionsForm(ComponentBundle service)
        {
            // The table passes the service bundle here; only a VirtualServiceInfo supplies the
            // name and version used as the plugin key.
            VirtualServiceInfo vsinfo = service as VirtualServiceInfo;

            ServiceComponentID ssid = new ServiceComponentID(
                                            vsinfo.VirtualService.ServiceName,
                                            vsinfo.VirtualService.ServiceVersion);
            
            Minonex.WVH.ServiceFrontendPlugin.IVirtualServiceUser plugin = ServiceManager.GetVirtualServiceUser(ssid);
            if (plugin == null)
            {
                throw new PluginMissingException(vsinfo.Name);
            }
			if (Wizard.Mode == FormTableMode.New)
			{
				return plugin.CreateForm();
			}
            return plugin.EditForm();
        }

        private ServiceComponentForm GetServiceComponentOptionsForm(ComponentData svccomp)
        {
            ServiceComponentID ssid = new ServiceComponentID(
                                            svccomp.ComponentName,
                                            svccomp.ComponentVersion);

            Minonex.WVH.ServiceFrontendPlugin.IVirtualServiceComponentUser plugin = 
                          ServiceManager.GetVirtualServiceComponentUser(ssid);
            if (plugin == null)
            {
                throw new PluginMissingException(svccomp.ComponentName + " " + svccomp.ComponentVersion);
            }

            // The component data is handed to the plugin before either form is requested; the as
            // cast gives null for other ComponentData types.
            VirtualServiceComponentData vscd = svccomp as VirtualServiceComponentData;
            plugin.VirtualServiceComponentData = vscd;
			if (Wizard.Mode == FormTableMode.New)
			{
				return plugin.CreateForm();
			}
            return plugin.EditForm();
        }

        /// <summary>
        /// Always false for IControlledValidation.
        /// </summary>
        public bool NeedsValidation
        {
            get
            {
                return false;
            }
        }
	}
}
