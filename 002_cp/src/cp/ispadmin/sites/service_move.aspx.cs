/*
 * Lets a service admin move one virtual service to another server. RenderForm takes the site and
 * service from the query string, or else from LoginLevelData, writes both back, loads the site,
 * and fills a drop-down with the allocatable resources of the service's pool except the one its
 * first component uses. If no target remains, it sets a session error and redirects back to the
 * service list. Move reads the chosen resource ID and starts an asynchronous move using vsKey,
 * which RenderForm set.
 */
namespace Minonex.CP.ispadmin.sites.services
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using LanmeFen;
	using LanmeFen.UI;
	using LanmeFen.UI.FormTable;
	using LanmeFen.DataBase;
	using Minonex.WVH;
	using Minonex.CP.Lib;
	using LanmeFen.WVH;
	using Minonex.CP.services;
	using Minonex.ResourceManager;

	/// <summary>
	/// Page access is granted for allorgs; RenderForm also requires serviceadmin before it builds
	/// the form.
	/// </summary>
	[SecRoleAccess(SecondaryLoginRole.allorgs)]
	public class service_move : ISPAdminPage
	{
		private string siteName;
		private int serviceID;
		private SiteInfo info;
		/// <summary>
		/// Set only in RenderForm when the requested service is found; Move passes it to the move
		/// task.
		/// </summary>
		private VirtualServiceKey vsKey;
	
		private FormTable Form;
		
        override protected void OnInit(EventArgs e)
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
            this.Load += new System.EventHandler(this.Page_Load);
        }
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			if(!Page.IsPostBack)
			{
				// Forces child controls to be created on the first request only.
				EnsureChildControls();
			}
		}

		override public void RenderForm()
		{
			Html html = new Html();

			Form = new FormTable();
			Form.Mode = FormTableMode.Normal;
			Form.Title = _("MSGID_1000"); // Move services to a different server
			Form.Command += new CommandEventHandler(Move);
			HelpId = "moving_services_between_servers";

			if(RequireRole(SecondaryLoginRole.serviceadmin))
			{
				string siteArg = Request.QueryString["siteName"];
				if(siteArg == null)
					siteName = (string)Globals.LoginLevelData["siteName"];
				else
					siteName = siteArg;

				string serviceIDArg = Request.QueryString["serviceID"];
				if (serviceIDArg == null)
					serviceID = (int)Globals.LoginLevelData["serviceID"];
				else
					serviceID = Convert.ToInt32(serviceIDArg);
				
				// Stored back so later pages, such as the component list, work on the same site
				// and service.
				Globals.LoginLevelData["siteName"] = siteName;
				Globals.LoginLevelData["serviceID"] = serviceID;

				GetSite();

				foreach (VirtualServiceInfo vinfo in info.Services)
				{
					if (serviceID == vinfo.VirtualService.ServiceID.ID)
					{
						//Get tthe list of all servers the organization can be 
						//moved to.
						vsKey = vinfo.VirtualService.VirtualServiceID;

                        PoolData poolId = new PoolData();
                        poolId.id = vinfo.VirtualService.PoolID;
                        IProvEngineConn provEngine = ConnectionManager.CurrentProvEngine();
                        ResourceDetails[] ResourceMap = provEngine.ListAllocatableResources(null, poolId, 
                            vinfo);

						DropDownListRow moveToServer = new DropDownListRow("moveToServer", _("MSGID_265F972C"));
                        foreach (ResourceDetails resource in ResourceMap)
                        {
                            if (resource != null)
                            {
                                int rootId;
                                // ISP installations compare the resource's own id; others compare
                                // its rootId.
                                if (Globals.IsISP)
                                {
                                    rootId = (int)resource.Resource.id;
                                }
                                else
                                {
                                    rootId = (int)resource.Resource.rootId;
                                }

                                // Leaves out the resource the first component already uses: with
                                // ResourceID 7 and resources 5 and 7 (ISP mode), only 5 is listed.
                                // The service must have at least one component.
                                if (rootId != vinfo.VirtualServiceComponents[0].ResourceID)
                                {
                                    moveToServer.AddItem(resource.Resource.id.ToString(), resource.Resource.name);
                                }
                            }
                        }
                        if (moveToServer.Items.Count == 0) {
                            this.SetSessionErrorMessage(_("MSGID_1141"),
                                new DisableMoveOrgOperationException());
                            // Passing true ends the response here, so the empty form is not
                            // rendered.
                            Response.Redirect("service_list.aspx", true);
                        }
						Form.Rows.Add(moveToServer);
					}
				}
				html += Form;
			}
			SetHtml(html);
			return;
		}
		
		private void GetSite()
		{
			info = new SiteInfo();
			try 
			{ 
				info = ConnectionManager.CurrentProvEngine().GetSiteInfo(new OUKey(siteName));
			}
			catch (Exception e) 
			{
				// On failure info keeps the new empty SiteInfo, and the redirect does not end the
				// response.
				SetSessionErrorMessage(_("MSGID_266"), e);
				Response.Redirect("overview.aspx", false);
			}
		}

		protected void Move(object sender, CommandEventArgs e)
		{
			// Any command other than "save" returns to the service list without moving.
			if (e.CommandName == "save")
			{
				IDictionary setProps = Form.GetFormProperties();
				// The selected value is the resource id string added by AddItem in RenderForm.
				int serverId = Convert.ToInt32(setProps["moveToServer"]);
				
				try
				{
					string taskId = ProvEngine.AsyncMoveVirtualService(vsKey, serverId);

					ISPAdminGlobals.RedirectToAsyncStatusPage(taskId, "list.aspx");
				}
				catch (Exception e2)
				{
					this.SetErrorMessage(_("MSGID_692"), e2);
				}
			}
			else
			{
				Response.Redirect("service_list.aspx", false);
			}
		}
	}
}
