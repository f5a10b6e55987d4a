/*
 * Renders the admin pages for servers and resources. The search list page resolves a row's
 * resource ID against its data source's cached items and then opens, edits or removes that
 * resource. The detail page combines a read-only general form, a list of service component
 * instances with start and suspend actions, and a quota table. The toolbar revokes a sale or
 * unregisters the server. Pages pass the chosen resource to each other through
 * Globals.LoginLevelData and redirects, and report errors through the session. InitializePage
 * dereferences the form that RenderCanvas creates, so RenderCanvas must run first.
 */
namespace Minonex.CP.ispadmin.rm.server
{
	using System;
	using System.Data;
	using Minonex.CP.ispadmin;
	using LanmeFen;
	using System.Web.UI.WebControls;
	using LanmeFen.UI.FormTable;
	using Minonex.WVH; 
	using Minonex.WVH.ServiceFrontendPlugin;
	using Minonex.ResourceManager;
	using System.Web.UI;
	using LanmeFen.UI;
	using System.Collections;
	using Minonex.CP.Lib;
	using ISPAdminPage = Minonex.CP.Lib.ISPAdminPage;
	using Minonex.CP.services;
	using LanmeFen.UI.Fliplist;

	[SecRoleAccess(SecondaryLoginRole.ReadWrite)]
	public class resourcelist_search : ISPAdminPage
		{
		/// <summary>
		/// Kept as a field so the command handler can reach the same data source instance that
		/// produced the rows, and look up the resource in its lazily cached item list.
		/// </summary>
		private SearchResourceFliplist list = null;
		
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// initializes the page
		/// </summary>
		public override void RenderForm()
		{
			Html html = new Html();
			list = new SearchResourceFliplist();
			this.HelpId = "server_resources_list";
			// SearchResourceDataSource caches the engine's result on first use, so the later
			// GetResourceData call in the handler searches the items already fetched for display
			// instead of querying again.
			list.DataSource = new SearchResourceDataSource(); 
			list.Command += new CommandEventHandler(ServerList_Action_Handler);
			// The Register Server link appears only when both the Systems and the ISP flags are
			// set.
			if
			( 
				Minonex.CP.Lib.Globals.IsSystems && Minonex.CP.Lib.Globals.IsISP
			) 
				list.GlobalActions.Add(new LanmeFen.UI.ToolbarLink(_("MSGID_52"), "register.aspx"));	//Register Server
			html += list;
			this.SetHtml(html);
		}
        
		/// <summary>
		/// the list's action handler
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void ServerList_Action_Handler(object sender, CommandEventArgs e)
		{
			// The argument must be the resource ID as a string, or the cast throws;
			// GetResourceData returns null when no cached item's id matches it.
			string resourceid = (String)e.CommandArgument;
			ResourceData resourcedata = ((SearchResourceDataSource)list.DataSource).GetResourceData(resourceid);
			IProvEngineConn pec;
			switch(e.CommandName)
			{
				case "overview":
					// The overview and edit commands pass the ID through login-level data rather
					// than the query string; Response.Redirect without a second argument ends the
					// response, so the break is not reached.
					Minonex.CP.Lib.Globals.LoginLevelData["selectedResourceID"] = resourceid;
					Response.Redirect("resource_overview.aspx");
					break;
				case "edit":
					Minonex.CP.Lib.Globals.LoginLevelData["selectedResourceID"] = resourceid;
					Response.Redirect("resource_edit.aspx");
					break;
				case "remove":
					try
					{
						// If the ID did not match, remove does nothing and just redirects to the
						// list.
						if (resourcedata != null)
						{
							pec = ConnectionManager.CurrentProvEngine();
							// A Systems login unregisters the whole server; any other role only
							// undelegates the resource from itself.
							if (pec.Login.role == LoginRole.Systems)
								pec.UnregisterServer(resourcedata);
							else
								pec.UndelegateResource(resourcedata);
						}
					}
					catch (Exception ex)
					{
						// The error goes into the session because the redirect below discards the
						// current page.
						this.SetSessionErrorMessage(_("MSGID_783"), ex);
					}
					
					// Outside the try, so the list is reloaded whether removal succeeded or
					// failed.
					Response.Redirect("resource_list.aspx");
					break;
				default:
					break;
			}
		}
	}



	[SecRoleAccess(SecondaryLoginRole.ReadWrite)]
	public class resource_detail_general_overview : SingleServerPage
	{
			/// <summary>
			/// Null until RenderCanvas creates it; InitializePage and the suspend and resume
			/// handlers call methods on it.
			/// </summary>
			protected ResourceGeneralForm m_GeneralForm = null;
			ServiceInstanceFliplist servicelist = null;

