/*
 * Runs a multi-page wizard that collects a new reseller's details, its admin account, an optional
 * sub-reseller setting, the chosen services, and per-service pool and quota settings, then builds
 * the provisioning request from them. All pages share the wizard's data dictionary through keys
 * such as "resellerData", "resellerAdminData", "servicesData", "servicesSettings" and
 * "currentPlan". Each page saves into its own key, and later pages and GetCreateResellerInfo read
 * those keys back. Pages run AddResellerInfoPage, then ResellerAdminInfoPage, then, depending on
 * global feature flags, ResellerGeneralPlanInfoPage, SelectServicesPage or the per-service
 * configuration pages. Active services, pools and enabled plans are fetched from the provisioning
 * engine once and then served from the wizard cache.
 */
using System;
using System.Web;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;

using Minonex.UI;
using Minonex.UI.Wizard;
using Minonex.UI.FormTable;
using Minonex.WVH;
using Minonex.ResourceManager;
using LanmeFen;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.Wizard;
using LanmeFen.UI.Resource;
using LanmeFen.DataBase;
using LanmeFen.WVH;
using Minonex.CP.services;
using Minonex.CP.common.widgets;
using ShortNameRow = Minonex.CP.common.widgets.ShortNameRow;
using Minonex.CP.Lib;
using Minonex.CP.ispadmin.rm;
using Minonex.CP.common.widgets.plans;
using ServiceFrontendPlugin = Minonex.WVH.ServiceFrontendPlugin;

namespace Minonex.CP.ispadmin.reseller
{
	/// <summary>
	/// Reseller wizard
	/// </summary>
	public class ResellerWizard : ServiceSelectionWizard
	{
		/// <summary>
		/// Starts at AddResellerInfoPage and registers the page types the base class uses for
		/// per-service configuration and the summary; ServiceConfigWizardPage here resolves to the
		/// class defined in this namespace.
		/// </summary>
		public ResellerWizard() : base (WizardMode.Normal)
		{
			this.Title = _("MSGID_450");
			this.FirstPageType = typeof (AddResellerInfoPage);
			ServiceConfigWizardPage = typeof(ServiceConfigWizardPage);
			SummaryWizardPage = typeof(SummaryWizardPage);
		}

        /// <summary>
        /// ServiceInfo matches the casts to ServiceInfo made on Services entries in
        /// GetCreateResellerInfo and in the pages below.
        /// </summary>
        protected override Type ServiceType
        {
            get { return typeof(ServiceInfo); }
        }

        /// <summary>
        /// Returns a list of active services
        /// </summary>
		public override ComponentBundle[] Services {
			get {
                // Cached under a fixed key; a null result from ServiceHelper is not cached, so the
                // next access asks again.
                ServiceInfo[] servicesList = (ServiceInfo[]) GetFromCache("servicesListCacheKey");
                if (servicesList == null) {
                    servicesList = ServiceHelper.GetActiveServices();
                    if (servicesList != null) {
                        AddToCache("servicesListCacheKey", servicesList);
                    }
                }
                return servicesList;
			}
		}

		/// <summary>
		/// set wizard default values
		/// </summary>
		/// <param name="defaultValues"></param>
		protected override void DoSetDefaults(System.Collections.IDictionary defaultValues)
		{
            base.DoSetDefaults(defaultValues);

			// An empty current plan lets AddResellerInfoPage.SavePageData treat the first plan
			// name it sees as a change and build the service defaults.
			defaultValues["currentPlan"] = "";			
			defaultValues["resellerData"] = new Hashtable();

			// set the default state of the service selection checkboxes iff we
			// don't have services.
			if (!Globals.HasServices) {
				// Preselects every active service by keying it as "serviceID" plus its ID, e.g.
				// service ID 7 becomes "serviceID7" mapped to true.
				IDictionary serviceSelectionData = new ListDictionary();
                foreach (ComponentBundle serviceInfo in Services) {
                    string key = String.Format("serviceID{0}", serviceInfo.ServiceID.ID);
                    serviceSelectionData[key] = true;
                }
				defaultValues["servicesData"] = serviceSelectionData;				
			}
		}

