/*
 * Builds an admin page that tells the user to log in through FrontPage and names the login created
 * for them. RenderForm asks the backend for that login and shows either a localized error message
 * or a FrontPageForm. On the first request, Page_Load fills that form with the message text, but
 * only if RenderForm has already created it.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

using Minonex.CP.Lib.Pages;
using LanmeFen.UI.I18N;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;


#region CLASS ViewFrontPage
namespace Minonex.Services.FrontPage
{
    using System.Web.UI.HtmlControls;
    public class ViewFrontPage : FrontPageUserAdminPage
    {
        private FrontPageForm fpForm ;
        private string user = "";

        private string getDisplayContent(string user)
        {
        	String content = "";
                content += "To publish content using FrontPage you need to login through FrontPage.<br>";
                // The rest of the string is raw HTML, so the login name is encoded to keep it from
                // being read as markup.
                content += "<br>A login name <b>\"" + System.Web.HttpUtility.HtmlEncode(user) + "\" </b>has been created for you. <br>";
                content += "<br>";
                return content;
        }        
        void Page_Load( object sender, EventArgs e )
        {
            if( !Page.IsPostBack )
            {
                #region Load Control Id's
                EnsureChildControls();
                #endregion
                // fpForm stays null when the backend lookup failed, so the error page gets no form
                // data.
                if( fpForm != null )
                    fpForm.LoadData(getDisplayContent(user));
            }
        }

        public override void RenderForm()
        {
            string exceptionText = "";
            try{
                user = (string)VSCUBackend.GetFrontPageUser();
            }catch(Exception e){
                exceptionText = LanmeFen.UI.I18N.Helper.GetLocalizedMessage(e);
            }
            Html html = null;

            // Any exception replaces the whole form with its localized message.
            if(!exceptionText.Equals(""))
                html = new Html(exceptionText);
            else{
                html = new Html();
                fpForm = new FrontPageForm(); 
                fpForm.Title = @_("MSGID_WVH_E122B01");
                    HelpId ="wvh_about_frontpage";
                fpForm.HasButtons = false;
                html += fpForm;
            }
            SetHtml(html);

        }
        protected override void OnInit(EventArgs e)
        {
            // Page_Load is attached here, before base initialization runs.
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            ID = "ViewFrontPage";
            Load += new EventHandler(this.Page_Load);
        }


    }


}
#endregion