			/// <summary>
			/// initializes the variables on this page
			/// </summary>
			protected override void InitializePage()
			{
				// Fills the form fields from the current resource and records its name and ID for
				// pages reached from here; the ID is stored as its own type, whereas the list page
				// stores a string.
				m_GeneralForm.LoadForm(this.Resource);
				Globals.LoginLevelData["ServerName"] = this.Resource.name;
				Globals.LoginLevelData["selectedResourceID"] = this.Resource.id;
			}
		
		
			/// <summary>
			/// Displays the resource details in the canvas
			/// </summary>
			/// <param name="html">Html which is output from MainTable of CP Lib</param>
			protected override void RenderCanvas(ref Html html)
			{
				try
				{
					ResourceSingularToolbar resourcetoolbar = new ResourceSingularToolbar(this.Resource);
					this.SetDiveInToolbar(resourcetoolbar);

					// Mode is set before the form joins the page because the form's OnInit reads
					// it, and read-only mode shows the pool as a link rather than a drop-down.
					m_GeneralForm = new ResourceGeneralForm((int)this.Resource.poolId);
					this.HelpId = "resource_details";
					m_GeneralForm.Mode = FormTableMode.ReadOnly;
					m_GeneralForm.HasButtons = false;
					m_GeneralForm.Title = _("MSGID_270");	//Resource Details
					html += m_GeneralForm;
					html += HtmlUtil.Br();

					servicelist = new ServiceInstanceFliplist();
					// A resource with no root is listed under its own ID; otherwise a stub
					// carrying only the root ID makes the list show the root resource's service
					// instances.
					if(this.Resource.rootId == null)
					{
						servicelist.DataSource = new ServiceInstanceData(this.Resource);
					}
					else
					{
						ResourceData res =  new ResourceData();
						res.id = this.Resource.rootId;
						servicelist.DataSource = new ServiceInstanceData(res);
					}
					((ServiceInstanceData) (servicelist.DataSource)).ServerID = this.ServerID;

					// Command events from the instance list end up in
					// ServiceComponentInstanceAction below.
					servicelist.Command +=  new CommandEventHandler(ServiceComponentInstanceAction);
		
					MinonexTable table = new MinonexTable();
					//Installed Services
					table.TitleRow.Text = _("MSGID_39");
					TableRow row = new TableRow();
					table.Rows.Add(row);
					TableCell cell = new TableCell();
					row.Cells.Add(cell);
					cell.CssClass = "tableContent-middleColumn";
					cell.Controls.Add(servicelist);
					html += table;
					html += HtmlUtil.Br();
                
					// For non-ISP logins the real resource limits are hidden, and an empty table
					// is not rendered at all.
					ResourceServiceQuotaTable resqutable = new ResourceServiceQuotaTable(ResourceDetails);
					//For Content Provider, Don't show Resource level limits
					if (!Globals.IsISP)
					{
						resqutable.ShowRealLimits = false;
					}
					if (!resqutable.IsEmpty)
					{
						html += resqutable;
						html += HtmlUtil.Br();
					}
				
				}
				catch (Exception e)
				{
					// Any failure while building the canvas is rethrown as an internal error, so
					// the page shows no partial content.
					throw new InternalErrorException(_("MSGID_801"),e);
				}
			}

			/// <summary>
			/// Handles the commandnames in both the flip list and the detail fliplist
			/// performs the specified action
			/// </summary>
			protected void ServiceComponentInstanceAction(object sender, CommandEventArgs e)
			{
				// The argument is unboxed as an int, taken from the list's integer "sckey" column.
				int sckey = (int)e.CommandArgument;
				ServiceComponentKey sc = new ServiceComponentKey(sckey);

				switch(e.CommandName)
				{
					case "overview":
						Globals.LoginLevelData["SelectedResourceID"] = this.ServerID;
						Globals.LoginLevelData["SelectedServiceComponentID"] = sc;
						Response.Redirect(Globals.ISPAdminPath+"/svc-comp-inst/shortcuts.aspx");
						break;
					case "suspendresume?suspend":
						try 
						{
							// Stops the instance on this ServerID, then clears the list's cache so
							// the next render reads fresh status, and refreshes the pool fields on
							// the form.
							ProvEngine.StopServiceComponentInstance(new ResourceData(this.ServerID),sc);
							servicelist.InvalidateCache();
							m_GeneralForm.UpdatePoolInfo(Resource);
						}
						catch (Exception ex)
						{
							// Start and stop failures are shown on this page, with no redirect.
							this.SetErrorMessage(_("MSGID_636"),ex);
						}
						break;
					case "suspendresume?resume":
						try 
						{
							ProvEngine.StartServiceComponentInstance(new ResourceData(this.ServerID),sc);
							servicelist.InvalidateCache();
							m_GeneralForm.UpdatePoolInfo(Resource);
						}
						catch (Exception ex)
						{
							this.SetErrorMessage(_("MSGID_642"),ex);
						}
						break;				
					default:
						break;
				}

			}
			
	}