		/// <summary>
		/// Returns the admin information for the wizard. This is used when submitting the 
		/// wizard data to the provengine.
		/// <returns>the userData for the reseller's admin</returns>
		/// </summary>
		public UserData GetAdminData()
		{
			// Built from the "resellerAdminData" entry that ResellerAdminInfoPage saves; the
			// account is always enabled and always gets the reseller admin role.
			UserData user = new UserData();
			IDictionary adminData = Data["resellerAdminData"] as IDictionary;
			user.UserName = adminData["username"] as String;
			user.Password = adminData["password"] as String;
			user.Enabled = true;
			user.Role = UserRole.ResAdmin;
			user.FullName = adminData["adminname"] as String;
			user.Email = adminData["adminemail"] as String;
			return user;
		}

		/// <summary>
		/// Creates a CreateResellerInfo object from the wizard data, suitable
		/// for passing to IProvEngineConn::CreateReseller
		/// </summary>
		/// <returns>the created object</returns>
		public virtual CreateResellerInfo GetCreateResellerInfo()
		{
			// A new reseller always starts with administrative access, not suspended, and with
			// EnableServices false, whatever the pages collected.
			CreateResellerInfo req = new CreateResellerInfo();
			ResellerData reseller = new ResellerData();
			req.Reseller = reseller;
            reseller.AdministrativeAccess = true;
            reseller.IsSuspended = false;
			reseller.EnableServices = false;

			IDictionary resellerData = Data["resellerData"] as IDictionary;
			reseller.Name = resellerData["name"] as string;
			reseller.DisplayName = resellerData["displayname"] as string;
            // Without short names, ShortName repeats Name, so both fields carry the same value in
            // the request.
            if (Globals.HasShortName) {
                reseller.ShortName = resellerData["shortname"] as string;
            }
            else {
                reseller.ShortName = resellerData["name"] as string;
            }
            reseller.ContactEmail = resellerData["contact_email"] as string;
			reseller.ContactPhone = resellerData["contact_phone"] as string;
			reseller.ContactName = resellerData["contact_name"] as string;
			// The value is unboxed with a cast, so with N-level resellers the entry must hold a
			// bool; AddResellerInfoPage sets it on every plan change and
			// ResellerGeneralPlanInfoPage's checkbox edits it.
			if (ResellerAdminGlobals.HasNLevelResellers) {
				reseller.EnableSubResellers = (bool)resellerData["enableSubResellers"];
			} else {
				reseller.EnableSubResellers = false;
			}
			
			// add the services
			Hashtable servicesSettings = Data["servicesSettings"] as Hashtable;
			ArrayList serviceSettingsArray = new ArrayList();
			// servicesSettings is keyed by integer service ID and filled by
			// ServiceConfigWizardPage.SavePageData; services without an entry are skipped, so only
			// configured services reach the request.
			foreach (ServiceInfo serviceInfo in Services) {
				IDictionary settings = servicesSettings[serviceInfo.ServiceID.ID] as IDictionary;
				if (settings == null) {
					continue;
				}

				CreateResellerServiceInfo serviceCreate = new CreateResellerServiceInfo();
				serviceCreate.Service = serviceInfo.ServiceID;

				// The pool is chosen by name on the config page and resolved back to its ID here;
				// no matching name leaves ID 0. For example, "poolB" against pools {poolA,1} and
				// {poolB,4} yields 4.
				string poolname = settings["poolname"] as string;
				int poolid = 0;
				PoolData[] pools = GetPools();
				for (int i = 0; i < pools.Length; i++) {
					if (pools[i].name == poolname) {
						poolid = (int) pools[i].id;
						break;
					}
				}
				serviceCreate.Pool = new PoolData();
				serviceCreate.Pool.id = poolid;
					
				// Service Quotas
				Hashtable serviceQuotas = settings["serviceQuotas"] as Hashtable;
				// A service without a serviceQuotas entry gets an empty quota array, not null.
				serviceCreate.Quotas = QuotaHashAsQuotaData(serviceQuotas);

				// Added before its components are filled in; it is the same object, so the
				// ServiceComponents assigned below still appear in the request.
				serviceSettingsArray.Add(serviceCreate);

				// Service Component Quotas
				ArrayList serviceComponents = new ArrayList();
				Hashtable serviceComponentQuotas = settings["serviceComponentQuotas"] as Hashtable;
				foreach (ServiceComponentData serviceComponentData in serviceInfo.ServiceComponents) {
					int serviceComponentId = serviceComponentData.ServiceComponentID.ID;
					// Components are looked up by their integer ID, and those without a quota
					// entry are left out of the request.
					if (!serviceComponentQuotas.Contains(serviceComponentId)) {
						continue;
					}

					CreateResellerServiceComponentInfo serviceComponentCreate = new CreateResellerServiceComponentInfo();
					serviceComponentCreate.ServiceComponent = serviceComponentData.ServiceComponentID;

					Hashtable quotas = serviceComponentQuotas[serviceComponentId] as Hashtable;
					serviceComponentCreate.Quotas = QuotaHashAsQuotaData(quotas);

					serviceComponents.Add(serviceComponentCreate);
				}

				serviceCreate.ServiceComponents =
					(CreateResellerServiceComponentInfo[]) serviceComponents.ToArray(typeof(CreateResellerServiceComponentInfo));
			}

			// ToArray with a type argument produces the typed array the request field needs.
			req.Services = 
				(CreateResellerServiceInfo[]) serviceSettingsArray.ToArray(typeof(CreateResellerServiceInfo));

			return req;
		}

