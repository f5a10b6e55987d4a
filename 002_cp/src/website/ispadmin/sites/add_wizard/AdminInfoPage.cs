/*
 * Second page of the organization wizard: it collects the organization administrator's display
 * name, user name, password with confirmation, and e-mail under the "adminData" key. The user name
 * row shows the organization name as a suffix. That name is read from the "generalData" dictionary
 * that OrgInfoPage fills. Which page comes next depends on Globals.HasServices: either the shared
 * service selection page, or the first service page from the wizard, worked out once and cached.
 */
using System;
using System.Collections;
using System.Web;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.Wizard;
using Minonex.CP.Lib;
using Minonex.CP.common.widgets;

namespace Minonex.CP.ispadmin.sites
{
	public class AdminInfoPage : SingleFormTableWizardPage
	{
		public AdminInfoPage(Wizard wizard)
			: base(wizard, "adminData")
		{
			Title = _("MSGID_641"); // "Organization Administrator Information"
			Description = _("MSGID_720"); // "Create the Organization Administrator."
		}

		/// <summary>
		/// Prefills the form on first display, so the name starts as "Administrator" and the user
		/// name as "admin".
		/// </summary>
		protected override void SetDefaultPageData(IDictionary data)
		{
			data["adminname"] = "Administrator";
			data["username"] = "admin";
		}

		/// <summary>
		/// Holds the first service page; it stays null until NextPage first works it out without
		/// shared services.
		/// </summary>
		Type _nextPage = null;

		public override Type NextPage
		{
			get
			{
				if (Globals.HasServices)
					return typeof(SelectServicesPage);
				else
				{
					// ResetServicePages and NextServicePage run only on the first read, so later
					// reads of NextPage return the same page and do not step the wizard again.
					if (_nextPage == null)
					{
						Wizard.ResetServicePages();
						_nextPage = Wizard.NextServicePage();
					}
					return _nextPage;
				}
			}
		}


		public OrgWizard Wizard
		{
			get
			{
				return (OrgWizard) base.Wizard;
			}
		}

		/// <summary>
		/// Uses the short name when short names are on, otherwise the full name. If the value is
		/// missing it returns the localized field label instead, so callers always get a non-null
		/// string.
		/// </summary>
		protected string CurrentOrganizationName
		{
			get
			{
				IDictionary generalData = Wizard["generalData"] as IDictionary;
				string orgName;
				if (Globals.HasShortName)
				{
					orgName= generalData["shortname"] as string;
					if (orgName == null) return _("MSGID_1A2BEF42");
				}
				else
				{
					orgName = generalData["name"] as string;
					if (orgName == null) return _("MSGID_1146");
				}
				return orgName;
			}
		}

		protected override void PrepareForm(FormTable Form)
		{
			Form.Title = _("MSGID_331"); // "Organization Administrator"
			Form.Help = new ContextHelp("add_organization_step2",
				ConnectionManager.CurrentProvEngine().Login.IsResAdmin);

			// Organization Administrator account
		  if (Form.Mode != FormTableMode.ViewOnly)
		  {
			  Form.Rows.Add(new TextBoxRow("adminname", _("MSGID_166"), FormTableFlags.Required));

			  UserIdentifierRow orgadmin = new UserIdentifierRow("username", _("MSGID_179"),
					FormTableFlags.Required, CurrentOrganizationName.Length);
				orgadmin.EmbeddedHelpMsg = _("MSGID_389E2C58");
				orgadmin.EncodeHtml = false;
				// The suffix holds raw &nbsp; entities, so only the organization name is
				// HTML-encoded; for "acme" the row shows " @[ acme ]".
				orgadmin.ExtraRightColumnText = "&nbsp;@[&nbsp;" + HttpUtility.HtmlEncode(CurrentOrganizationName) + "&nbsp;]";
				Form.Rows.Add(orgadmin);

			  PasswordRow orguserpasswd = new PasswordRow("password", _("MSGID_359"), FormTableFlags.Required);
			  orguserpasswd.EmbeddedHelpMsg = _("MSGID_181A7A4B");
			  Form.Rows.Add(orguserpasswd);

			  // Points the confirmation row at the "password" field key, so the two keys must
			  // match.
			  Form.Rows.Add(new ConfirmPWRow("confirm", _("MSGID_844"), "password",
					FormTableFlags.Required));

			  EmailRow orguseremail = new EmailRow("adminemail", _("MSGID_609"));
			  orguseremail.EmbeddedHelpMsg = _("MSGID_39489AF2");
			  Form.Rows.Add(orguseremail);
		  }
		}
	}
}
