/*
 * Lists the parked domains of the working domain and handles their removal. RenderForm fetches the
 * domain dictionary from the backend. On failure it shows a localized error and still binds the
 * list, using whatever dictionary it has. On "remove", List_Action_Handler splits the command
 * argument on colons and finds the server of the named host site through getpdhserver. It then
 * asks the backend to remove the entry and reloads the page.
 */
namespace Minonex.Services.w3svc
{
    using System;
    using System.Security.Principal;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using LanmeFen.UI.FormTable;

		
    using LanmeFen;
    using LanmeFen.UI;
	using LanmeFen.WVH;
    using Minonex.WVH;
	using Minonex.CP.Lib;
    using Minonex.WVH.ServiceFrontendPlugin;
    using I18N = LanmeFen.UI.I18N;

	public class list_parkeddomains : W3SvcISPAdminPage
	{
		private ParkedDomainList m_pdlist;

	    private void Page_Load(object sender, EventArgs e)
	    {
    	      if (Page.IsPostBack == false)
    	      {
    	          EnsureChildControls();

    	      }
    	}

	    public override void RenderForm()
	    {
	        Html Data = new Html();
	        EDictionary Dict=null;
		m_pdlist = new ParkedDomainList();
		m_pdlist.AddItemButtonText = @_("MSGID_WVH_19E25C30");
		m_pdlist.AddItemButtonUrl = "create_parkeddomain.aspx";
		try {
		Dict = SCBackend.ListParkedDomains(Globals.WorkingDomain);
		} catch(Exception e) {
            string message = String.Format(@_("MSGID_WVH_4F3FEE5"),
                I18N.Helper.GetLocalizedMessage(e));
            SetErrorMessage(message);
		}

		// Dict is still null here if the backend call threw.
		m_pdlist.DataSource = new ParkedDomainListData(Dict);
        HelpId="wvh_about_domain_parking";
		m_pdlist.Command+= new CommandEventHandler(this.List_Action_Handler);
		Data+=m_pdlist;
		SetHtml(Data);
	    }

	    /// <summary>
	    /// Walks every site from the provisioning engine. It returns the Server setting of the
	    /// first site whose name equals pdhname and which has a service named WebHosting. It
	    /// returns an empty string when none matches.
	    /// </summary>
	    private string getpdhserver(string pdhname)
	    {
	        string server="";
	        Minonex.WVH.SiteInfoList siteinfolist = ProvEngine.GetSiteInfoList(null, true);
	        foreach(Minonex.WVH.SiteInfo siteinfo in siteinfolist.sites) {
	            SiteData sd = siteinfo.Site;
	            foreach (VirtualServiceInfo vsi in siteinfo.Services) {
	                if (sd.Name==pdhname && vsi.Name=="WebHosting") {
                        server = (string)vsi.VirtualService.config["Server"];
                        return server;
	                }
	            }
	        }
	        return server;
	    }

        private void List_Action_Handler(Object sender, CommandEventArgs e)
        {
		string args = (string)e.CommandArgument;
		switch(e.CommandName)
		{
		case "remove":
		{
		    // Index 1 is used both for the server lookup and as the second removal argument, and
		    // index 2 is passed as the third. For example, "a:b:c" looks up site b and removes
		    // with b and c. Fewer than three parts throw IndexOutOfRangeException.
		    string[] s = args.Split(new char[] { ':' });
		    string server = getpdhserver(s[1]);
		    SCBackend.RemoveParkedDomain(server, s[1], s[2], Globals.WorkingDomain);
		    // Redirecting to the list reloads it, so the removed entry no longer shows.
		    Response.Redirect("list_parkeddomains.aspx");
		    break;
		}

		}
	}
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }
		
        /// <summary>
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {    
			ID="w3svcparkeddomain";
            this.Load += new System.EventHandler(this.Page_Load);
        }
    }
}