		/// <summary>
		/// Convert from a quotaHash[GroupName;quotaName] -> QuotaUsage to a
		/// QuotaData[].  Nulls are converted to empty arrays
		/// </summary>
		/// <param name="quotaHash"></param>
		/// <returns></returns>
		protected QuotaData[] QuotaHashAsQuotaData(Hashtable quotaHash)
		{
			// A null table becomes an empty array, so callers always get an array back.
			if (quotaHash == null) {
				return new QuotaData[0];
			}

			// if a quota is disabled it will store a value of -1, which does NOT
			// mean 'limit of -1', it means 'unlimited'.
			QuotaData[] quotas = new QuotaData[quotaHash.Count];
			IDictionaryEnumerator quotaConfigs = quotaHash.GetEnumerator();
			int i = 0;
			while (quotaConfigs.MoveNext()) {
				string quota = quotaConfigs.Key as string;
				// Keys have the form "group;type". For example, "mail;mailbox" gives group "mail"
				// and type "mailbox"; parts after a second ';' are ignored.
				String[] split = quota.Split(new Char[] {';'});
				QuotaData newQuota = new QuotaData();
				newQuota.quotaGroupId = split[0];
				newQuota.quotaTypeId = split[1];
				// Usage starts at zero because the reseller is new.
				newQuota.usage = 0.0d;
				// Values are unboxed as double, so they must be stored as boxed doubles. For
				// example, 50.0 gives a finite limit of 50, while -1.0 gives isFinite false and
				// leaves limit unset.
				double limit = (double)quotaConfigs.Value;
				if (limit == -1) {
					newQuota.isFinite = false;
				} else {
					newQuota.isFinite = true;
					newQuota.limit = limit;
				}

				quotas[i] = newQuota;
				i++;
			}

			return quotas;
		}

		public ResellerPlanInfo CurrentPlanInfo
		{
			get {
				// Maps the plan name saved by the first page to its enabled plan by comparing the
				// plan definition name; it returns null when no name is stored or no enabled plan
				// has that name.
				IDictionary resellerData = Data["resellerData"] as IDictionary;
				String planname = resellerData["planname"] as String;

				if (planname == null) {
					return null;
				}

				ResellerPlanInfo[] plans = EnabledResellerPlans;
				foreach (ResellerPlanInfo planInfo in plans) {
					if (((PlanDefData)planInfo.ResellerPlan).Name == planname) {
						return planInfo;
					}
				}

				return null;
			}
		}


		/// <summary>
		/// Get all the pools
		/// </summary>
		/// <returns>PoolData[]</returns>
		public PoolData[] GetPools()
		{
			// Cached under a fixed key; without a provisioning engine connection it returns null
			// and caches nothing, so a later call tries again.
			object pools = GetFromCache("poolCacheKey");
			if (pools != null) {
				return (PoolData[]) pools;
			}

			IProvEngineConn provEngine = ConnectionManager.CurrentProvEngine();
			if (provEngine == null)  {
				return null;
			}
			PoolData[] allPools = provEngine.ListPools(null).items;
			AddToCache("poolCacheKey", allPools);
			return allPools;
		}

		// Name of the default Pool.
		private string _defPoolName = null;

