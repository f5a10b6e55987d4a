/*
 * First page of the organization wizard: it collects general data under "generalData". This covers
 * display name, FQDN name, an optional short name, plan, contact details, and up to two custom
 * fields, each shown only when its localized label is non-empty. When adding an organization,
 * saving the page preloads per-service settings from the chosen plan, and it rebuilds them only
 * when the plan has changed since the last save. Next comes AdminInfoPage in add mode, or
 * SelectServicesPage in every other mode.
 */
using System;
using System.Collections;
using System.Collections.Specialized;

using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.Wizard;
using Minonex.CP.Lib;
using Minonex.CP.common.widgets;
using ShortNameRow = Minonex.CP.common.widgets.ShortNameRow;
using Minonex.CP.common.widgets.plans;
using Minonex.WVH;

namespace Minonex.CP.ispadmin.sites
{
	public class OrgInfoPage : SingleFormTableWizardPage
	{
		public OrgInfoPage(OrgWizard wizard)
			: base(wizard, "generalData")
		{
			Title = _("MSGID_607"); // "Add Organization"
			Description = _("MSGID_370"); // "Please provide information about the Organization"
		}

		public OrgWizard Wizard
		{
			get
			{
				return (OrgWizard) base.Wizard;
			}
		}

		public override Type NextPage
		{
			get
			{
				// Only AddOrganization mode asks for an administrator; other modes go straight to
				// service selection.
				if (Wizard.Mode == WizardMode.AddOrganization)
					return typeof(AdminInfoPage);
				else
					return typeof(SelectServicesPage);
			}
		}

		protected override void SavePageData(IDictionary data)
		{
			// The base save runs first so that data[DataKey] already holds this page's values,
			// including "planname", which are read below.
			base.SavePageData(data);

			// Preload services only when you are adding an Organization
			if (Wizard.Mode != WizardMode.AddOrganization) return;

			IDictionary page = data[DataKey] as IDictionary;
			string _CurrentPlan = page["planname"] as string;
			string oldPlan = data["currentPlan"] as string;

			// "currentPlan" holds the plan from the previous save. On the first save it is null,
			// so any non-null plan triggers a rebuild; moving back and forth without changing the
			// plan keeps the existing service data.
			if (oldPlan != _CurrentPlan)
			{
				// The old "servicesSettings" is always replaced, while "servicesData" is stored
				// only when HasServices is set; otherwise its table is neither stored nor filled.
				IDictionary servicesSettings = new Hashtable();
				data["servicesSettings"] = servicesSettings;

				IDictionary servicesData = new Hashtable();
				if (Globals.HasServices)
					data["servicesData"] = servicesData;

				// If the wizard has no plan info, both tables stay empty but the plan is still
				// recorded below.
				PlanDefInfo currentPlan = Wizard.CurrentPlanInfo;

				if (currentPlan != null)
				{
					int servicePlanID;
					string key;
					IDictionary perServiceSettings;

					foreach (ServicePlanConfigInfo servicePlanConfig in currentPlan.ServicePlanConfigs)
					{
						servicePlanID = servicePlanConfig.ServiceID.ID;

						if (Globals.HasServices)
						{
								// For service ID 12 this sets servicesData["serviceID12"] = true.
								key = string.Format("serviceID{0}", servicePlanID);
								servicesData[key] = true;
						}

						// Each service gets its own ListDictionary, keyed by numeric service ID,
						// that holds the plan's config under "config". A repeated ID overwrites
						// the earlier entry.
						perServiceSettings = new ListDictionary();
						servicesSettings[servicePlanID] = perServiceSettings;
						perServiceSettings["config"] = servicePlanConfig;
					}
				}

				// Records the plan so the next save can detect a change.
				data["currentPlan"] = _CurrentPlan;
			}
		}

		protected override void PrepareForm(FormTable Form)
		{
			Form.Title = _("MSGID_244"); // "Organization"
			Form.Help = new ContextHelp("add_organization_step1",
				ConnectionManager.CurrentProvEngine().Login.IsResAdmin);

			// Display name
			TextBoxRow displayname = new TextBoxRow("displayname", _("MSGID_1146"),
				FormTableFlags.Required);
			Form.Rows.Add(displayname);

			// Organization Name
			FQDNRow name = new FQDNRow("name", _("MSGID_137"),
				FormTableFlags.Required);
			name.EditStyle = FormTableRowStyle.FullWidth;
			name.EmbeddedHelpMsg = _("MSGID_6B64A47");
			Form.Rows.Add(name);

			// Short Name
			if (Globals.HasShortName)
			{
				ShortNameRow shortname = new ShortNameRow("shortname",
					_("MSGID_1A2BEF42"), FormTableFlags.Required);
				shortname.EditStyle = FormTableRowStyle.FullWidth;
				shortname.EmbeddedHelpMsg = _("MSGID_32F9B121");
				Form.Rows.Add(shortname);
			}

			// Organization Information
			Form.Rows.Add(new TitleRow(_("MSGID_510")));

			// Plan Name
			if (Wizard.Mode == WizardMode.AddOrganization)
			{
				PlanSelectionRow planname = new PlanSelectionRow("planname", _("MSGID_510"));

				// FEATURE: 4081: Disallow Org creation on Disabled Plans
				PlanDefInfo[] plans = Wizard.EnabledPlans;
				// Only enabled plans are offered, listed after a default entry.
				planname.AddItem(_("MSGID_1088"), ""); // "-- Default --"
				foreach (PlanDefInfo plan in plans)
					planname.AddItem(plan.Plan.Name, plan.Plan.Description);
				Form.Rows.Add(planname);
			}
			else
			{
				// Outside add mode the plan is a plain text box, not a selection list.
				TextBoxRow planname = new TextBoxRow("planname", _("MSGID_510"));
				Form.Rows.Add(planname);
			}

			// Organization Contact
			Form.Rows.Add(new TitleRow(_("MSGID_21"))); // "Organization Contact"

			// Contact name
			TextBoxRow orguser = new TextBoxRow("contact_name", _("MSGID_1035")); // "Contact Name"
			Form.Rows.Add(orguser);

			// Contact email
			EmailRow orgusermail = new EmailRow("contact_email", _("MSGID_584"), FormTableFlags.Required);
			orgusermail.EmbeddedHelpMsg = _("MSGID_2C71095"); // "Administrator email used for sending notifications"
			Form.Rows.Add(orgusermail);

			// Contact Phone
			Form.Rows.Add(new TextBoxRow("contact_phone", _("MSGID_943"))); // "Contact Phone"

			// Custom Attributes
			if (_("MSGID_22B6AE14") != "")
				Form.Rows.Add(new TitleRow(_("MSGID_22B6AE14"))); // "Custom Attributes"

			// Custom Attribute about Org system 1
			if (_("MSGID_13E31329") != "")
				Form.Rows.Add(new TextBoxRow("custom_field_1",
					_("MSGID_13E31329"))); // "Custom Field 1"

			// Custom Attribute about Org system 2
			if (_("MSGID_252ADB69") != "")
				Form.Rows.Add(new TextBoxRow("custom_field_2",
					_("MSGID_252ADB69"))); // "Custom Field 2"
		}
	}
}