	/// <summary>
	/// special FlipList for a detail view -- dependent svc comp list dsiplay
	/// supports only remove, disable and enable actions
	/// </summary>
	class ServiceInstanceFliplist : Fliplist
	{
		protected override void OnInit(System.EventArgs e)
		{
			// The base initialization runs first; the columns are then added in display order.
			base.OnInit(e);
			// we want to display all items whether they have valid urls or not
			this.ShowAlwaysAllItems = true;
            
			LanmeFen.UI.Fliplist.StatusColumn statuscolumn = new LanmeFen.UI.Fliplist.StatusColumn("Status", _("MSGID_261")); //Status
			statuscolumn.StatusOnToolTip = _("MSGID_992"); //Running
			statuscolumn.StatusOffToolTip = _("MSGID_283");	//Suspended
			AddColumn(statuscolumn);

			HLinkColumn namecolumnlink = new HLinkColumn("hasShortcuts", "name", _("MSGID_1035")); //Service Component Name
			namecolumnlink.EncodeUrl = false;
			// Note that the urls use DataNavigateFormatField and DataNavigateFormatString because 
			// we dont want link unless hasShortcuts is true
			namecolumnlink.DataNavigateUrlField = "overviewurl";
			// overviewurl is empty for instances without shortcuts, so those rows get no working
			// link.
			namecolumnlink.DataNavigateUrlFormatString = "{0}";
			AddColumn(namecolumnlink, true, true);
			
			AddColumn("version", _("MSGID_537"), false, false);	//Version
			
			///////////// actions //////////////////////////////

			if ( Minonex.CP.Lib.Globals.IsSystems )
			{
				// Actions appear only in Systems mode; the appliance variant also passes the
				// isstartable column to the start and suspend action.
				ActionsColumn actioncolumn = new ActionsColumn("sckey", _("MSGID_892"));	//Right Click For
				actioncolumn.Actions.Add(new LanmeFen.UI.Fliplist.Action("hasShortcuts", ActionType.ToolTip ));
				if (Minonex.CP.Lib.Globals.IsAppliance)
				{
					actioncolumn.Actions.Add(new LanmeFen.UI.Fliplist.Action("isstartable","Status", ActionType.SingleState, _("MSGID_2C207A27"), _("MSGID_39C22492")));	//Suspend //Start
				}
				else
				{
					actioncolumn.Actions.Add(new LanmeFen.UI.Fliplist.Action("Status",ActionType.SingleState, _("MSGID_188"), _("MSGID_407")));	//Suspend using global shutdown script //Start using global startup script
				}
				actioncolumn.Command += new CommandEventHandler(ParentCommandHandler);
				AddColumn(actioncolumn);
			}
		}
	}


	class ServiceInstanceData : DataSource
	{
		protected ResourceData _resourcedata;
		/// <summary>
		/// Maps an instance ID to whether it has shortcuts, so each instance is checked through
		/// ServiceManager once per data source.
		/// </summary>
		protected Hashtable _hasShortcuts = new Hashtable();
		protected ServiceComponentInstanceData[] _scilist = null;
		private int serverid;
		/// <summary>
		/// Tells an unset server ID apart from a real ID of zero.
		/// </summary>
		bool isServerIDSet = false;

		public ServiceInstanceData (ResourceData resource)
		{
			_resourcedata = resource;
		}