		/// <summary>
		/// Returns the name of the default pool
		/// </summary>
		public string DefaultPoolName {
			get {
				if (_defPoolName == null) {
					_defPoolName = "";
					PoolData[] pools = GetPools();
					foreach (PoolData pool in pools) {
						// isDefault is cast to bool; the first pool flagged as default wins.
						if ((bool) pool.isDefault) {
							_defPoolName = pool.name;
							break;
						}
					}
				}
				return _defPoolName;
			}
		}

		/// <summary>
		/// Returns the list of enabled reseller plans
		/// </summary>
		/// <returns>list of reseller plans</returns>
		public ResellerPlanInfo[] EnabledResellerPlans
		{
			get 
			{
				// Only plans matching the Enabled = 1 comparison are requested, and the result is
				// cached for the rest of the wizard.
				object plans = GetFromCache("plansCacheKey");
				if (plans != null) {
					return (ResellerPlanInfo[]) plans;
				}

				IProvEngineConn provEngine = ConnectionManager.CurrentProvEngine();
				if (provEngine == null)  {
					return null;
				}
				SearchObject searchObject = new SearchObject();
				searchObject.AddComparison(new Comparison("Enabled", 1));
				ResellerPlanInfo[] resellerPlans =
					provEngine.GetResellerTemplateInfoList(searchObject).plans;
				AddToCache("plansCacheKey", resellerPlans);

				return resellerPlans;
			}
		}
	}


	/// <summary>
	/// Page to add general reseller information
	/// </summary>
	public class AddResellerInfoPage : SingleFormTableWizardPage
	{
		/// <summary>
		/// Stores its form values under the "resellerData" key, which ResellerGeneralPlanInfoPage
		/// also edits.
		/// </summary>
		public AddResellerInfoPage(LanmeFen.UI.Wizard.Wizard wizard) : base(wizard, "resellerData")
		{
			Title = _("MSGID_607");
			Description = _("MSGID_934");
		}

		public ResellerWizard Wizard
		{
			get { return (ResellerWizard) base.Wizard; }
		}


		public override Type NextPage 
		{
			get { return typeof (ResellerAdminInfoPage); }
		}

		/// <summary>
		/// When the plan name differs from "currentPlan", all per-service settings are cleared so
		/// quotas from the old plan do not carry over. For example, going from "" to "Gold" clears
		/// servicesSettings and preselects Gold's services when services are on. It also sets
		/// currentPlan to "Gold" and copies Gold's sub-reseller flag. Saving "Gold" again changes
		/// nothing.
		/// </summary>
		protected override void SavePageData(System.Collections.IDictionary data)
		{
			base.SavePageData(data);

			IDictionary resellerData = data[DataKey] as IDictionary;
			string newPlanName = resellerData["planname"] as string;
			string currentPlanName = data["currentPlan"] as string;
			if (currentPlanName != newPlanName) {
				// Runs after base.SavePageData because CurrentPlanInfo reads the plan name from
				// the wizard's "resellerData" entry.
				ResellerPlanInfo newPlanInfo = Wizard.CurrentPlanInfo;

				// Reset Service settings and selection
			    data["servicesSettings"] = new Hashtable();
				if (Globals.HasServices) {
					ListDictionary serviceSelectionData = new ListDictionary();
                    if (newPlanInfo != null) {
                        foreach (ServicePlanConfigInfo servicePlanConfigInfo in newPlanInfo.ServicePlanConfigs) {
                            string key = String.Format("serviceID{0}", servicePlanConfigInfo.ServiceID.ID);
                            serviceSelectionData[key] = true;
                        }
                    }
					data["servicesData"] = serviceSelectionData;
				}

				data["currentPlan"] = newPlanName;

				if (newPlanInfo != null) {
					resellerData["enableSubResellers"] = newPlanInfo.ResellerPlan.EnableSubResellers;
				} else {
					// With no plan selected, sub-resellers default to enabled.
					resellerData["enableSubResellers"] = true;
				}
			}
		}

