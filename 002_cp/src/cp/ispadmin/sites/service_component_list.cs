/*
 * Lists the components of the service recorded in LoginLevelData ("siteName", "serviceID") and
 * handles the suspend, resume and remove commands from that list. RenderForm builds the list with
 * a ServiceComponentsListData, and the later helpers read the SiteInfo cached on that data source,
 * so they rely on RenderForm having run. ActionHandler decodes the command argument into service
 * and component IDs and dispatches on the command name. Status changes and removal edit the cached
 * SiteInfo, start an asynchronous provisioning task and redirect to its status page.
 */
namespace Minonex.CP.ispadmin.sites
{
	using System;
	using System.Collections;
	using System.Web.UI.WebControls;
	using LanmeFen;
	using LanmeFen.UI;
	using Minonex.WVH;
	using Minonex.CP.Lib;
	using LanmeFen.WVH;

	public class service_component_list : ISPAdminPage
	{
		public ServiceComponentsList list;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		override public void RenderForm()
		{
			Html html = new Html();
			string siteName = (string)Globals.LoginLevelData["siteName"];
			// Both values must already be in LoginLevelData; service_move stores them, and a
			// missing serviceID fails on the unboxing cast.
			int serviceID = (int)Globals.LoginLevelData["serviceID"];
			list = new ServiceComponentsList();
			HelpId = "list_service_components";
			list.DataSource = new ServiceComponentsListData(siteName, serviceID);
			list.Command += new CommandEventHandler(ActionHandler);
			html += list;
			SetHtml(html);
			return;
		}

		private void ActionHandler(object sender, CommandEventArgs e)
		{				
			// Get the serviceID and componentID
			string values = (string)e.CommandArgument;
			// Throws FormatException unless the argument splits into exactly two comma-separated
			// integers.
			ComponentIdentifierBundle identifiers = ComponentIdentifierBundle.Deserialize(values);
			int serviceID = identifiers.serviceID;
			int componentID = identifiers.componentID;

			LocalLog.Log("Action '" + e.CommandName + "' serviceID=" + serviceID +
				" componentID=" + componentID);

			switch ( e.CommandName )
			{
				// "suspend" passes false and "resume" passes true as the new component status.
				case "suspendresume?suspend":
					ChangeComponentStatus(false, serviceID, componentID);
				
					Response.Redirect("svc_component_list.aspx", false);
					break;
				
				case "suspendresume?resume":
					ChangeComponentStatus(true, serviceID, componentID);

					Response.Redirect("svc_component_list.aspx", false);
					break;

                // uninstall and remove
				case "remove":
					try
					{
						RemoveServiceComponent(serviceID, componentID);
						Response.Redirect("svc_component_list.aspx", false);
					}
					catch (Exception ex)
					{
						// RemoveServiceComponent wraps failures in InternalErrorException, and the
						// message is shown on this page.
						this.SetErrorMessage(ex);
					}
					break;
					
				default:
					break;
			}
			return;
		}
		
		private void RemoveServiceComponent(int serviceid, int componentid)
		{
			try
			{
				// Cast requires the data source to be the ServiceComponentsListData set in
				// RenderForm.
				SiteInfo siteinfo = ((ServiceComponentsListData)list.DataSource).siteinfo;
		
				VirtualServiceInfo[] vsArray = null;

				foreach(VirtualServiceInfo vsinfo in siteinfo.Services)
				{
					if(serviceid == vsinfo.VirtualService.ServiceID.ID)
					{
						// Copies the components into an ArrayList so one can be removed; the break
						// right after Remove is required, because enumerating an ArrayList after
						// changing it throws InvalidOperationException.
						ArrayList list = new ArrayList(vsinfo.VirtualServiceComponents);

						foreach(VirtualServiceComponentData vscData in list)
						{
							if(componentid == vscData.ServiceComponentID.ID)
							{
								list.Remove(vscData);
								
								vsinfo.VirtualServiceComponents = 
									(VirtualServiceComponentData[])list.ToArray(typeof(VirtualServiceComponentData));
							
								// Only the changed service is sent for update.
								vsArray = new VirtualServiceInfo[]{vsinfo};
								
								break;
							}
						}
					}
				}
				
				// When no matching service or component is found, nothing is sent and no error is
				// shown.
				if(vsArray != null)
				{
					// Update services
					string taskId = ProvEngine.AsyncSiteUpdateServices(siteinfo.Site.OUID, vsArray);
					
					ISPAdminGlobals.RedirectToAsyncStatusPage(taskId, "svc_component_list.aspx");
				}
			}
			catch (System.Threading.ThreadAbortException te)
			{
				// Lets a ThreadAbortException, as raised when a redirect ends the response, pass
				// on instead of being wrapped as an internal error.
				throw te;
			}
			catch(Exception e)
			{
				throw new Minonex.WVH.InternalErrorException(_("MSGID_1039"), e);			
			}
		}

		private void ChangeComponentStatus(bool status, int serviceid, int servicecomponentid)
		{
			LocalLog.Log("New status '" + status +
				"' serviceID=" + serviceid +
				" componentID=" + servicecomponentid );

			VirtualServiceComponentKey vscKey = null;

			try
			{
				//steal the siteinfo from the DataSource
				SiteInfo siteinfo = 
					((ServiceComponentsListData)list.DataSource).siteinfo;

				// Update the status of the virtual service component.
				foreach(VirtualServiceInfo vsinfo in siteinfo.Services)
				{
					if( serviceid == vsinfo.VirtualService.ServiceID.ID)
					{
						foreach(VirtualServiceComponentData vscData in vsinfo.VirtualServiceComponents)
						{
							if(servicecomponentid == vscData.ServiceComponentID.ID)
							{
								// Changes the cached component data and keeps the key of the last
								// component that matches.
								vscData.CurrentStatus = status;
								vscKey = vscData.VirtualServiceComponentID;
							}
						}
					}
				}
				
				// found the virtual service component?
				// update the service
				if (vscKey != null)
				{
					// Resume or Suspend the service component
					string taskId;
					// true resumes the component and false suspends it, each as an asynchronous
					// task.
					if(status)
					{
						taskId = ProvEngine.AsyncResumeVirtualServiceComponent
							(vscKey);
					}
					else
					{
						taskId = ProvEngine.AsyncSuspendVirtualServiceComponent(vscKey);
					}

					try 
					{
						ISPAdminGlobals.RedirectToAsyncStatusPage(taskId, "svc_component_list.aspx");
					}
					catch (System.Threading.ThreadAbortException ae)
					{
						throw ae;
					}
				}
			}
			catch(Exception e)
			{
				// Any failure, including a failed task start, is shown on the page instead of
				// thrown.
				this.SetErrorMessage(_("MSGID_425"), e);
			}
		}

		override protected void OnInit(EventArgs e)
		{
			// Page_Load is wired before base.OnInit runs.
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
