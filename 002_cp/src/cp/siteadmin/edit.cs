/*
 * Edits a site's contact details and alert settings. RenderForm creates the form, wires its
 * Command event and reads the stored settings. On the first request, Page_Load fills the alert row
 * from those settings and the contact rows from SiteInfo. On save, UpdateSite writes the contact
 * fields through ProvEngine.SetSiteData, then UpdateSettings stores the form's values as the
 * "Settings" configuration. Each step reports its own failure without stopping the other.
 */
namespace Minonex.CP.siteadmin {
	using System;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using LanmeFen.UI;
	using LanmeFen.UI.FormTable;
	using LanmeFen.WVH;
	using Minonex.WVH;
	using Minonex.CP.Lib;
	
	public class edit : SiteAdminPage {
        private SiteInfoForm siteForm = null;
        private EDictionary  config   = null;

		private void Page_Load(object sender, EventArgs e)
		{ 			
			if (!Page.IsPostBack) {
				EnsureChildControls();
                
                // config is null when GetSettings failed, and the alerts row is then set to an
                // empty string.
                if(config != null) {
                    siteForm.LoadFormAlert(config);
                } else {
                    siteForm.LoadFormAlert();
                }
                siteForm.LoadForm(SiteInfo);
			}
		}
		
		public override void RenderForm() {
			Html html = new Html();

			siteForm = new SiteInfoForm();
			siteForm.Title = _("MSGID_31");
			siteForm.Mode = FormTableMode.Edit;
			
			HelpId = "edit_contact_information_page";
			siteForm.Command += new CommandEventHandler(Form_Action_Handler);
            
            // Read during RenderForm so the value is ready when Page_Load fills the form.
            config = GetSettings();
			
            html += siteForm;
			html += HtmlUtil.Br();
			
            SetHtml(html);			
    	    }
	
    	    private void Form_Action_Handler(object sender, CommandEventArgs e) {
    		switch (e.CommandName) {
    		  case "cancel":
    		      Response.Redirect("config.aspx");
    		      break;
    		  case "save":
    		    if (Page.IsValid) {
    		    	// Both updates run in turn. Each one catches its own exception, so a failed
    		    	// site update does not stop the settings update.
    		    	UpdateSite();
    			UpdateSettings();
    		    }
    		    break;
    		  }
	    	}
		
		private void UpdateSite() {
			SiteContactInfo info = siteForm.mapToSiteContactInfo();
			// synchronize all the field modifiable by the call to SetSiteData
			SiteInfo.Site.ContactName = info.Name;
			SiteInfo.Site.ContactEmail = info.Email;
			SiteInfo.Site.ContactPhone = info.Phone;			

			try {
				ProvEngine.SetSiteData(SiteInfo.Site.OUID, SiteInfo.Site);
                                // Passing false leaves the request running, so UpdateSettings
                                // still executes after the redirect is set.
                                Response.Redirect("config.aspx", false);
			} catch (Exception ex){
				SetErrorMessage(_("MSGID_449"), ex);
			}
		}

        private EDictionary GetSettings() {
            EDictionary info = null;

                try {
                    IProvEngineConn peConn = ConnectionManager.CurrentProvEngine();
                    info = peConn.GetOUConfig("Settings", "None");
                } catch (Exception error) {
                        SetErrorMessage(_("MSGID_360"), error);
                }
            return info;
        }
        
        private void UpdateSettings() {
        	// Every form property, including the contact fields as well as alerts, is stored as
        	// the settings dictionary.
        	EDictionary info = new EDictionary(siteForm.GetFormProperties());
            try {
                IProvEngineConn peConn = ConnectionManager.CurrentProvEngine();
                peConn.SetOUConfig("Settings", "None", info);
                Response.Redirect("../summary/config.aspx", false);
            } catch(Exception error) {
            	SetErrorMessage(_("MSGID_546"), error);
            }
        }
	
		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}
		
		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}
  }
}