		protected override void PrepareForm(FormTable form) 
		{
			//add form elements
			form.Title = _("MSGID_270");
            // Context help for step one; the flag passed tells the help whether the logged-in user
            // is a reseller admin.
            form.Help = new ContextHelp("add_reseller_step1", 
                                        ConnectionManager.CurrentProvEngine().Login.IsResAdmin);
			TextBoxRow displayname = new TextBoxRow("displayname", _("MSGID_1035"), FormTableFlags.Mandatory);
			displayname.Focus = true;
			form.Rows.Add(displayname);

			FQDNRow name = new FQDNRow("name", _("MSGID_821"), FormTableFlags.Mandatory);
			name.EmbeddedHelpMsg = _("MSGID_794691C");
            name.EditStyle = FormTableRowStyle.AppendPreserveLabel;
			// Shows the "reseller." prefix that ResellerAdminInfoPage.SetDefaultPageData later
			// adds to the stored name.
			if (!Globals.HasServices) {
				name.ExtraLeftColumnText = "reseller.";
			}
			form.Rows.Add(name);
            
			if (Globals.HasShortName) {
				ShortNameRow shortname = new ShortNameRow("shortname", _("MSGID_157AFE80"), FormTableFlags.Mandatory);
                shortname.EditStyle = FormTableRowStyle.AppendPreserveLabel;
                shortname.EmbeddedHelpMsg = "Login Suffix can be maximum 14 characters long and it has to " +
                                            "be unique across all organizations. All the users created " +
                                            "for this orgainzation will be identified using " + 
                                            "<username>@<loginsuffix> convention, which cannot exceed 20 chars. " +
                                            "Hence it is recomended that the loginsuffix should not be very long.";
                form.Rows.Add(shortname);
			}

			form.Rows.Add(new TitleRow(_("MSGID_1042")));
			// In edit mode plans are offered as a selection list built from the enabled plans
			// after a leading fixed entry; otherwise the plan name appears in a plain text row.
			if (form.Mode == FormTableMode.EditMode) {
				PlanSelectionRow plan = new PlanSelectionRow("planname", _("MSGID_1042"));

				ResellerPlanInfo[] plans = Wizard.EnabledResellerPlans;
				plan.AddItem(_("MSGID_1088"), "");
				foreach (ResellerPlanInfo planInfo in plans) {
					plan.AddItem(planInfo.ResellerPlan.Name, planInfo.ResellerPlan.Description);
				}

				form.Rows.Add(plan);
			} else {
				TextBoxRow plan = new TextBoxRow("planname", _("MSGID_1042"));
				form.Rows.Add(plan);
			}
			
			form.Rows.Add(new TitleRow(_("MSGID_21")));

			// Contact info
			form.Rows.Add(new TextBoxRow("contact_name", _("MSGID_1035")));
			// The contact email is mandatory, while the contact name and phone are optional.
			EmailRow email = new EmailRow("contact_email", _("MSGID_584"), FormTableFlags.Mandatory);
			form.Rows.Add(email);
			email.EmbeddedHelpMsg = _("MSGID_2C71095");
			form.Rows.Add(new TextBoxRow("contact_phone", _("MSGID_943")));
		}

	}
	
	/// <summary>
	/// Page to add reseller admin info
	/// </summary>
	public class ResellerAdminInfoPage : SingleFormTableWizardPage
	{
		public ResellerAdminInfoPage(LanmeFen.UI.Wizard.Wizard wizard) : base(wizard, "resellerAdminData")
		{
			Title = _("MSGID_641");
			Description = _("MSGID_231");
		}

		/// <summary>
		/// Besides the admin defaults, this prefixes the stored reseller name when services are
		/// off. For example, "acme.com" becomes "reseller.acme.com", which is the Name
		/// GetCreateResellerInfo later sends.
		/// </summary>
		protected override void SetDefaultPageData(System.Collections.IDictionary data)
		{
			data["adminname"] = "Administrator";
			data["username"] = "admin";

			if (!Globals.HasServices) {
			    // We don't support resellers inside resellers.
			    IDictionary resellerData = Wizard["resellerData"] as IDictionary;
			    resellerData["name"] = "reseller." + resellerData["name"];
			}
		}

		private Type _nextPage = null;

		/// <summary>
		/// since the flow of the wizard is slightly different depending on the context. we override
		/// the nextpage method .
		/// </summary>
		public override Type NextPage
		{
			// The next page is worked out again on every access: the general plan page with
			// N-level resellers, else the service selection page, else the per-service pages
			// restarted from the first service.
			get { 
				if (ResellerAdminGlobals.HasNLevelResellers) {
					return typeof(ResellerGeneralPlanInfoPage);
				} 
				
				if (Globals.HasServices) {
					return typeof(SelectServicesPage);
				}

				Wizard.ResetServicePages();
				_nextPage = Wizard.NextServicePage();
				return _nextPage;
			}
		}

		public ResellerWizard Wizard
		{
			get { return (ResellerWizard) base.Wizard; }
		}

