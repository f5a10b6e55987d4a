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
	/// Summary description for msftp_user_overview
	/// </summary>
	public class msftp_user_overview : MsFtpsvcUserAdminPage
	{
    #region Declarations  
           
        private UserAdminForms m_UserOverviewForm;
        private int m_iscustomuserisolation;
    #endregion


        #region Methods
        private void Page_Load(object sender, System.EventArgs e)
        {
            if ( !Page.IsPostBack ) {
                  // Child controls are built before the isolation mode is read below, so
                  // RenderForm's toolbar check sees the field's value at that point.
                  this.EnsureChildControls();
                  try
                  {
                      //get data to be displayed.
                       MSFTPVSCConfig _metaConfig = VSCBackend.Config;
                       m_iscustomuserisolation = _metaConfig.UserIsolationMode;
                       // The top toolbar is shown only in custom isolation mode.
                       HasTopToolBar = IsCustomUserIsolation;
                       MSFTPVSCUserConfig _metaConfig2 = VSCUBackend.Config;

                       //fill the form with data
                       m_UserOverviewForm.LoadForm (_metaConfig,_metaConfig2,IsCustomUserIsolation);
                  }
                  catch(Exception exc)
                  {
                      // The message goes into the session because the redirect below discards this
                      // page's state.
                      string msg = String.Format(_("MSGID_WVH_2E7A1C8E"),LanmeFen.UI.I18N.Helper.GetLocalizedMessage(exc));
                      // exception-cleanup : There is nothing to be cleaned here.

                      SetSessionErrorMessage(msg,exc);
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
					Response.Redirect ("../../default.aspx");
					break;
				}
				case "edit":
				{
					Response.Redirect ("edit.aspx");
					break;
				}
			}
		}

		// function to put up a form with the msftp overview properties.
		public override void RenderForm()
		{
            if (IsCustomUserIsolation == true)
            {
                SetDiveInToolbar(new MsftpUserSingularToolbar());
            }

			LanmeFen.UI.Html html = new LanmeFen.UI.Html();
            m_UserOverviewForm = new UserAdminForms();
            m_UserOverviewForm.Title = _("MSGID_WVH_28048C5");
            m_UserOverviewForm.Mode = FormTableMode.ShowForm;
            HelpId = "iis_ftp_overview";
			// Only "cancel" and "edit" lead anywhere; any other command name does nothing.
			m_UserOverviewForm.Command +=  new CommandEventHandler(this.Form_Action_Handler);
			html += m_UserOverviewForm;
			SetHtml(html);
		}

        protected bool IsCustomUserIsolation
        {
            get
            {
                // Mode 0 counts as custom isolation and any other value does not. Before Page_Load
                // assigns the field, and on every postback, it keeps its default 0, so this
                // returns true.
                if (m_iscustomuserisolation == 0 )
                {
                    return true;
              }
                return false;
            }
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
			this.ID = "msftp_user_overview_page";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
     #endregion
    }
}
