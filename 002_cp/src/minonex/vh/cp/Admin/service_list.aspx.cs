/*
 * Page listing a reseller's services. RenderCanvas builds a ServiceList bound to the reseller's
 * services and shows the add link only to master reseller admins. It also routes the list's
 * commands to Action_Command. For a remove command, Action_Command calls RemoveService, turns any
 * exception into a session error message, and then redirects back to this page. RemoveService
 * deletes a service only when its id is among the reseller's own services.
 */
using System;
using System.Collections;
using System.Web.UI.WebControls;

using LanmeFen.UI;
using Minonex.WVH;

namespace Minonex.CP.ispadmin.reseller
{
    public class service_list : ResellerBasePage
    {
        private ServiceList list;

        // RenderCanvas
        // Attached all user interface component to the Canvas to finalize
        // page display.
        protected override void RenderCanvas()
        {
            Html output = new Html();
            list = new ServiceList();
            list.ShowAlwaysAllItems = true;

            HelpId = "overview_organization_services";
            list.NoItemsText = _("MSGID_907");
            list.DataSource = new SvcsListData(ResellerInfo);
            list.Command += new CommandEventHandler(Action_Command);
            // Only a master reseller admin gets the toolbar link to add a service.
            if (RequireRole(SecondaryLoginRole.MasterResellerAdmin))
            {
                list.GlobalActions.Add(
                        new ToolbarLink(_("MSGID_95"), "add_svc.aspx"));
            }
            output += list;
            SetHtml(output);
        }

        // Action_Command
        // CommandEvent handler for the fliplist
        protected void Action_Command(Object sender, CommandEventArgs e)
        {
            // CommandArgument must be numeric, because Convert.ToInt32 throws on non-numeric text
            // and turns null into 0.
            int serviceid = Convert.ToInt32(e.CommandArgument);
            Session["serviceID"] = serviceid;
            // Only the "remove" command name is handled, and any other name ends without a
            // redirect.
            switch (e.CommandName)
            {
                case "remove":
                    try
                    {
                        RemoveService(serviceid);
                    }
                    catch (Exception ex)
                    {
                        string msg = _("MSGID_442");
                        // The message goes into the session so that it survives the redirect
                        // below, which starts a new request.
                        SetSessionErrorMessage(msg, ex);
                    }
                    Response.Redirect("service_list.aspx");
                    break;
            }
        }

        // RemoveService:
        // Removes service with the given id ; No confirmation
        private void RemoveService(int serviceid)
        {
            ArrayList services = new ArrayList(ResellerInfo.Services);
            ResellerServiceKey[] services_to_remove;

            foreach (ResellerServiceInfo service in services)
            {
                // Match on the numeric service id; for example, argument 7 only removes the entry
                // whose ServiceID.ID is 7.
                if (service.Service.ServiceID.ID == serviceid)
                {
                    // Found match
                    services_to_remove = new ResellerServiceKey[]
                    {
                            new ResellerServiceKey(((OUData)ResellerInfo.Reseller).PKID, serviceid)
                    };

                    // The key pairs the reseller's PKID with the service id, and the delete is
                    // issued under the reseller's OUID.
                    ProvEngine.ResellerDeleteServices(
                           ((OUData)ResellerInfo.Reseller).OUID, services_to_remove);
					// Returning here stops after the first match and skips the error below.
					return;
                }
            }

            // This is reached only when the id is not among this reseller's services; the error is
            // set on the current request and the redirect still follows.
            CannotAccessServicesException ex = new CannotAccessServicesException();
            SetErrorMessage(_("MSGID_1139"), ex);
        }
    }
}
