/*
 * Final, read-only step of the reseller wizard: NextPage returns null and SavePageData stores
 * nothing. CreateChildControls first builds a read-only reseller form. Then, for each service the
 * wizard has selected, it builds an optional pool name form and a quota overview table, both
 * filled from wizard.Data["servicesSettings"] under that service's ID. LoadPageData then fills the
 * reseller form from the wizard's CreateResellerInfo, so it relies on CreateChildControls having
 * created _summaryForm first.
 */
using System;
using System.Collections;
using System.Collections.Specialized;

using Microsoft.Web.UI.WebControls;
using Minonex.Common;
using Minonex.ResourceManager;
using Minonex.WVH;
using Minonex.WVH.PVEBase;
using LanmeFen;
using LanmeFen.UI;
using LanmeFen.UI.Wizard;
using LanmeFen.UI.FormTable;
using Minonex.CP;
using Minonex.CP.Lib;
using Minonex.CP.ispadmin.rm;

namespace Minonex.CP.ispadmin.reseller
{
    public class SummaryWizardPage : WizardPage
    {
        protected EditResellerForm	_summaryForm;
        /// <summary>
        /// Count of selected services, set in CreateChildControls. _poolForms and _quotaTables have
        /// this length and share the service index.
        /// </summary>
        protected int               numServices = 0;

        // Contains one pool form per service
        protected FormTable[] _poolForms;
        /// <summary>
        /// One quota overview per selected service, at the same index the service has in
        /// SelectedServices.
        /// </summary>
        protected OverviewServiceQuotaTable[]	_quotaTables;

        public SummaryWizardPage(LanmeFen.UI.Wizard.Wizard wizard) : base(wizard )
        {			
            this.Title			= this._("MSGID_645");
            this.Description	= this._("MSGID_900");
        }

        public override Type NextPage { get { return null; } }

        protected virtual void SetDefaultPageData (IDictionary data)
        {
            // Do nothing
        }

        protected override void LoadPageData(IDictionary data)
        {
            // Downcast to the proper wizard
            ResellerWizard wizard = (ResellerWizard)Wizard;

            // If the wizard has no reseller data yet, the summary form is left empty.
            CreateResellerInfo rinfo = wizard.GetCreateResellerInfo ();
            ResellerData data_store = rinfo.Reseller;
            if (data_store != null)
            {
                this._summaryForm.LoadFormWithResellerData(data_store);
            }
        }

        protected override void SavePageData(IDictionary data)
        {
            // Do nothing
        }

        protected override void CreateChildControls()
        {
            this._summaryForm = new EditResellerForm();
				
            // "With Reseller" help message is displayed if logged in as admin on the reseller pages
            this._summaryForm.Help = new ContextHelp("add_reseller_step6", ConnectionManager.CurrentProvEngine().Login.IsResAdmin);
            this._summaryForm.Title = _("MSGID_270");
            // Read-only with no buttons, so the wizard's own navigation is the only way on from
            // this page.
            this._summaryForm.Mode = FormTableMode.Readonly;
            this._summaryForm.HasButtons = false;
            Controls.Add(this._summaryForm);
            Controls.Add(HtmlUtil.Br());

            // Downcast to the proper wizard
            ResellerWizard wizard = (ResellerWizard)Wizard;

            ComponentBundle [] services = wizard.SelectedServices;
            numServices = services.Length;
            _poolForms = new FormTable[numServices];
            _quotaTables = new OverviewServiceQuotaTable [numServices];

            for (int i = 0; i < numServices; i++)
            {
                ServiceInfo service = (ServiceInfo)services[i];
                int serviceId = service.Service.ServiceID.ID;
                // Each selected service must already have an entry in servicesSettings that holds
                // a "serviceQuotas" and a "serviceComponentQuotas" dictionary. If a service has no
                // entry, the chained cast indexes into null and throws.
                IDictionary svcquotas = (IDictionary)((IDictionary)(((IDictionary)wizard.Data["servicesSettings"])[serviceId]))["serviceQuotas"];
                IDictionary serviceComponentQuotaDict = (IDictionary)((IDictionary)(((IDictionary)wizard.Data["servicesSettings"])[serviceId]))["serviceComponentQuotas"];	

                // Without pools, _poolForms[i] stays null for every service.
                if (Globals.HasPools)
                {
                    string poolname = (string)((IDictionary)(((IDictionary)wizard.Data["servicesSettings"])[serviceId]))["poolname"];
                    _poolForms[i] = CreatePoolSelectionForm(i, poolname);
                    Controls.Add(_poolForms[i]);
                }

                // Add the quotas to the page
                _quotaTables[i] = new OverviewServiceQuotaTable(service, GetQuotas(service, svcquotas, serviceComponentQuotaDict));
                Controls.Add(_quotaTables[i]);
                Controls.Add(HtmlUtil.Br());
            }
        }
	
        /// <summary>
        /// Collects the service-level quotas first, then each component's quotas in the order of
        /// sinfo.ServiceComponents. Components with no entry, or with an entry that is not a
        /// Hashtable, are skipped. svcquotas must be a Hashtable, because it is cast to one.
        /// </summary>
        private QuotaData[] GetQuotas(ServiceInfo sinfo, IDictionary svcquotas, IDictionary serviceComponentQuotaDict)
        {
            ArrayList resourceQuotas = new ArrayList();
            resourceQuotas.AddRange(Minonex.CP.ispadmin.rm.server.RegisterServerWizard.QuotaHashAsQuotaData((Hashtable) svcquotas));

            foreach (ServiceComponentData scData in sinfo.ServiceComponents)
            {
                int serviceComponentId = scData.ServiceComponentID.ID;
                if (serviceComponentQuotaDict.Contains(serviceComponentId))
                {
                    Hashtable qs = serviceComponentQuotaDict[serviceComponentId] as Hashtable;
                    if (qs != null) 
                    {
                        resourceQuotas.AddRange(Minonex.CP.ispadmin.rm.server.RegisterServerWizard.QuotaHashAsQuotaData( qs ) );
                    }
                }
            }

            return (QuotaData[])resourceQuotas.ToArray(typeof(QuotaData));
        }

        private FormTable CreatePoolSelectionForm(int i, string poolname)
        {
            FormTable poolform = new FormTable();
            poolform.Mode = FormTableMode.Add;
            poolform.HasButtons = false;
            poolform.Title = _("MSGID_373");
			
            // The index suffix keeps row names distinct across the pool forms; the third service,
            // for example, gets "poolname2".
            TextBoxRow poolnamerow = new TextBoxRow("poolname"+i, _("MSGID_1138"));
            poolnamerow.AddStyle = FormTableRowStyle.Required;
            poolform.Rows.Add(poolnamerow);
			
            IDictionary hashtable = new ListDictionary();
            // Prefills the required pool name field with the name stored in the wizard settings
            // for this service.
            hashtable["poolname"+i] = poolname;
            poolform.SetFormProperties(hashtable);
            return poolform;
        }

    }
}
