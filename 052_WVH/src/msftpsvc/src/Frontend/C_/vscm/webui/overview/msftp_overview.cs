/*
 * Shows the FTP site's configuration read-only and links to the page that edits it. RenderForm
 * creates an MSFTPForm in show mode, adds a toolbar link to edit.aspx, and routes the form's
 * commands to Form_Action_Handler. On the first request, Page_Load fills the form from
 * VSCBackend.Config. If loading fails, the error is stored in the session and the browser is sent
 * to the site's default page, so the message can still be shown after the redirect.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.Controls;
using LanmeFen.WVH;
using LanmeFen.UI.Sheet;
using Minonex.CP.Lib;



namespace Minonex.Services.msftpsvc
{
	/// <summary>
	/// Summary description for msftp_overview_page.
	/// </summary>
	public class msftp_overview : MsFtpsvcOrgAdminPage
	{
            #region Declarations 
               public class ConfigSingularToolbar : IEToolbar
               {
                   protected override void OnInit(EventArgs e)
                   {
                       // The only toolbar entry opens edit.aspx, the same page the form's edit
                       // command leads to.
                       AddItem (_("MSGID_WVH_2E30124"),"edit.aspx","Configure");
                   }
               }

               /// <summary>
               /// Created in RenderForm; Page_Load only fills it with data.
               /// </summary>
               MSFTPForm m_MSFTPForm;
            #endregion 


            #region Methods 

           private void Page_Load(object sender, System.EventArgs e)
           {
                if ( !Page.IsPostBack ) {
                      this.EnsureChildControls();
                      try
                      {
                          //get data to be displayed.
                          MSFTPVSCConfig  _metaConfig = VSCBackend.Config;

                          //fill the form with data
                          m_MSFTPForm.LoadForm(_metaConfig);
                      }
                      catch(Exception exc)
                      {
                          string m = _("MSGID_WVH_10D78ECF");
                          // Kept in the session rather than shown here, because the redirect that
                          // follows leaves this page.
                          SetSessionErrorMessage(m,exc);
                          Response.Redirect ("../../default.aspx");
                      }

                  }

          }
              

          private void Form_Action_Handler(object sender, CommandEventArgs e)
          {
              // Cancel goes back to the site's default page and edit opens edit.aspx; any other
              // command name is ignored.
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
          public override void RenderForm()
          {
             base.SetDiveInToolbar (new ConfigSingularToolbar());

            LanmeFen.UI.Html html = new LanmeFen.UI.Html();

            m_MSFTPForm = new MSFTPForm();

            HelpId = "iis_ftp_overview";
            m_MSFTPForm.Title = _("MSGID_WVH_11132999");
            // Show mode displays the values without letting them be edited; changes are made on
            // edit.aspx.
            m_MSFTPForm.Mode = FormTableMode.ShowForm;
            m_MSFTPForm.Command += new CommandEventHandler(this.Form_Action_Handler);

            html += m_MSFTPForm;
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
          this.ID = "msftp_overview_page";
          this.Load += new System.EventHandler(this.Page_Load);

      }
      #endregion
      #endregion
 }
}