		/// <summary>
		/// Supplies the suffix shown after the username, using the short name or the name according
		/// to the same flag GetCreateResellerInfo uses, and a localised placeholder before either
		/// is set.
		/// </summary>
		protected string CurrentResellerName {
			get {
				IDictionary resellerData = Wizard["resellerData"] as IDictionary;
				String resellerName = null;

                if (Globals.HasShortName) {
                    resellerName = resellerData["shortname"] as String;
                } else {
                    resellerName = resellerData["name"] as String;
                }

				if (resellerName == null) {
					return _("MSGID_854");
				}
				
				return resellerName;
			}
		}

		protected override void PrepareForm(FormTable Form) 
		{
			if (Form.Mode == FormTableMode.EditMode) {
				Form.Title = _("MSGID_331");
				Form.Rows.Add(new TextBoxRow("adminname", _("MSGID_166"), FormTableFlags.Mandatory));

				// The last argument passes the length of the suffix shown after '@'.
				UserIdentifierRow username = new UserIdentifierRow("username",
																	_("MSGID_179"),
																	FormTableFlags.Mandatory,
				                                                    CurrentResellerName.Length);
				username.EncodeHtml = false;
				username.EmbeddedHelpMsg = _("MSGID_A73395E");

				// Shows the username as user@[suffix], with non-breaking spaces around the suffix.
				username.ExtraRightColumnText = "&nbsp;@[&nbsp;" + CurrentResellerName + "&nbsp;]";
				Form.Rows.Add(username);

				PasswordRow password = new PasswordRow("password", _("MSGID_359"), FormTableFlags.Mandatory);
				Form.Rows.Add(password);
				password.EmbeddedHelpMsg = _("MSGID_1ABD388E");
				// The confirmation row is tied to the "password" field by name.
				Form.Rows.Add(new ConfirmPWRow("confirm", _("MSGID_844"), 
				                               "password", 
				                               FormTableFlags.Mandatory));
				EmailRow email = new EmailRow("adminemail", _("MSGID_609"));
				Form.Rows.Add(email);
				email.EmbeddedHelpMsg = _("MSGID_39489AF2");
			}

            // Help is attached in every form mode, although rows are added only in edit mode.
            Form.Help = new ContextHelp("add_reseller_step2", 
                                        ConnectionManager.CurrentProvEngine().Login.IsResAdmin);  
		}


	}

	/// <summary>
	/// present a screen with the reseller's general plan settings.
	/// </summary>
	public class ResellerGeneralPlanInfoPage : SingleFormTableWizardPage
	{
		/// <summary>
		/// Shares the "resellerData" key with the first page, so the checkbox edits the same
		/// enableSubResellers value that a plan change sets.
		/// </summary>
		public ResellerGeneralPlanInfoPage(ResellerWizard wizard) : base(wizard, "resellerData")
		{
			Title = _("MSGID_1121");
			Description = _("MSGID_744");
		}

		private Type _nextPage = null;

		/// <summary>
		/// Without services selection, the first service page is computed once and kept in
		/// _nextPage, so repeated reads do not advance the wizard's service iteration again.
		/// </summary>
		public override System.Type NextPage 
		{
			get {
				if (Globals.HasServices) {
					return typeof(SelectServicesPage);
				}

				// next page is ServiceConfig if we have a service selected, otherwise
				// it will be the summary page.
				if (_nextPage == null) {
					Wizard.ResetServicePages();
					_nextPage = Wizard.NextServicePage();
				}

				return _nextPage;
			}
		}

		public ResellerWizard Wizard
		{
			get { return (ResellerWizard) base.Wizard; }
		}

		protected override void PrepareForm(FormTable Form) 
		{
			Form.Title = _("MSGID_248");
			// Without N-level resellers the page shows only a title row and sets no help.
			if (ResellerAdminGlobals.HasNLevelResellers) {
				CheckBoxRow subResellers = new CheckBoxRow("enableSubResellers", _("MSGID_516"));
				Form.Rows.Add(subResellers);
				subResellers.EmbeddedHelpMsg = _("MSGID_3298D599");

                Form.Help = new ContextHelp("add_reseller_step3", 
                                            ConnectionManager.CurrentProvEngine().Login.IsResAdmin);
                
			} else {
				Form.Rows.Add(new TitleRow(_("MSGID_C7C4C90")));
			}
		}
	}

