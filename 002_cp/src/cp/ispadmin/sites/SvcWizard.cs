/*
 * Runs a wizard that adds services to a site and ends with a read-only summary. SvcWizard sets the
 * page types it uses. When an organization ID is given, it seeds the wizard defaults from the
 * site's current services through SetSiteInfo. Its Services property offers only services the site
 * does not have yet, and caches that filtered list so later pages reuse it. The selection page
 * allows only cancel when that list is empty. AddServiceSummaryWizardPage builds its rows and
 * fills them from the wizard's SiteInfo, using the same per-service keys in both steps.
 */
using System;
using System.Collections;
using System.Collections.Specialized;

using LanmeFen;
using LanmeFen.UI;
using LanmeFen.UI.Wizard;
using LanmeFen.UI;
using LanmeFen.UI.HTML;
using LanmeFen.UI.FormTable;
using Minonex.WVH;
using Minonex.CP.Lib;
using Minonex.CP.common.widgets.plans;
using Minonex.ObjectIndex;

namespace Minonex.CP.ispadmin.sites
{
	public class SvcWizard : OrgWizard
	{
        /// <summary>
        /// Sets which page types serve as the first page, the service configuration page and the
        /// summary page; the OUID is kept for DoSetDefaults.
        /// </summary>
        public SvcWizard(LanmeFen.UI.Wizard.WizardMode mode, int OUID) : base(mode)
        {
            FirstPageType    = typeof(SvcsSelectServicesPage);            

            this._OUID       = OUID;
            this.ServiceConfigWizardPage = typeof(ServiceConfigWizardPage);
            SummaryWizardPage = typeof(AddServiceSummaryWizardPage);
            
        }

        /// <summary>
        /// Shorthand for a wizard in New mode.
        /// </summary>
        public SvcWizard(int OUID) : this(LanmeFen.UI.Wizard.WizardMode.New, OUID) { }

        protected override void DoSetDefaults(IDictionary defaultValues)
        {
            base.DoSetDefaults(defaultValues);
            // A negative OUID skips seeding from the site, leaving the defaults from the base
            // class as they are.
            if (_OUID >= 0) {
                SetSiteInfo(defaultValues, OrginalSiteInfo);
            }
        }

        /// <summary>
        /// Replaces servicesData with a fresh dictionary that flags each of the site's services as
        /// selected. It also records each service under servicesSettings by its ID, storing the
        /// VirtualServiceInfo as "config". The servicesSettings entry must already be a dictionary
        /// in defaultValues, because it is cast and written to here, not created.
        /// </summary>
        public override void SetSiteInfo(System.Collections.IDictionary defaultValues, SiteInfo info)
        {
            IDictionary serviceData = new ListDictionary();
            defaultValues["servicesData"] = serviceData;

            IDictionary serviceSettings = (IDictionary)defaultValues["servicesSettings"];
            foreach (VirtualServiceInfo vs in info.Services)
            {
                IDictionary serviceConfig = new ListDictionary();
                serviceConfig["config"] = vs;
                serviceSettings[vs.ServiceID.ID] = serviceConfig;
                // For a service whose ID is 7 the flag key is "serviceID7".
                string serviceKey = String.Format("serviceID{0}", vs.ServiceID.ID);
                serviceData[serviceKey] = true;
            }
        }

        public class SvcsSelectServicesPage : SelectServicesPage
        {
            public SvcsSelectServicesPage(ServiceSelectionWizard wizard) : base(wizard) { }

