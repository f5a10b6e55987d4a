/*
 * Shows an organization's services and handles their row commands: opening components, removing,
 * adding, suspending and resuming. Every command first stores the row's service ID in
 * Globals.LoginLevelData, which is where the target pages and the status change read it from.
 * Suspend and resume look up the service's virtual service key, start an asynchronous operation
 * and go to the async status page.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using LanmeFen;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using Minonex.WVH;
using Minonex.CP.Lib;

namespace Minonex.CP.ispadmin.sites
{
	public partial class service_list : OrgBasePage
	{
        ServiceList list;

		protected override void RenderCanvas()
		{
            // Stores the organization ID before the list is built, so links and commands from this
            // page refer to this site.
            Globals.LoginLevelData["orgID"] = SiteInfo.Site.PKID;
            
			Html html_out = new Html();
			list = new ServiceList();
			HelpId = "organization_services";
			list.DataSource = new SvcsListData(SiteInfo);
			list.Command += new CommandEventHandler(this.Action_Command);
			// The add link appears only when services exist and the login holds the reseller admin
			// role.
			if (Globals.HasServices && RequireRole(SecondaryLoginRole.ResellerAdmin))
            {
				list.GlobalActions.Add(new ToolbarLink(_("MSGID_95"), "add_svc.aspx"));
			}
			html_out += list;
			
			SetHtml(html_out);
		}

		protected void Action_Command(object sender, CommandEventArgs e )
		{
            // Throws FormatException for a non-numeric CommandArgument, before any command branch
            // runs.
            int id = Convert.ToInt32(e.CommandArgument);
            Globals.LoginLevelData["serviceID"] = id;
                                    
            switch (e.CommandName)
            {
                case "components":
                		// This redirect uses the overload that ends the response, unlike the other
                		// branches, which pass false and let the page finish.
                		Response.Redirect("svc_component_list.aspx?returnTo=service_list.aspx");
                    break;
                case "remove":
			        try
			        {
                        this.RemoveService(id);
                        Response.Redirect("service_list.aspx", false);
                    }
                    catch (Exception ex)
                    {
				        SetErrorMessage(_("MSGID_393"), ex);
                    }
                break;
                case "add":
                    Globals.LoginLevelData["orgID"] = SiteInfo.Site.PKID;
                    Response.Redirect("add_svc.aspx", false);
                break;
                case "suspendresume?suspend":
                try
                {
                    this.ChangeServiceStatus(false, id);
                    Response.Redirect("service_list.aspx", false);
                }
                catch (Exception ex)
                {
                    SetErrorMessage(_("MSGID_420"), ex);
                }
                break;
                case "suspendresume?resume" :
                try
                {
                    this.ChangeServiceStatus(true, id);
                    Response.Redirect("service_list.aspx", false);
                }
                catch (Exception ex)
                {
                    SetErrorMessage(_("MSGID_452"), ex);
                }
                break;
            }
		}

        /// <summary>
        /// status true resumes and false suspends. If several services share the ID, the last
        /// match's key is used, and if none matches, the method does nothing.
        /// </summary>
        private void ChangeServiceStatus(bool status, int serviceid)
        {
			LocalLog.Log("New status '" + status + "' serviceID=" + serviceid);
            VirtualServiceKey vsKey = null;
            foreach(VirtualServiceInfo s in SiteInfo.Services)
            {
                if ( s.VirtualService.ServiceID.ID == serviceid)
                {
                    vsKey = s.VirtualService.VirtualServiceID;
                }
            }
            if(vsKey != null)
            {
                string message = "";
                try
                {
                    string opID = "";
                    if (status)
                    {
                        message = _("MSGID_452");
                        opID = ProvEngine.AsyncResumeVirtualService(vsKey);
                    }
                    else
                    {
                        message = _("MSGID_671");
                        opID = ProvEngine.AsyncSuspendVirtualService(vsKey);
                    }

                    ISPAdminGlobals.RedirectToAsyncStatusPage(opID, "service_list.aspx");
                }
                catch (System.Threading.ThreadAbortException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    // The error is recorded here and rethrown, so the caller's catch records its
                    // own message as well.
                    SetErrorMessage(message, ex);
                    throw;
                }
            }
        }
	}
}