	/// <summary>
	/// present a screen where one can choose which services they want to use.
	/// </summary>
	public class SelectServicesPage : OLDBaseSelectServicesPage
	{
		public SelectServicesPage(ServiceSelectionWizard wizard) : base(wizard)
		{
			this.Title = _("MSGID_708");
			this.Description = _("MSGID_851");
			// When the wizard reports this as page number 1, only the Next button is offered.
			if (wizard.CurrentPageNumber == 1) {
				this.Navigation = WizardNavigation.NextOnly;
			}
		}
        
        /// <summary>
        /// Assumes every bundle is a ServiceInfo and localises its display name.
        /// </summary>
        protected override string ServiceDisplayName(ComponentBundle bundleServiceInfo) 
        {
            ServiceInfo serviceInfo = bundleServiceInfo as ServiceInfo;
			return _(serviceInfo.Service.DisplayName);
        }

        protected override string ServiceVersion(ComponentBundle bundleServiceInfo)
	    {
            ServiceInfo serviceInfo = bundleServiceInfo as ServiceInfo;
		    return serviceInfo.Service.Version;
	    }

        protected override void PrepareForm(FormTable Form) 
        {
            Form.Help = new ContextHelp("add_reseller_step4", 
                                        ConnectionManager.CurrentProvEngine().Login.IsResAdmin);
			base.PrepareForm(Form);
        }
    }


	/// <summary>
	/// Configure providers
	/// </summary>
	public class ServiceConfigWizardPage : OLDBaseServiceConfigPage
	{
		/// <summary>
		/// Created only when pools are enabled and null otherwise, so every use is guarded by
		/// Globals.HasPools.
		/// </summary>
		protected FormTable Form = null;
		/// <summary>
		/// Holds the quota editor for the current service; it is bound to that service's
		/// "quotaData" dictionary in LoadPageData.
		/// </summary>
		protected EditResellerServiceQuotaTable m_QuotaTable = null;

		public ServiceConfigWizardPage(ResellerWizard wizard) : base(wizard)
		{
		}

		public ResellerWizard Wizard
		{
			get { return (ResellerWizard) base.Wizard; }
		}

		/// <summary>
		/// Set Page dictionary Default Values
		/// </summary>
		/// <param name="data">Dictionary to save to</param>
		protected virtual void SetDefaultPageData(IDictionary data) {
			// The quota data starts empty and the pool is the default pool; when a plan is chosen,
			// the plan's pool (with pools on) and its config entries for the current service fill
			// them.
			IDictionary quotaData = new ListDictionary();
			data["quotaData"] = quotaData;
			data["poolname"] = Wizard.DefaultPoolName;

			ResellerPlanInfo info = Wizard.CurrentPlanInfo;
			if (info == null) {
				return;
			}

			int serviceId = Wizard.CurrentService.ServiceID.ID;
			foreach (ServicePlanConfigInfo planConfigInfo in info.ServicePlanConfigs) {
				if (planConfigInfo.ServiceID.ID != serviceId) {
					continue;
				}

				if (Globals.HasPools) {
					data["poolname"] = planConfigInfo.ServicePlanConfig.DefaultPoolName;
				}

				// Use Service Config defaults
				EDictionary serviceConfig = new EDictionary(planConfigInfo.ServicePlanConfig.config);
				// Service and component configs are merged into one dictionary with Add, so their
				// keys must be distinct, or the duplicate Add throws.
				CopyConfigIntoDictionary(quotaData, serviceConfig);

				// Use Service Component Config defaults
				foreach (ServiceComponentPlanConfigData serviceComponentConfigData in 
					planConfigInfo.ServiceComponentPlanConfigs) {
					EDictionary serviceComponentConfig = 
						new EDictionary(serviceComponentConfigData.config);
					CopyConfigIntoDictionary(quotaData, serviceComponentConfig);
				}
			}
		}

		/// <summary>
		/// Copy the contents of one dictionary into another
		/// </summary>
		/// <param name="target">Dictionary to copy to</param>
		/// <param name="source">Dictionary to copy from</param>
		protected static void CopyConfigIntoDictionary(IDictionary target,
		                                               EDictionary source)
		{
			// Copies entry by entry with Add, so keys already present in target are not
			// overwritten.
			Hashtable sourceHash = (Hashtable) source;
			IDictionaryEnumerator sourceIter = sourceHash.GetEnumerator();
			while (sourceIter.MoveNext()) {
				target.Add(sourceIter.Key, sourceIter.Value);
			}
		}