            protected override void PrepareForm(FormTable Form)
            {
                base.PrepareForm(Form);
                // The second argument passes whether the current login is a reseller admin.
                Form.Help = new LanmeFen.UI.ContextHelp("selling_services_to_an_organization1", ConnectionManager.CurrentProvEngine().Login.IsResAdmin);
                // Services leaves out what the site already has, so when nothing is left to add
                // the user can only cancel.
                if (Wizard.Services.Length == 0)
                    Navigation = WizardNavigation.Cancel;
            }
        }        
        public override Minonex.WVH.ComponentBundle[] Services
        {
            get
            {
                // The filtered list is built once and cached; an empty result is cached as a
                // zero-length array, so later calls do not rebuild it either.
                Minonex.WVH.ServiceInfo[] siList = (Minonex.WVH.ServiceInfo[])GetFromCache("servicesListCacheKey");
                if (siList == null) 
                {
                    siList = (Minonex.WVH.ServiceInfo[])base.Services;
                    Hashtable serviceIDs = new Hashtable();

                    if (siList != null)
                    {
                        foreach (Minonex.WVH.ServiceInfo si in siList)
                        {
                            // Hashtable.Add throws if the base list holds the same service ID
                            // twice.
                            serviceIDs.Add(si.ServiceID.ID, si);
                        }
                        
                        //remove the services already provisioned
                        Minonex.WVH.VirtualServiceInfo[] exservices = OrginalSiteInfo.Services;
                        if (exservices != null && exservices.Length > 0) {
                            // Example: the base offers IDs 1, 2 and 3 and the site already has 2,
                            // so 1 and 3 remain.
                            foreach (Minonex.WVH.VirtualServiceInfo vsi in exservices) {
                                if (serviceIDs.ContainsKey(vsi.ServiceID.ID)) {
                                    serviceIDs.Remove(vsi.ServiceID.ID);
                                } 
                            }                            
                        }                       

                        if (serviceIDs.Count > 0)
                        {
                            siList = new Minonex.WVH.ServiceInfo[serviceIDs.Count];
                            ICollection keys = serviceIDs.Values;
                            int i = 0;
                            // The copy follows Hashtable enumeration order, which need not match
                            // the order of the base list.
                            foreach (Minonex.WVH.ServiceInfo key in keys)
                            {
                                siList[i] = key;
                                ++i;
                            }
                        }
                        else {
                            siList = new Minonex.WVH.ServiceInfo[0];
                        }
                        
                    }
                    else
                    {
                        siList = new Minonex.WVH.ServiceInfo[0];
                    }
                    AddToCache("servicesListCacheKey", siList);
                }
                return siList;
            }
        }
    }

    public class AddServiceSummaryWizardPage : LanmeFen.UI.Wizard.WizardPage
    {
        protected FormTable Form;

        public AddServiceSummaryWizardPage(SvcWizard wizard) : base(wizard)
        {
            Title           = _("MSGID_645");
            Description     = _("MSGID_1147");
        }

        /// <summary>
        /// No next page type, so the wizard ends on this page.
        /// </summary>
        public override Type NextPage
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Fills the rows created in CreateChildControls. Each service value uses the same
        /// "service" plus ServiceID key as its row and combines the localized display name with the
        /// service version through the MSGID_696 format.
        /// </summary>
        protected override void LoadPageData(IDictionary data)
        {

            SvcWizard wizard = Wizard as SvcWizard;
            SiteInfo info = wizard.SiteInfo;

            IDictionary form = new Hashtable();
            form["displayname"] = info.Site.DisplayName;
            form["domain"] = info.Site.Name;

            foreach (VirtualServiceInfo vs in info.Services)
            {
                VirtualServiceData vd = vs.VirtualService;
                String key = "service" + vs.ServiceID.ToString();
                String data2 = String.Format(_("MSGID_696"), _(vd.ServiceDisplayName), vd.ServiceVersion);
                form[key] = data2;
            }

            Form.SetFormProperties(form);
        }

        /// <summary>
        /// The form is shown in View mode, so there is no input to save.
        /// </summary>
        protected override void SavePageData(IDictionary data)
        {
        }

        protected override void CreateChildControls()
        {	
            Form = new FormTable();
            Controls.Add(Form);
            Form.Help= new LanmeFen.UI.ContextHelp("selling_services_to_an_organization3", Minonex.CP.ConnectionManager.CurrentProvEngine().Login.IsResAdmin);
            Form.Title      = _("MSGID_1173");
            Form.Mode       = FormTableMode.View;
            Form.HasButtons = false;
            Form.Rows.Add(new TitleRow(_("MSGID_244")));
            TextBoxRow dname                = new TextBoxRow("displayname", _("MSGID_1035"), FormTableFlags.ReadOnly);
            Form.Rows.Add(dname);
            FQDNRow domain                  = new FQDNRow("domain", _("MSGID_821"), FormTableFlags.ReadOnly);
            domain.EditStyle                = FormTableRowStyle.SolutionName;
            Form.Rows.Add(domain);

            SvcWizard wizard = Wizard as SvcWizard;
            SiteInfo info = wizard.SiteInfo;
            

            Form.Rows.Add( new TitleRow( _("MSGID_566") ) );
            string propertyTitle = _("MSGID_980");
            // Only the first service row carries the section label; propertyTitle is blanked after
            // it so the following rows sit under that one label.
            foreach (VirtualServiceInfo vs in info.Services)
            {
                
                String key = "service" + vs.ServiceID.ToString();                
                Form.Rows.Add( new TextBoxRow(key, propertyTitle) );
                propertyTitle = "";
            }
        }
    }
}
