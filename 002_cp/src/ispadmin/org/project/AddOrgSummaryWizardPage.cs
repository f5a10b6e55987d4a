/*
 * Shows the last step of the organization wizard as a button-less, edit-mode SitesForm filled from
 * the SiteInfo the wizard assembles from its pages. LoadPageData uses the form that
 * CreateChildControls builds, so it depends on that method having run first. The page writes
 * nothing back to the page data.
 */
using System;
using System.Collections;

using Minonex.WVH;
using LanmeFen.UI;
using LanmeFen.UI.I18N;
using LanmeFen.UI.Wizard;
using LanmeFen.UI.FormTable;

namespace Minonex.CP.ispadmin.sites {

public class AddOrgSummaryWizardPage : WizardPage {

	protected FormTable Form;
	protected SitesForm _planForm;

	public AddOrgSummaryWizardPage(Wizard wizard): base(wizard) {
		Title = _("MSGID_645");
		Description = _("MSGID_995");
	}

	public override Type NextPage { get { return null; }}
		
	protected virtual void SetDefaultPageData(IDictionary data) { }
	
	protected override void LoadPageData(IDictionary data) {
		OrgWizard wiz = (OrgWizard) Wizard;
		// Reading wiz.SiteInfo rebuilds the site from the current page data, so the summary shows
		// what was just entered rather than a stored copy.
		SiteInfo info = wiz.SiteInfo;
		_planForm.LoadForm(info);
	}

	protected override void SavePageData(IDictionary data) { }
	

	protected override void CreateChildControls() {
		_planForm = new SitesForm();
		_planForm.Title = _("MSGID_270");
		_planForm.Help = new ContextHelp("add_organization_step5", ConnectionManager.CurrentProvEngine().Login.IsResAdmin);
        _planForm.Mode = FormTableMode.EDIT;
		_planForm.HasButtons = false;
		Controls.Add(_planForm);
	}
}
} // Minonex.CP.ispadmin.sites