		protected override void LoadPageData(IDictionary data) 
		{
			ServiceInfo serviceInfo = Wizard.CurrentService as ServiceInfo;
			int serviceId = serviceInfo.ServiceID.ID;
			Hashtable services = data["servicesSettings"] as Hashtable;
			// Settings are keyed by integer service ID; the first visit to a service creates and
			// stores defaults, and later visits reuse what was saved.
			IDictionary service = services[serviceId] as IDictionary;

			if (service == null) {
				service = new ListDictionary();
				SetDefaultPageData(service);
				services[serviceId] = service;
			}

			// Form and m_QuotaTable exist only after CreateChildControls, so this must come before
			// they are used.
			EnsureChildControls();	// make sure the page is created.
			if (Globals.HasPools) {
				Form.SetFormProperties(service);
			}
			Title = string.Format(_("MSGID_1B5B8BB"), _(serviceInfo.Service.DisplayName));
			Description = _("MSGID_2001");

			m_QuotaTable.Data = service["quotaData"] as IDictionary;
		}

		protected override void SavePageData(System.Collections.IDictionary data)
		{
			int serviceId = Wizard.CurrentService.ServiceID.ID;

			EnsureChildControls();
			Hashtable services = data["servicesSettings"] as Hashtable;
			IDictionary service;
			// With pools, the form's properties become the new settings dictionary, and the quota
			// entries below are written into it; without pools the stored dictionary is updated in
			// place.
			if (Globals.HasPools) {
				service = Form.GetFormProperties();
			} else {
				service = services[serviceId] as IDictionary;
			}

			service["quotaData"] = m_QuotaTable.Data;
			// These two views are the "serviceQuotas" and "serviceComponentQuotas" entries that
			// GetCreateResellerInfo turns into QuotaData arrays.
			service["serviceQuotas"] = m_QuotaTable.AsServiceQuotas;
			service["serviceComponentQuotas"] = m_QuotaTable.AsServiceComponentQuotas;
			services[serviceId] = service;
		}

		protected override void CreateChildControls() 
		{
			if (Globals.HasPools) {
				Form = new FormTable();
				Form.Mode = FormTableMode.EditMode;
				Form.HasButtons = false;
				Form.Title = _("MSGID_308");
                Form.Help = new ContextHelp("add_reseller_step5", 
                                            ConnectionManager.CurrentProvEngine().Login.IsResAdmin);
				// Each pool's name is both the text and the value, so GetCreateResellerInfo has to
				// map the chosen name back to a pool ID.
				PoolData[] poolData = Wizard.GetPools();
                DropDownListRow poolnameRow = new DropDownListRow("poolname", _("MSGID_617"), FormTableFlags.Mandatory);
				foreach (PoolData pool in poolData) {
					poolnameRow.AddItem(pool.name, pool.name);
				}
				Form.Rows.Add(poolnameRow);
				Controls.Add(Form);
				Controls.Add(HtmlUtil.Br());
			}

			ServiceInfo serviceInfo = Wizard.CurrentService as ServiceInfo;
			m_QuotaTable = new EditResellerServiceQuotaTable(serviceInfo);
			Controls.Add(m_QuotaTable);
		}

		/// <summary>
		/// Finds the quota group id of the current service.
		/// </summary>
		/// <returns></returns>
		private String FindGroupID() 
		{
            ServiceInfo serviceInfo = Wizard.CurrentService as ServiceInfo;
			foreach (ServiceComponentData serviceComponent in serviceInfo.ServiceComponents) {
				if (serviceComponent.QuotaGroupID != null) {
					return serviceComponent.QuotaGroupID;
				}
			}

			ServiceComponentID serviceComponentId = 
                new ServiceComponentID(serviceInfo.Service.Name, serviceInfo.Service.Version);
			ServiceFrontendPlugin.IVirtualService service = 
				ServiceManager.GetVirtualService(serviceComponentId);
			ServiceFrontendPlugin.QuotaObject[] quotaObjects = 
				((ServiceFrontendPlugin.IOrganizationPlan)service).QuotaObjects;
			if (quotaObjects != null && quotaObjects.Length > 0) {
				return quotaObjects[0].QuotaGroupId;
			}

			return null;
		}
	}
}