		/// <summary>
		/// Write-only; it takes effect only when GetData builds the shortcut URLs.
		/// </summary>
		public int ServerID
		{
			set
			{
				this.serverid = value;
				this.isServerIDSet = true;
			}
		}
		protected override DataView GetData()
		{
			// The first access loads the list from the engine, and later calls reuse it.
			ServiceComponentInstanceData[] scilist = this.SCIList;
			DataTable datatable = new DataTable("Fliplist Data Table");
			datatable.Columns.Add(new DataColumn("name",typeof(string)));
			datatable.Columns.Add(new DataColumn("version",typeof(string)));
			datatable.Columns.Add(new DataColumn("sckey",typeof(int)));
			datatable.Columns.Add(new DataColumn("hasShortcuts",typeof(bool)));
			datatable.Columns.Add(new DataColumn("isstartable",typeof(bool)));
			datatable.Columns.Add(new DataColumn("overviewurl",typeof(string)));
			datatable.Columns.Add("Status",typeof(bool));
	
			DataRow row = null;
			
			foreach (ServiceComponentInstanceData sci in scilist)
			{
				row = datatable.NewRow();
				row["name"] = _(sci.DisplayName);
				row["version"] = sci.DisplayVersion;
				row["sckey"] = sci.ServiceComponentID.ID;
				// The second hasShortcuts call below is a cache hit.
				row["hasShortcuts"] = hasShortcuts(sci);
				row["isstartable"] = sci.IsStartable;
				row["Status"] = sci.Status;
                
				if (hasShortcuts(sci))
				{
					// With ServerID 5 and sckey 12 the link becomes
					// <ISPAdminPath>/svc-comp-inst/shortcuts.aspx?SelectedResourceID=5&SelectedServiceComponentID=12;
					// without a ServerID, WWPGlobals.DefaultServerID is used instead.
					if(this.isServerIDSet)
					{
						row["overviewurl"] =  string.Format(Globals.ISPAdminPath+"/svc-comp-inst/shortcuts.aspx?SelectedResourceID={0}&SelectedServiceComponentID={1}", serverid, row["sckey"]);
					}
					else
					{
						row["overviewurl"] =  string.Format(Globals.ISPAdminPath+"/svc-comp-inst/shortcuts.aspx?SelectedResourceID={0}&SelectedServiceComponentID={1}", WWPGlobals.DefaultServerID, row["sckey"]);
					}
				}
				else
				{
                    row["overviewurl"] = "";
				}


				datatable.Rows.Add(row);				
			}

            
			return datatable.DefaultView;
		}

		/// <summary>
		/// determines if the service component has shortcuts 
		/// </summary>
		/// <param name="scidata">the data for a service component</param>
		/// <returns>true if it has shortcuts</returns>
		bool hasShortcuts(ServiceComponentInstanceData scidata)
		{
			// Keyed by the instance ID, while the row's sckey comes from ServiceComponentID.
			int sckey = scidata.ServiceComponentInstanceID.ID;
			if (_hasShortcuts.Contains(sckey))
			{
				return (bool)(_hasShortcuts[sckey]);
			}
			else
			{
				bool hasShortcuts = false;
				// A missing instance, or one with a null or empty ShortcutURLs array, counts as
				// false, and that result is cached too.
				IServiceComponentInstance o = ServiceManager.GetServiceComponentInstance(scidata);
				if (o != null && o.ShortcutURLs != null && o.ShortcutURLs.Length > 0)
					hasShortcuts = true;
				_hasShortcuts[sckey] = hasShortcuts;
				return hasShortcuts;
			}
		}

        /// <summary>
        /// returns the service component data from the database
        /// </summary>
        /// <returns>the service component data from the database</returns>
        protected ServiceComponentInstanceData[] LoadData()
        {
        	ServiceComponentInstanceData[] scilist;
			try
			{
				IProvEngineConn pec = ConnectionManager.CurrentProvEngine();
				scilist = pec.GetServiceComponentInstanceList(_resourcedata);
			}
			catch (Exception e)
			{
				SetErrorMessage(_("MSGID_918"), e);
				// On failure the error is recorded and an empty array is returned, so the table
				// has no rows; SCIList caches that empty array, so there is no retry within this
				// instance.
				scilist = new ServiceComponentInstanceData[0];
			}
			return scilist;
        }
    
        /// <summary>
        /// list of service components
        /// </summary>
        private ServiceComponentInstanceData[] SCIList
        {
            get 
            { 
                if (_scilist == null)
                    _scilist = LoadData();
                return _scilist;
            }
        }
	}


	  ///////////////////////////////////////////////////////////////////////////////
	 // ResourceSingularToolbar --                                                //
	///////////////////////////////////////////////////////////////////////////////
	public class ResourceSingularToolbar : IEToolbar
	{
        /// <summary>
        /// The resource captured at construction; both toolbar commands act on it.
        /// </summary>
        ResourceData resource;

		public ResourceSingularToolbar(ResourceData res)
		{
            this.resource = res;

			// Subscribed in the constructor so commands are handled whether or not OnInit adds the
			// matching items.
			this.ToolbarCommand += new CommandEventHandler(OnToolbarCommand);

			this.MenuPosition = IEToolbar.Position.Left;
			this.NeedSeparator = true;
		}

