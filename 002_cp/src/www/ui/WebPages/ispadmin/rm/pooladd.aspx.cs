/*
 * Page for creating a pool. RenderForm builds a PoolForm in add mode and wires its commands, and
 * the first request fills the form with defaults. An add command that passes validation sends the
 * form data to the provisioning engine and returns to the pool list.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using Minonex.CP.Lib;
using LanmeFen.UI;
using Minonex.ResourceManager;
using Minonex.WVH;

namespace Minonex.CP.ispadmin.rm
{
    [SecRoleAccess(SecondaryLoginRole.Ispadmin)]
    public class pooladd : ISPAdminPage
    {
        PoolForm m_AddPool;

        private void Page_Load(object sender, System.EventArgs e)
        {
            // Defaults are loaded only on the first request; on postback the form keeps what the
            // user typed. m_AddPool is assigned only in RenderForm, so child controls are ensured
            // before LoadForm uses it.
            if (!IsPostBack)
            {
                EnsureChildControls();
                m_AddPool.LoadForm();
            }
        }


        public override void RenderForm()
        {
            Html html = new Html();

            m_AddPool = new PoolForm();
            HelpId = "add_pool";

            m_AddPool.Mode = LanmeFen.UI.FormTable.FormTableMode.Add;
            m_AddPool.Title = _("MSGID_44");

            m_AddPool.Command += new CommandEventHandler(FormTable_Command);
            html = html + m_AddPool;

            this.SetHtml(html);
        }
        

        private void FormTable_Command(object sender, CommandEventArgs e)
        {
            switch(e.CommandName)
            {
                case "add" :
                    // When any validator fails, nothing is saved and the page shows the validation
                    // messages. Cancel leaves without saving.
                    if( Page.IsValid )
                        CreateNewPool();
                    break;
                case "cancel":
                    Response.Redirect("pool_list.aspx");
                    break;
            }
        }

        /// <summary>
        /// On success the browser goes to the pool list. Any exception is reported as a critical
        /// error on this page instead.
        /// </summary>
        private void CreateNewPool()
        {
            try
            {
                PoolData newPool = m_AddPool.GetData();
                IProvEngineConn con = ConnectionManager.CurrentProvEngine();

                con.AddPool( newPool );
                Response.Redirect("pool_list.aspx");
            }
            catch (System.Exception exc)
            {
                ErrorHandler err = new ErrorHandler( Severity.Critical, _("MSGID_345"), exc );
                this.SetErrorMessage( err.getMessage() );
            }
        }


        #region Web Form Designer generated code
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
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
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
    }
}
