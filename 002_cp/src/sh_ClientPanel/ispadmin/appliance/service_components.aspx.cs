/*
 * Lists the service component instances of a resource at ISP level. The resource is the default
 * server's, or its root when rootId is set. Each command carries a component's resource ID.
 * "overview" stores the selection in login-level data and redirects. The suspend and resume
 * commands stop or start the component on the default server, then invalidate the list cache so
 * the next load shows fresh status. ResourceDetails fetches the server resource once per page
 * instance and keeps it in _resource.
 */
namespace Minonex.CP.ispadmin.appliance
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using Minonex.CP.Lib;
	using Minonex.CP.Lib.UI;
	using LanmeFen;
	using LanmeFen.UI;
	using Minonex.ResourceManager;
	using Minonex.WVH;
	using SL=Minonex.CrossPlatformSupport;
	using Minonex.CP.ispadmin.rm.server;

	/// <summary>
	///	This page Lists all the components of a service instance and their status 
	///	on the server.  
	/// </summary>
	public class service_components : ISPAdminPage
	{
		#region Public Methods

		/// <summary>
		/// Render the form
		/// </summary>
		public override void RenderForm()
		{
			Html body = new Html();

			HelpId = "viewing_components_of_services";
			if (Globals.IsISP)
			{
				this.servicelist = new ServiceInstanceFliplist();
				// Reading Resource triggers the ResourceDetails lookup, which redirects away on
				// failure.
				if (this.Resource.rootId == null)
				{
					servicelist.DataSource = new ServiceInstanceData(Resource);
				}
				else
				{
					// When rootId is set, the list is built from a resource that has only its id
					// set to that root.
					ResourceData rs = new ResourceData();
					rs.id = this.Resource.rootId;
					servicelist.DataSource = new ServiceInstanceData(rs);
				}

				servicelist.Command += new CommandEventHandler(ServiceComponentInstanceAction);
				body += servicelist;
			}
			else
			{
				body += new System.Web.UI.LiteralControl("This page will show services list");
			}

			SetHtml(body);


		}
		#endregion
		#region Event Handlers
		/// <summary>
		/// Command handling routine. This method is called after a CommandEvent is 
		/// raised by a control. 
		/// </summary>
		/// <param name="sender">Sender of this event</param>
		/// <param name="e">CommandEventArgs object</param>
		protected void ServiceComponentInstanceAction(object sender, CommandEventArgs e)
		{
			// The command argument must be a boxed int; any other type throws InvalidCastException
			// here.
			int ResourceID = (int)e.CommandArgument;
			int ServerID = WWPGlobals.DefaultServerID;
			ServiceComponentKey ScKey = new ServiceComponentKey(ResourceID);

			switch(e.CommandName)
			{
				case "overview":
					// Stores the default server's ID under SelectedResourceID and the component
					// key separately.
					Globals.LoginLevelData["SelectedResourceID"] = ServerID;
					Globals.LoginLevelData["SelectedServiceComponentID"] = ScKey;
					Response.Redirect(Globals.ISPAdminPath + "/svc-comp-inst/shortcuts.aspx");
					break;
				// The command names include '?' and must match exactly the names raised by the
				// list.
				case "suspendresume?suspend" :
                    try
                    {
                        ((IProvEngine)ProvEngine).StopServiceComponentInstance(new ResourceData(ServerID), ScKey);
                        // The cache is invalidated only when the stop call succeeds.
                        servicelist.InvalidateCache();
                    }
                    catch (Exception ex)
                    {
                        SetErrorMessage(_("MSGID_636"), ex);
                    }
					break;
				case "suspendresume?resume":
                    try
                    {
                        ((IProvEngine)ProvEngine).StartServiceComponentInstance(new ResourceData(ServerID), ScKey);
                        servicelist.InvalidateCache();
                    }
                    catch (Exception ex)
                    {
                        SetErrorMessage(_("MSGID_642"), ex);
                    }
					break;
			}
		}

		#endregion

        private ServiceInstanceFliplist servicelist;
        ResourceDetails _resource=null;
	
		protected ResourceData Resource
		{
			get
			{
				return ResourceDetails.Resource;
			}
		}

		protected ResourceDetails ResourceDetails
		{
			get
			{
				// Returns the cached resource, so the provisioning engine is queried at most once
				// per page instance unless the lookup failed.
				if ( null != this._resource ) return this._resource;

				try
				{
					ResourceData myResource = new ResourceData();
					myResource.id = WWPGlobals.DefaultServerID;
					IProvEngineConn provEngineConnection = ConnectionManager.CurrentProvEngine();

					this._resource = provEngineConnection.GetResource( myResource, true );
				}
				catch( Exception e )
				{
					// Uses a session message so the error survives the redirect;
					// Response.Redirect(url) ends the request, so the return below is not reached
					// on this path.
					SetSessionErrorMessage(_("MSGID_207"), e);
					Response.Redirect(Globals.ISPAdminPath + "/appliance/resources/overview.aspx");
				}
				return this._resource;
			}
			set 
			{
				this._resource = value;
			}
		}
	}
}