		void OnToolbarCommand(object sender, CommandEventArgs e)
		{
		
			switch(e.CommandName)
			{
				case "revoke_sale":
					try
					{
						ResourceData res = new ResourceData();
                        // Undelegates the child (sold) copy by its childId; the cast throws if
                        // childId is null, which OnInit avoids by offering Revoke Sale only when
                        // childId is set.
                        res.id = (int)this.resource.childId;
                        res.name = this.resource.name;
                        ConnectionManager.CurrentProvEngine().UndelegateResource(res);
						// Redirect with false does not end the response, so no abort exception
						// reaches the catch below.
						this.Context.Response.Redirect("resource_overview.aspx", false);
					}
					catch(Exception exception)
					{
						SDPException sdpex = exception as SDPException;
						// The engine's exception type is matched by its full name string, so a
						// resource that needs cleanup gets an error-level message instead of a
						// fatal one.
						if (sdpex != null && sdpex.ExcDetails.Type == "Minonex.WVH.ResourceNeedsCleanupException")
						{
							string message = _("MSGID_924");	//Some services on this resource need to be cleaned up before revoking the sale.
							ErrorHandler err = new ErrorHandler(Severity.Error, message,exception);
							// Stored in the session so the page reached by the redirect can show
							// it.
							this.Context.Session["errorMessage"] = err.getMessage();
							this.Context.Response.Redirect("resource_overview.aspx");
                        }
						else
						{
							string message = _("MSGID_860");	//Revoking Sale Failed
							ErrorHandler err = new ErrorHandler(Severity.Fatal,message,exception);
							this.Context.Session["errorMessage"] = err.getMessage();
							this.Context.Response.Redirect("resource_overview.aspx");
						}
					}
					break;

				case "unregister_server":
					try
					{
                        ConnectionManager.CurrentProvEngine().UnregisterServer(this.resource);
						// Success and the needs-cleanup case go to the list page; any other
						// failure goes back to the overview.
						this.Context.Response.Redirect("resource_list.aspx", false);
					}
					catch(Exception exception)
					{
						SDPException sdpex = exception as SDPException;
						if (sdpex != null && sdpex.ExcDetails.Type == "Minonex.WVH.ResourceNeedsCleanupException")
						{
							string message = _("MSGID_913");	//One or more services on this resource need to be cleaned up before unregisteration.
							ErrorHandler err = new ErrorHandler(Severity.Error, message, exception);
							this.Context.Session["errorMessage"] = err.getMessage();
							this.Context.Response.Redirect("resource_list.aspx");
						}
						else
						{
							string message = _("MSGID_252");	//Unregisteration Failed
							ErrorHandler err = new ErrorHandler(Severity.Fatal,message,exception);
							this.Context.Session["errorMessage"] = err.getMessage();
							this.Context.Response.Redirect("resource_overview.aspx");
						}
					}
					break;
				default:
					break;
			}
		}

		protected override void OnInit(System.EventArgs e)
		{
			// Edit is always offered in Systems mode, Revoke Sale only when the resource has a
			// child, and Unregister only for a Systems login.
			if (Minonex.CP.Lib.Globals.IsSystems)
			{
				this.AddItem(_("MSGID_31"), "resource_edit.aspx", "edit"); //Edit

                if (this.resource.childId != null)
				    this.AddItem(_("MSGID_363"), "revoke_sale");	//Revoke Sale

				// Calls the engine during init to read the login role.
				if (ConnectionManager.CurrentProvEngine().Login.role == LoginRole.Systems)
				    this.AddItem(_("MSGID_497"), "unregister_server"); //Unregister
			}
		}
	}

	[SecRoleAccess(SecondaryLoginRole.SalesAdmin)]
	public partial class resource_sold_capacity_list : SingleServerPage
	{
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		protected override void RenderCanvas(ref Html html)
		{
			SoldCapacityFliplist list = new SoldCapacityFliplist();
			this.HelpId = "server_capacity_page";

			// Hides the service and provisioned columns and limits the capacity data to this
			// page's ServerID.
			list.DisplayService = false;
			list.DisplayProvisioned = false;					
			list.DataSource = new ServerCapacityDataSource(this.ServerID); 
			list.Command += new CommandEventHandler(CapacityList_Action_Handler);
			html += list;
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent subscribes Page_Load before the base init runs.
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
		#endregion
	}
}
