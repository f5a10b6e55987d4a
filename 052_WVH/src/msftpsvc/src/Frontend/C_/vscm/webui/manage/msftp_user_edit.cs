using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.FormTable.FormFields;
using LanmeFen.WVH;
using Minonex.WVH;



namespace Minonex.Services.msftpsvc
{
	/// <summary>
	/// Summary description for msftp_user_edit
	/// </summary>
	public class msftp_user_edit : MsFtpsvcUserAdminPage
	{
    #region Declarations  
        private string siteName;
        private UserAdminForms m_UserEditForm;
    #endregion

    #region Methods
        
        private void Page_Load(object sender, System.EventArgs e)
        {
            siteName = (string)Context.Session["SelectedSite"];
            if ( !Page.IsPostBack ) {
                  this.EnsureChildControls();
                  try
                  {
                      //get data to be displayed.
                      MSFTPVSCUserConfig _metaConfig2 = VSCUBackend.Config;
                      MSFTPVSCConfig _metaConfig = VSCBackend.Config;

                      //fill the form with data
                      m_UserEditForm.LoadForm(_metaConfig,_metaConfig2);
                  }
                  catch(Exception exc)
                  {
                      string m = _("MSGID_WVH_4C5E52D");
                      SetSessionErrorMessage(m,exc);
                      Response.Redirect ("../../default.aspx");
                  }
              }
        }
          
         // event handler for Save and Cancel. 
        private void Form_Action_Handler(object sender, CommandEventArgs e)
		{
			switch(e.CommandName)
			{
				case "cancel":
				{
					Response.Redirect ("overview.aspx");
					break;
				}
				case "save":
				{
					if (Page.IsValid == true)
                    {
                        try
                        {
                            EditUserMetaProperties();
                            Context.Response.Redirect ("overview.aspx");
                        }
                        catch(Exception ex)
                        {
                            string m = _("MSGID_WVH_6FF6623");
                            SetErrorMessage(new ErrorHandler(Severity.Error, m, ex).getMessage());
                        }
                    }
					break;
				}
			}
		}

        
        // saves the user log setting from the form
        private void EditUserMetaProperties()
        {
            EDictionary _metaComponents = m_UserEditForm.GetProperties();

            VSCUBackend.Config.UserLog = Convert.ToBoolean(_metaComponents["UserLog"]);
            VSCUBackend.SaveConfigChanges();
        }

		// function to put up a form with the msftp overview properties.
		public override void RenderForm()
		{
            SetDiveInToolbar(new MsftpUserSingularToolbar());
			LanmeFen.UI.Html html = new LanmeFen.UI.Html();
            m_UserEditForm = new UserAdminForms();
            m_UserEditForm.Title = _("MSGID_WVH_28C3EF63");
            m_UserEditForm.Mode = FormTableMode.EditForm;
            HelpId = "iis_change_ftp_configuration";
			m_UserEditForm.Command +=  new CommandEventHandler(this.Form_Action_Handler);
            html += m_UserEditForm;
			SetHtml(html);
		}

        #region Web Form Designer generated code
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP+ Windows Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }
        
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.ID = "msftp_user_edit_page";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
     #endregion
    }
}
