using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.FormTable.FormFields;
using LanmeFen.UI.Sheet;
using LanmeFen.UI.Controls;
using LanmeFen.WVH;



namespace Minonex.Services.msftpsvc
{
	/// <summary>
	/// Summary description for msftp_user_viewlogs.
	/// </summary>
	public class msftp_user_viewlogs : MsFtpsvcUserAdminPage
	{
            #region Declarations 

            #endregion         


             #region Methods 
             
             /// <summary>
             /// Nothing is loaded here; the page only renders a fixed link.
             /// </summary>
             private void Page_Load(object sender, System.EventArgs e)
             {
             }

             
            public override void RenderForm()
            {
                LanmeFen.UI.Html html = new LanmeFen.UI.Html();
                
              System.Web.UI.WebControls.Label Linktext =  new Label();
              // Label.Text is written out without HTML encoding, so this markup renders as a
              // clickable link to /FMWeb/.
              Linktext.Text = "<a href=\"/FMWeb/\">View Log</a>";
              html += Linktext;

              // Without SetHtml the built content is never shown on the page.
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
            this.ID = "msftp_viewlogs_page";
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
        #endregion 
    }
}
