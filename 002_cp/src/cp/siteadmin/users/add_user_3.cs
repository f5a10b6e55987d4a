/*
 * Builds the last page of the user wizard, which shows what will be set up and lets the admin
 * adjust each chosen service. CreateChildControls reads the wizard's UserInfo and selected
 * services. In Add mode it adds a read-only user form. In other modes with no selected services it
 * shows only a notice table. For every selected service it takes the settings stored earlier in
 * the wizard's Data under "servicesSettings", fills in the service's identity and names, drops
 * components the service does not offer, and adds an options control, while LoadPageData fills the
 * summary form from the same UserInfo.
 */
using System;
using System.Collections;
using System.Web.UI;
using LanmeFen.UI.Wizard;
using Wizard = LanmeFen.UI.Wizard.Wizard;
using LanmeFen.WVH;
using LanmeFen.UI.FormTable ;
using LanmeFen.UI;
using Minonex.WVH;
using ExtendedComponentData = Minonex.WVH.ComponentData;
using Minonex.CP.common ;
using Minonex.CP.common.widgets ;
using Minonex.CP.common.widgets.plans ;
using Minonex.CP.Lib ;
using Minonex.CP.services ;
using System.Web.UI.WebControls;
namespace Minonex.CP.siteadmin.users {
	public class SummaryWizardPage : WizardPage {
		protected UsersForm _summaryForm;
		protected UserInfo userInfo ;

		// Constructor
		public SummaryWizardPage(Wizard wizard) : base(wizard) {
			Title = _("MSGID_645");
			Description = _("MSGID_662");
		}

		/// <summary>
		/// Cast the Wizard to be of type UserWizard.
		/// </summary>
		public UserWizard Wizard {
			get {
				return (UserWizard) base.Wizard;
			}
		}

		/// <summary>
		/// Returning null makes this the final page of the wizard.
		/// </summary>
		public override Type NextPage {
			get {
				return null;
			}
		}

		protected virtual void SetDefaultPageData(IDictionary data) {
		}

		/// <summary>
		/// Relies on CreateChildControls having created _summaryForm; the form is filled only when
		/// the wizard holds user info.
		/// </summary>
		protected override void LoadPageData(IDictionary data) {
			UserWizard wizard = Wizard;
			userInfo = wizard.UserInfo;
			if(userInfo != null)
				_summaryForm.LoadForm(userInfo);
		}

		protected override void SavePageData(IDictionary data) {

		}

		protected override void CreateChildControls() {
			UserWizard wizard = Wizard;
			userInfo = wizard.UserInfo;
			int totalServices	= wizard.SelectedServices.Length;
			_summaryForm = new UsersForm(false);
			// Add mode shows the user as a view-only form with no buttons; the form object is
			// created in every mode but added to the page only here.
			if (wizard.Mode == WizardMode.Add) {
				_summaryForm.Mode = FormTableMode.View;
				_summaryForm.HasButtons = false;
				_summaryForm.Title = _("MSGID_270");
				_summaryForm.UserData = userInfo.User;
				Controls.Add(_summaryForm);
			} else {
				// With no services outside Add mode there is nothing to edit, so the page shows
				// only the notice and skips the service loop.
				if (totalServices == 0) {	//If there are no services to edit
					Controls.Add(createNoSvcsTable());
					return;
				} 
			}

			IDictionary servicesSettings = wizard.Data["servicesSettings"] as IDictionary;
			VirtualServiceUserOptions collapsible;
			VirtualServiceUserInfo config;
			//Sort out the services first
			foreach(ComponentBundle svc in wizard.SelectedServices){
				VirtualServiceInfo vsInfo = (VirtualServiceInfo) svc;
					
				//1. Get configuration
				IDictionary settings = servicesSettings[vsInfo.VirtualService.ServiceID.ID] as IDictionary;
				config = settings["config"] as VirtualServiceUserInfo;
				// The user data and the config share one ServiceKey built from the service's ID.
				config.User.ServiceID = new ServiceKey (vsInfo.VirtualService.ServiceID);
				config.ServiceID = config.User.ServiceID;
				//Get the displayname of the service as well
				((GenericServiceData)config.User).ServiceName = ((GenericServiceData)vsInfo.VirtualService).ServiceName;
				((GenericServiceData)config.User).ServiceVersion = ((GenericServiceData)vsInfo.VirtualService).ServiceVersion;
				((GenericServiceData)config.User).ServiceDisplayName = _((((GenericServiceData)vsInfo.VirtualService).ServiceDisplayName));
								
				//Remove the SVCUs that dont appear in RVCs
				Hashtable allRVCs = new Hashtable();
				// Hashtable.Add throws if two components of the service share an ID.
				foreach(VirtualServiceComponentData rvc in vsInfo.VirtualServiceComponents){
					allRVCs.Add(rvc.ServiceComponentID.ID,rvc);
				}

				//get the corresponding RVC to get display name
				ArrayList svcList = new ArrayList(config.Components);
				ArrayList filteredSvcs = new ArrayList();
				// Keeps only the components the service still offers, in their original order, and
				// gives each the service's translated display name. For example, config components
				// A, B, C checked against service components A, C leave A, C.
				foreach(VirtualServiceComponentUserData svcu in svcList){
					if (allRVCs.ContainsKey(svcu.ComponentID.ID)){
						VirtualServiceComponentData rvc = (VirtualServiceComponentData)allRVCs[svcu.ComponentID.ID];
						svcu.DisplayName = _(((ExtendedComponentData)rvc).DisplayName);
						filteredSvcs.Add(svcu);
					}
				}
				config.Components = (VirtualServiceComponentUserData[]) filteredSvcs.ToArray(typeof(VirtualServiceComponentUserData));

				//2. // create service options.
				collapsible = new VirtualServiceUserOptions(config, Wizard.SiteInfo);
				collapsible.Help = new ContextHelp("user_service_edit");
				collapsible.SetConfig(config);
				Controls.Add(collapsible);
			}
		}

		private Table createNoSvcsTable() {
			Table noSvcsTable = new Table();
			noSvcsTable.CssClass = "FormTable";
			noSvcsTable.BorderWidth = Unit.Pixel(1);
			noSvcsTable.CellPadding = 3;
			noSvcsTable.CellSpacing = 0;

			TableRow tr = new TableRow();
			tr.CssClass = "Title";
			tr.BorderStyle = BorderStyle.None;
			noSvcsTable.Rows.Add(tr);
			TableCell tc = new TableCell();
			tc.Text = _("MSGID_828");
			tr.Cells.Add(tc);

			tr = new TableRow();
			tr.CssClass = "body";
			noSvcsTable.Rows.Add(tr);
			tc = new TableCell();		
			tc.Text = _("MSGID_340");
			tr.Cells.Add(tc);

			return noSvcsTable;
		}
	}
}
