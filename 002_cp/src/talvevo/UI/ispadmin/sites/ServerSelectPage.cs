/*
 * Wizard step in the organization wizard that binds a resource list to its single service
 * configuration. The wizard's shared dictionary holds an IDictionary under "servicesSettings",
 * whose entry keyed by 1 carries a VirtualServiceInfo under "config". LoadPageData binds a
 * ResourceFliplist to that object, and SavePageData resets the ResourceID of each of its
 * components. The fliplist is created in CreateChildControls, so loading relies on that having run
 * first.
 */
using System;
using System.Web.UI;
using LanmeFen.UI;
using LanmeFen.UI.Wizard;
using Wizard = LanmeFen.UI.Wizard.Wizard;
using Minonex.WVH;
using Minonex.WVH.ServiceFrontendPlugin;
using System.Collections;
using Minonex.CP.common;
using Minonex.CP.common.widgets.plans;
using System.Web.UI.WebControls;
using Minonex.CP.Lib;
using LanmeFen.DataBase;
using LanmeFen;
using Minonex.ResourceManager;

namespace Minonex.CP.ispadmin.sites
{
	public class ServerSelectPage : WizardPage
	{
		private string _dataKey;
		private VirtualServiceInfo vsi;
		ResourceFliplist _resourceList;

		public string DataKey
        {
			get { return _dataKey;}
		}

		public ServerSelectPage(Wizard wizard) : base(wizard)
        {
			_dataKey = "servicesSettings";
			this.Title = _("MSGID_522");
			this.Description = _("MSGID_753");
		}

        public OrgWizard Wizard
        {
            // Throws InvalidCastException if the page was built with a wizard that is not an
            // OrgWizard.
            get { return (OrgWizard)base.Wizard; }
        }

        protected virtual void SetDefaultPageData(IDictionary data)
        {
        }

		protected override void LoadPageData(IDictionary data)
        {
            // The entry under DataKey must be an IDictionary, or indexing it throws. A missing
            // service entry or config only leaves the list unbound.
            IDictionary servicesSettings = data[DataKey] as IDictionary;
            IDictionary servicedata = servicesSettings[1] as IDictionary; // there is only one service (OS Factory)

            if (servicedata != null)
            {
                vsi = servicedata["config"] as VirtualServiceInfo;
                if (vsi != null)
                {
                   _resourceList.DataSource = new ResourceDataSource(vsi); //assing dataSource    
                   _resourceList.UpdateData();

                }
            }

		}

		protected override void SavePageData(IDictionary data)
        {
            IDictionary servicesSettings = data[DataKey] as IDictionary;
            IDictionary servicedata = servicesSettings[1] as IDictionary; // there is only one service (OS Factory)

            if (servicedata != null)
            {
                vsi = servicedata["config"] as VirtualServiceInfo;

                if (vsi != null)
                {
                    // The fliplist selection is not read here; every component's ResourceID simply
                    // becomes -1.
                    foreach (VirtualServiceComponentData cmp in vsi.VirtualServiceComponents)
                    {
                        cmp.ResourceID = -1;
                    }
                }
            }
		}

		protected override void CreateChildControls()
        {
			_resourceList = new ResourceFliplist();
            Controls.Add(_resourceList);
		}
		
		// page settings

		public override Type NextPage
		{
            get { return Wizard.NextServicePage(); }
		}	
	}
}
