/*
 * Collects a new or edited user's general details and then drives the per-service option pages of
 * the user wizard. UserInfoPage builds the account form and, in add mode, seeds the shared wizard
 * data with one settings entry per service of the chosen plan whenever the plan changes. Each
 * ServiceConfigWizardPage then finds its own entry under "servicesSettings" by service ID. On load
 * it turns a plan config into a VirtualServiceUserInfo and shows it in the options table; on save
 * it reads the table back into that same object. So the general page must save before any service
 * page loads.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Web.UI;
using LanmeFen.UI.Wizard;
using Wizard = LanmeFen.UI.Wizard.Wizard;
using LanmeFen.WVH;
using LanmeFen.UI.FormTable ;
using LanmeFen.UI;
using Minonex.WVH;
using Minonex.WVH.ServiceFrontendPlugin;
using Minonex.CP.common ;
using Minonex.CP.common.widgets ;
using Minonex.CP.common.widgets.plans ;
using Minonex.CP.Lib ;
using Minonex.CP.services ;
using System.Web.UI.WebControls;

namespace Minonex.CP.siteadmin.users {
	public class UserInfoPage : SingleFormTableWizardPage {
		/// <summary>
		/// Holds the first service page once it is worked out, so later reads of NextPage return
		/// the same type without resetting the wizard's service pages again.
		/// </summary>
		private Type _nextPage = null;

		// Constructor
		public UserInfoPage(Wizard wizard) : base(wizard, "generalData") {
			Title = _("MSGID_879");
			Description = _("MSGID_511");
		}

		/// <summary>
		/// Cast the Wizard to be of type UserWizard.
		/// </summary>
		public UserWizard Wizard {
			get {
				return (UserWizard) base.Wizard;
			}
		}

		// We go to the services if any, else we go to the summary
		public override Type NextPage {
			get {
				if (Globals.HasServices) {
					return typeof(SelectServicesPage);
				}
				// Resetting before asking for the next service page makes the walk start again
				// from the first service; the result is kept in _nextPage.
				if (_nextPage == null) {
					Wizard.ResetServicePages();
					_nextPage = Wizard.NextServicePage();
				}
				return _nextPage;
			}
		}

	
		protected override void SavePageData(IDictionary data) {
			base.SavePageData(data);
			// Plan selection exists only in add mode, so edit mode keeps whatever service settings
			// are already in the wizard data.
			if (Wizard.Mode != WizardMode.Add) {
				return;
			}
			// Check to see if we have changed the plan
			IDictionary formData = data[DataKey] as IDictionary;
			string newPlanName = formData["planname"] as string;
			string oldPlanName = data["currentPlan"] as string;
			// The first save always resets, because "currentPlan" is still unset (null) and the
			// selected name, even the empty "none" value, is a string that differs from it. After
			// that, reselecting the same plan keeps earlier service edits, while picking another
			// plan discards them.
			if (oldPlanName != newPlanName) {
				// Hash table which stores services and their settings
				Hashtable servicesSettings = new Hashtable();
				// Fresh tables replace any earlier ones, so settings from a previously chosen plan
				// cannot leak into the new one.
				data["servicesSettings"] = servicesSettings;
				Hashtable servicesData = new Hashtable();
				if (Globals.HasServices) {
					data["servicesData"] = servicesData;
				}

				UserPlanInfo planInfo = Wizard.CurrentPlanInfo;
				// Site Admin may not yet be added to the site
				if (planInfo != null) {
					// Loop though all the associated services
					foreach (ServicePlanConfigInfo config in ((PlanDefInfo) planInfo).ServicePlanConfigs) {
						int idValue = ((ServiceKey) config.ServiceID).ID;
						if (Globals.HasServices) {
							string checkboxName = string.Format("serviceID{0}", idValue);
							// Marks every service of the plan as selected by its checkbox name,
							// e.g. service ID 7 gives "serviceID7" = true.
							servicesData[checkboxName]=true;
						}
						IDictionary settings = new ListDictionary();
						servicesSettings[idValue] = settings;
						// Stores the raw plan config here; ServiceConfigWizardPage.LoadPageData
						// later sees it is a ServicePlanConfigInfo and replaces it with a
						// VirtualServiceUserInfo.
						settings["config"] = config;
					}
				}
				
				// Set the plan for storing the pages
				data["currentPlan"] = newPlanName;
			}
		}
		protected override void PrepareForm(FormTable Form) {
			if (Wizard.Mode == WizardMode.Add) {
				Form.Mode = FormTableMode.Add;
			}
			if (Wizard.Mode == WizardMode.Edit) {
				Form.Mode = FormTableMode.Edit;
			}

			Form.Title = _("MSGID_120");

			if (Form.Mode == FormTableMode.Add) {
				PlanSelectionRow plan = new PlanSelectionRow("planname", _("MSGID_510"));
				// The first choice has an empty value, so a user can be added without a plan.
				plan.AddItem(_("MSGID_1088"), "");
				foreach (UserPlanInfo info in Wizard.EnabledPlans) {
					plan.AddItem(info.UserPlan.Name, info.UserPlan.Description);
				}
				Form.Rows.Add(plan);
				Form.Rows.Add(new TitleRow(_("MSGID_270")));
			}
				
			// User ID
			PasswordRow pwrow;
			// The fourth argument is the length of the site's short name, which the "@shortname"
			// suffix below is built from.
			UserIdentifierRow username = new UserIdentifierRow("username" , _("MSGID_179") , FormTableFlags.Required , Wizard.SiteInfo.Site.ShortName.Length);
			if (Wizard.Mode == WizardMode.Add) {
				username.ExtraRightColumnText = "@" + Wizard.SiteInfo.Site.ShortName;
			}
			username.EditStyle = FormTableRowStyle.AlwaysEditable;
			username.EmbeddedHelpMsg = _("MSGID_A73395E");

			Form.Rows.Add(username);
			Form.Rows.Add(new TextBoxRow("firstname", _("MSGID_957")));	
			Form.Rows.Add(new TextBoxRow("middlename", _("MSGID_258")));
			Form.Rows.Add(new TextBoxRow("lastname", _("MSGID_415")));

			Form.Rows.Add(new TitleRow(_("MSGID_20")));

			// Password
			if (Wizard.Mode == WizardMode.Add) {
				pwrow = new PasswordRow("password", _("MSGID_359"), FormTableFlags.Required);
				pwrow.EmbeddedHelpMsg = _("MSGID_618E589");
				Form.Rows.Add(pwrow);
				Form.Rows.Add(new ConfirmPWRow("pwconfirm", _("MSGID_844"), "password", FormTableFlags.Required));
			}
			CheckBoxRow siteadmin = new CheckBoxRow("siteadmin", _("MSGID_682"));
			Form.Rows.Add(siteadmin);
			// A user editing their own account cannot change their own site admin flag.
			if (Wizard.IsSelf) {
				siteadmin.EditStyle = FormTableRowStyle.NotEditable;
			}
			Form.Rows.Add(new TitleRow(_("MSGID_21")));
			EmailRow email = new EmailRow("email", _("MSGID_609"));
			email.EmbeddedHelpMsg = _("MSGID_39489AF2");
			Form.Rows.Add(email);
			Form.Rows.Add(new TextBoxRow("phone", _("MSGID_943")));
			TextBoxRow desc = new TextBoxRow("desc", _("MSGID_535"));
			desc.Rows = 5;
			Form.Rows.Add(desc);
		}
	}

	/// <summary>
	/// This is the base class for the service configuration page, this is intended to call the Syncronize
	/// method on the Page_Load events withing the services pages.
	/// </summary>
	public class ServiceConfigWizardPage : Minonex.CP.common.widgets.plans.OLDBaseServiceOptionsConfigPage {
		public ServiceConfigWizardPage(ServiceSelectionWizard wizard) : base(wizard)  {
			this.Title = _("MSGID_833");
			this.Description = _("MSGID_988");
			this.Navigation = WizardNavigation.Free;
		}

		/// <summary>
		/// Asks the wizard on every read, so the result moves along with the wizard's current
		/// position in its service list.
		/// </summary>
		public override Type NextPage {
			get {
				return Wizard.NextServicePage();
			}
		}
	
		public UserWizard Wizard {
			get {
				return (UserWizard) base.Wizard;
			}
		}

		protected VirtualServiceInfo VirtualServiceInfo {
			get {
				// Cast to VirtualServiceInfo; the other members on this page rely on the wizard's
				// current service being of that type.
				return (VirtualServiceInfo) Wizard.CurrentService;
			}
		}

		/// <summary>
		/// Hands the table two callbacks, so the table asks this page for the service form and for
		/// each component form.
		/// </summary>
		protected override IServiceOptionsTable CreateOptionsTable() {
			IServiceOptionsTable table = new VirtualServiceOptionsTable(VirtualServiceInfo, true);
			table.ServiceFormCreator = new ServiceOptionsFormCreator(GetServiceOptionsForm);
			table.ServiceComponentFormCreator = new ServiceComponentOptionsFormCreator(GetServiceComponentOptionsForm);
			return table;
		}

		private ServiceComponentForm GetServiceOptionsForm(ComponentBundle service) {
			VirtualServiceInfo info = service as VirtualServiceInfo;
			ServiceComponentID scID = new ServiceComponentID(info.VirtualService.ServiceName, info.VirtualService.ServiceVersion);
			IVirtualServiceUser user = ServiceManager.GetVirtualServiceUser(scID);
			// With no plugin registered for the service's name and version, no form can be built,
			// so the page fails with PluginMissingException.
			if (user == null) {
				throw new PluginMissingException(info.Name);
			}
			if (Wizard.Mode == WizardMode.Add) {
				return user.CreateForm();
			} else {								
				return user.EditForm();
			}
		}

		private ServiceComponentForm GetServiceComponentOptionsForm(ComponentData svccomp){
			ServiceComponentID scID = new ServiceComponentID (svccomp.ComponentName, svccomp.ComponentVersion);
			IVirtualServiceComponentUser user = ServiceManager.GetVirtualServiceComponentUser(scID);

			if(user == null) {
				throw new PluginMissingException(svccomp.ComponentName + " " + svccomp.ComponentVersion);
			}
			
			VirtualServiceComponentData virtualServiceComponentData = svccomp as VirtualServiceComponentData;
			if (virtualServiceComponentData != null) {
				// A component is refused if either the component itself or its parent service is
				// switched off. Non-virtual component data skips this check and is passed on as
				// null.
				if ((!virtualServiceComponentData.Status) ||
					(!virtualServiceComponentData.ServiceStatus)) {
					throw new ServiceComponentDisabledException(_(virtualServiceComponentData.DisplayName));
				}
			}
			user.VirtualServiceComponentData = virtualServiceComponentData;
			
			if (Wizard.Mode == WizardMode.Add) {
				return user.CreateForm();
			} else {								
				return user.EditForm();
			}
		}
		
		protected virtual void SetDefaultPageData(IDictionary data) {
			VirtualServiceUserInfo info = new VirtualServiceUserInfo();
			info.User.ServiceID = ServiceID;
			data["config"] = info;
		}

		/// <summary>
		/// Requires "servicesSettings" to be set up already, which UserInfoPage.SavePageData does.
		/// A missing entry gets a default VirtualServiceUserInfo. A plan config is converted once
		/// and stored back, so the next load finds the converted object and keeps the user's edits.
		/// </summary>
		protected override void LoadPageData(IDictionary data) {
			IDictionary servicesSettings = data["servicesSettings"] as IDictionary;
			IDictionary settings = servicesSettings[ServiceID.ID] as IDictionary;
			if (settings == null) {
				settings = new ListDictionary();
				SetDefaultPageData(settings);
				servicesSettings[ServiceID.ID] = settings;
			} else {
				ServicePlanConfigInfo info = settings["config"] as ServicePlanConfigInfo;
				if( info != null) {
					settings["config"] = ConstructServiceConfigInfoUsingPlanInfo(info);
				}
			}
			WriteServiceConfigInfo(settings["config"] as VirtualServiceUserInfo);
		}

		/// <summary>
		/// Writes into the VirtualServiceUserInfo that LoadPageData placed under this service's ID;
		/// the table contents are copied into that stored object, not into a new one.
		/// </summary>
		protected override void SavePageData(IDictionary data) {
			Hashtable servicesSettings = data["servicesSettings"] as Hashtable;
			IDictionary settings = servicesSettings[ServiceID.ID] as IDictionary;
			ReadServiceConfigInfo(settings["config"] as VirtualServiceUserInfo);
		}

		protected void WriteServiceConfigInfo(VirtualServiceUserInfo vsuinfo) {
			EnsureChildControls();
			OptionsTable.SetServiceConfig(vsuinfo.Data.config);
			foreach (VirtualServiceComponentUserData component in vsuinfo.Components) {							
				OptionsTable.SetServiceComponentConfig(component);
			}
		}

		/// <summary>
		/// Rebuilds the component list from the options table. Only virtual components whose
		/// ComponentID.ID the table returns a config for are kept. Existing entries, matched by
		/// ServiceComponentID.ID, are reused, and missing ones are created from the virtual
		/// component's IDs, names and versions. Components the table leaves out are dropped.
		/// </summary>
		protected void ReadServiceConfigInfo (VirtualServiceUserInfo vsuinfo) {
			EnsureChildControls();
			vsuinfo.User.VirtualServiceID = VirtualServiceInfo.VirtualService.VirtualServiceID;
			vsuinfo.Data.config = OptionsTable.GetServiceConfig();
			IDictionary components = OptionsTable.GetServiceComponentConfigs();
			ListDictionary info = new ListDictionary();
			foreach(VirtualServiceComponentUserData component in vsuinfo.Components) {
				info[component.ServiceComponentID.ID] = component;
			}
			ArrayList arr = new ArrayList();
			foreach(VirtualServiceComponentData componentData in VirtualServiceInfo.VirtualServiceComponents) {
				int key = componentData.ComponentID.ID;
				if (components.Contains(key)) {
					VirtualServiceComponentUserData component = info[componentData.ServiceComponentID.ID] as VirtualServiceComponentUserData;
					if (component == null) {
						component = new VirtualServiceComponentUserData();
						component.ServiceComponentID = componentData.ServiceComponentID; component.ComponentID = componentData.ComponentID;
						component.VirtualServiceComponentID = componentData.VirtualServiceComponentID;
						component.Name = componentData.ComponentName; component.ComponentName = componentData.ComponentName;
						component.Version = componentData.ComponentVersion; component.ComponentVersion = componentData.ComponentVersion;
					}
					component.config = components[key] as EDictionary;
					arr.Add(component);
				}
			}
			vsuinfo.Components = arr.ToArray(typeof(VirtualServiceComponentUserData)) as VirtualServiceComponentUserData[];
		}
		
		/// <summary>
		/// Copies the plan's service config and, for each virtual component of the current service,
		/// the plan's component config. Plan configs are keyed by their ComponentID.ID and looked
		/// up by the virtual component's ServiceComponentID.ID. Components with no EDictionary
		/// config under that key are left out.
		/// </summary>
		protected VirtualServiceUserInfo ConstructServiceConfigInfoUsingPlanInfo (ComponentBundle info) {
			EnsureChildControls();
			VirtualServiceUserInfo vsuinfo = new VirtualServiceUserInfo();
			vsuinfo.Data.config = info.Data.config;
			ArrayList arr = new ArrayList();
			ListDictionary componentConfigs = new ListDictionary();
			foreach (ComponentData componentData in info.ComponentList) {
				componentConfigs[componentData.ComponentID.ID] = componentData.config;
			}
			foreach (VirtualServiceComponentData componentData in VirtualServiceInfo.VirtualServiceComponents) {
				EDictionary config = componentConfigs[componentData.ServiceComponentID.ID] as EDictionary;
				if (config != null) {
					VirtualServiceComponentUserData component = new VirtualServiceComponentUserData();
					component.ServiceComponentID = componentData.ServiceComponentID; component.ComponentID = componentData.ComponentID;
					component.VirtualServiceComponentID = componentData.VirtualServiceComponentID;
					component.Name = componentData.ComponentName; component.ComponentName = componentData.ComponentName;
					component.Version = componentData.ComponentVersion; component.ComponentVersion = componentData.ComponentVersion;
					component.config = config;
					arr.Add(component);
				}
			}
			vsuinfo.Components = arr.ToArray(typeof(VirtualServiceComponentUserData)) as VirtualServiceComponentUserData[];
			return vsuinfo;
		}
	}
}
