/*
 * Builds the reseller resources page: optional service and pool drop-downs, a paged list of the
 * reseller's dedicated servers (left out on appliances), and one quota table per service with add
 * and revoke capacity buttons. RenderCanvas creates the controls into fields. InitializePageData
 * fills the drop-downs and preselects the choice kept in login-level data. OnLoad reads the
 * current selections to build the server list's data source and the quota tables. The selections
 * are read back through SelectedServiceID and SelectedPoolID, where the value "all" maps to null.
 * DedicatedServersDataSource asks the provisioning engine for the reseller's resources and turns
 * them into table rows for the list.
 */
using System;
using System.Collections;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;

using Minonex.CP.Lib;
using Minonex.CP.List;
using Minonex.CP.ispadmin.rm;
using Minonex.CP.services;
using LanmeFen;
using LanmeFen.DataBase;
using LanmeFen.UI;
using LanmeFen.UI.Controls;
using LanmeFen.UI.Fliplist;
using Minonex.ResourceManager;
using Minonex.WVH;
using ResourceState = Minonex.CP.ispadmin.rm.ResourceDataAccessor.ResourceState;

namespace Minonex.CP.ispadmin.reseller
{
    [SecRoleAccess(SecondaryLoginRole.MultiResellerAdmin)]
    public partial class resources : ResellerBasePage
    {
        /// <summary>
        /// Cache for the Pools property, filled on first read and reused for the rest of this page
        /// instance.
        /// </summary>
        private Minonex.ResourceManager.PoolData[] _Pools;
        /// <summary>
        /// Created in RenderCanvas only when not on an appliance, so on an appliance it stays null;
        /// RefreshButton_Command checks for this.
        /// </summary>
        private Fliplist _dedicated_server_list = null;

        /// <summary>
        /// Cache for the Capacity property; it is computed for the pool selected when it is first
        /// read.
        /// </summary>
        private ResellerServiceInfo[] _capacity = null;
        
        /// <summary>
        /// Maps a service ID string to that service's QuotaGroupDetails array, built lazily by
        /// ServicesQuotaGroups.
        /// </summary>
        private IDictionary _ServicesQuotaGroups = null;
        /// <summary>
        /// Maps a quota group ID to a formatted service name; filled together with
        /// _ServicesQuotaGroups.
        /// </summary>
        private IDictionary _ServicesNameDictionary = null;
        /// <summary>
        /// Created in RenderCanvas only when Globals.HasServices is true; SelectedServiceID reads
        /// its selected item.
        /// </summary>
        private DropDownList _serviceSelection = null;
        private DropDownList _poolSelection = null;
        /// <summary>
        /// Right-aligned container that OnLoad fills with the capacity toolbars and quota tables.
        /// </summary>
        private Panel _quotaArea = null;


        /// <summary>
        /// Fills the drop-downs created in RenderCanvas, so those controls must already exist when
        /// this runs.
        /// </summary>
        protected override void InitializePageData()
        {
            if (Globals.HasServices)
            {
                // The "all" entry comes first; SelectedServiceID turns its value into null, which
                // means no service filter.
                _serviceSelection.Items.Add(new ListItem(_("MSGID_236"), "all"));
                // Starts from the service ID kept in login-level data, which ReadQueryString may
                // have replaced from the query string.
                string s = ServiceID;
                foreach (ResellerServiceInfo x in ResellerInfo.Services)
                {
                    string service_name = FormatServiceName(_(x.Service.ServiceDisplayName), x.Service.ServiceVersion);;
                    ListItem item = new ListItem(service_name, x.Service.ServiceID.ID.ToString());
                    _serviceSelection.Items.Add(item);
                    // Clearing s after the first match means at most one item is preselected, even
                    // if two items share the same value.
                    if (s != null && s == item.Value)
                    {
                        item.Selected = true;
                        s = null;
                    }
                }
            }
            if (Globals.HasPools)
            {
                // Same pattern as the service list: the "all" entry stands for no pool filter, and
                // the stored PoolID is preselected.
                _poolSelection.Items.Add(new ListItem(_("MSGID_277"), "all"));
                string s = PoolID;
                foreach (PoolData x in Pools)
                {
                    ListItem item = new ListItem(x.name, x.id.ToString());
                    _poolSelection.Items.Add(item);
                    if (s != null && s == item.Value)
                    {
                        item.Selected = true;
                        s = null;
                    }
                }
            }
            // Gives the list an unfiltered source for the reseller's OU; OnLoad and the refresh
            // handler later assign a source filtered by the current selections.
            if (!Globals.IsAppliance)
            {
                // The appliance instead uses the default data source value
                _dedicated_server_list.DataSource = 
                    new DedicatedServersDataSource(((OUData)ResellerInfo.Reseller).OUID, ServiceNameDictionary);
            }
        }

        /// <summary>
        /// Reads the drop-down selections, so EnsureChildControls is called first to make sure the
        /// controls exist.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            EnsureChildControls();

            if (! Globals.IsAppliance)
            {

                // Add Actions
                string url_template = "reseller_add_server.aspx?serviceID={0}&poolID={1}&resellerName={2}";
                // SelectedServiceID returns null for "all", and string.Format writes null as
                // empty, so the link then carries an empty serviceID.
                string serviceid = (SelectedServiceID == "all") ? "" : SelectedServiceID;
                string poolid = (SelectedPoolID == "all") ? "" : SelectedPoolID;
                // Only the reseller name is URL-encoded; service and pool IDs are numeric strings
                // taken from the drop-down values.
                string url = string.Format(url_template, serviceid, poolid, HtmlUtil.UrlEncode(ResellerName));
                _dedicated_server_list.GlobalActions.Add(new ToolbarLink(_("MSGID_26"), url));

                _dedicated_server_list.DataSource = CreateDataSource();
            }

            // Add the table display of capacity for each service
            // If a service is selected, show capacity only for that service,
            // else, show capacity for all services
            string selected_service = SelectedServiceID;
            // When pools are disabled, SelectedPoolID returns the default pool ID rather than
            // null, so is_pool is true and the capacity links still carry a poolID.
            bool is_pool = (SelectedPoolID != null);
            bool empty = true;
            foreach (ServiceInfo si in AvailableServices)
            {
                // With a service selected, only that service's table is built; with null ("all")
                // every service the reseller has is shown.
                if (selected_service != null)
                {
                    if (si.ServiceID.ID.ToString() != selected_service)
                    {
                        continue;
                    }
                }
                SpecialServiceInfo_QuotaTable sit = new SpecialServiceInfo_QuotaTable(si, Capacity);
                sit.ShowUsage = true;
                sit.ShowSold = true;
                // The Available column is shown only when multi-level resellers are enabled.
                if (! ResellerAdminGlobals.HasNLevelResellers)
                {
                    sit.ShowAvailable = false;
                }
                else
                {
                    sit.ShowAvailable = true;
                }
                // Tables with nothing to show are skipped. The empty flag adds a separating break
                // before every table except the first one shown.
                if (!sit.IsEmpty)
                {
                    if (empty)
                    {
                        empty = false;
                    }
                    else
                    {
                        _quotaArea.Controls.Add(HtmlUtil.Br());
                    }
                    AddCapacityButtons(_quotaArea, si.ServiceID, is_pool);
                    _quotaArea.Controls.Add(HtmlUtil.Br());
                    _quotaArea.Controls.Add(sit);
                }
            }
        }

        // AvailableServices:
        // Returns an array of ServiceInfo instances containing all available services
        // The services are the same as those
        // returned by ServiceInfo.AvailableServices BUT
        // include only those to which the reseller
        // has access.
        protected ServiceInfo[] AvailableServices
        {
            // Rebuilt on every read with a call to the provisioning engine, so callers that use it
            // more than once pay for each call.
            get
            {
                // Get all cluster services
                ArrayList systemservices = new ArrayList();
                IProvEngineConn conn = ConnectionManager.CurrentProvEngine();
                ServiceInfo[] clusterservices = conn.GetServiceInfoList();

                // Convert the array of all available services into a collection
                // so as to be able to retrieve items by ID.
                IDictionary clusterservmap = new Hashtable();
                foreach (ServiceInfo clusterservice in clusterservices)
                {
                    // Keyed by the numeric service ID so that each reseller service can be matched
                    // to its cluster record.
                    clusterservmap[clusterservice.ServiceID.ID] = clusterservice;
                }

                // Get only those system services to which the reseller has access
                // clusterserviceid is the service id of the service in the array
                // of all cluster services.
                ServiceInfo clusterserviceinfo;
                // The result follows the order of ResellerInfo.Services and has one entry per
                // reseller service.
                foreach(ResellerServiceInfo serviceinfo in ResellerInfo.Services)
                {
                    clusterserviceinfo = clusterservmap[serviceinfo.ServiceID.ID] as ServiceInfo;
                    systemservices.Add(clusterserviceinfo);
                }
                
                return (ServiceInfo[])(systemservices.ToArray(typeof(ServiceInfo)));
            }
        }

        // AddCapacityButtons:
        // Appends a tooltool bar composed of a set of Action buttons
        // to the given panel. The buttons actions are passed the target
        // resellerName and serviceID parameters.
        protected void AddCapacityButtons(Control panel, ServiceKey serviceID, Boolean enabled)
        {
            string p = "";

            if (enabled)
            {
                // Example: reseller "r1", service 5, pool 2 gives
                // "?resellerName=r1&serviceID=5&poolID=2", which both toolbar links then share.
                p = string.Format("?resellerName={0}&serviceID={1}&poolID={2}",
                        HtmlUtil.UrlEncode(ResellerName), serviceID.ID, SelectedPoolID);
            }
            else
            {
               // Without a pool, the target pages receive only the reseller name and service ID.
               p = string.Format("?resellerName={0}&serviceID={1}",
                        HtmlUtil.UrlEncode(ResellerName), serviceID.ID);
            }
        
            IEToolbar toolbar = new IEToolbar();
            toolbar.AddItem(_("MSGID_649"),
                            "reseller_add_capacity.aspx" + p,
                            "increase_limits");

            toolbar.AddItem(_("MSGID_344"),
                            "reseller_revoke_capacity.aspx" + p,
                            "decrease_limits");

            panel.Controls.Add(toolbar);
            // The break after the toolbar separates it from the quota table that OnLoad adds next.
            panel.Controls.Add(HtmlUtil.Br());
        }

        // RenderCanvas:
        // Attached all user interface component to the Canvas to finalize
        // page display.
        protected override void RenderCanvas()
        {
            // Adds controls to one Html object in display order: the selectors, the refresh
            // button, the server list, then the quota panel.
            Html output = new Html();

            if (Globals.HasServices)
            {
                // The drop-down is created empty here; InitializePageData adds its items.
                _serviceSelection = new DropDownList();
                output += new EncLabel(_("MSGID_980") + ":");
                output += HtmlUtil.nbsp();
                output += _serviceSelection;
                output += HtmlUtil.nbsp(3);
            }
            if (Globals.HasPools)
            {
                _poolSelection = new DropDownList();
                output += new EncLabel(_("MSGID_617") + ":");
                output += HtmlUtil.nbsp();
                output += _poolSelection;
                output += HtmlUtil.nbsp(3);
            }
            // The refresh button is shown only when there is at least one selector whose change it
            // would apply.
            if (Globals.HasServices || Globals.HasPools)
            {
                Button refreshButton = new Button();
                refreshButton.Text = _("MSGID_529");
                refreshButton.Command += new CommandEventHandler(RefreshButton_Command);
                output += refreshButton;
                output += HtmlUtil.Br(2);
            }
        
            if (! Globals.IsAppliance)
            {
                // Appliance uses the default data source for dedicated server list
                _dedicated_server_list = CreateDedicatedServerList();
                output += _dedicated_server_list;
                output += HtmlUtil.Br();
            }

            // Created unconditionally so that OnLoad can always add quota tables to it.
            _quotaArea = new Panel();
            _quotaArea.HorizontalAlign = HorizontalAlign.Right;
            output += _quotaArea;

            if (Globals.IsAppliance)
            {
                HelpId = "about_resource_limits";
            }

            SetHtml(output);
        }

        /// <summary>
        /// Applies new drop-down selections: rebuilds the filtered data source, goes back to the
        /// first page so a shorter result is not shown past its end, and reloads the rows.
        /// </summary>
        protected void RefreshButton_Command(Object sender, CommandEventArgs e)
        {
            if (_dedicated_server_list == null)
            {
                return;
            }
            _dedicated_server_list.DataSource = CreateDataSource();
            _dedicated_server_list.ResetPageIndex();
            _dedicated_server_list.UpdateData();
        }

        // CreateDedicatedServerList
        // Creates a Fliplist for the reseller's dedicated servers
        protected Fliplist CreateDedicatedServerList()
        {
            // The {0} placeholder takes the ResourceID field, which DedicatedServersDataSource
            // fills from the resource's parentId.
            string url_template = Globals.ISPAdminPath + "/rm/server/resource_overview.aspx?ResourceID={0}";
            string url_template_edit = Globals.ISPAdminPath + "/rm/server/resource_edit.aspx?ResourceID={0}";
            Fliplist list = new Fliplist();
            list.Title = _("MSGID_197");

            HelpId = "overview_organization_resources";
            list.NoItemsText = _("MSGID_397");

            // Server Name column
            HLinkColumn name = new HLinkColumn("ResourceName", _("MSGID_983"));
            name.DataNavigateUrlField = "ResourceID";
            name.DataNavigateUrlFormatString = url_template;
            // The server name links to the overview page through the same ResourceID field.
            list.AddColumn(name, true, true, false);

            // Service column
            list.AddColumn("Service", _("MSGID_982"), false, false, false);

            // Resource State column
            list.AddColumn("ResourceState", _("MSGID_699"), false, false, false);

            // Actions column
            ActionsColumn cname = new ActionsColumn("ResourceID", _("MSGID_892"));
            cname.Actions += new ActionLink(ActionType.Link, url_template); // details
            // The edit action is added only when Globals.IsSystems is true; details and remove are
            // always present.
            if (Globals.IsSystems)
            {
                cname.Actions += new ActionLink(ActionType.Button, url_template_edit); // edit
            }
            // The remove action is tied to the row's isFree flag, which DedicatedServersDataSource
            // sets only for unassigned resources, and uses ChildResourceID as its data field.
            LanmeFen.UI.Fliplist.Action action = new LanmeFen.UI.Fliplist.Action("isFree", ActionType.Remove);
            action.DataField = "ChildResourceID";
            action.ConfirmationMsg = _("MSGID_2FE64238");
            cname.Actions += action; // remove
            // Column commands go to RevokeDedicatedServer, which ignores every command except
            // "remove".
            cname.Command += new CommandEventHandler(RevokeDedicatedServer);
            cname.ItemStyle.Width = new Unit(120, UnitType.Pixel);

            list.AddColumn(cname);
            return list;
        }

        // RevokeDedicatedServer:
        // Event handler to revoke a dedicated server from a reseller
        protected void RevokeDedicatedServer(Object sender, CommandEventArgs e)
        {
            // Other action commands raised by the column are ignored here.
            if (e.CommandName != "remove")
            {
                return;
            }
            try
            {
                // The argument is the ChildResourceID value, meaning the listed resource's own id.
                // A missing or non-numeric value makes Int32.Parse throw, and the catch below
                // reports it.
                string id = e.CommandArgument as string;
                int rid = Int32.Parse(id);
                ResourceData dedicated = new ResourceData(rid);
                IProvEngineConn conn = ConnectionManager.CurrentProvEngine();
                // Fetches the listed resource so that its childId can be read; that resource is
                // the one passed to UndelegateResource.
                ResourceDetails info = conn.GetResource(dedicated, false);
                ResourceData parent = new ResourceData((int)info.Resource.childId);
                conn.UndelegateResource(parent);

                //  Reload page
                Response.Redirect(Request.RawUrl, false);
            }
            catch (Exception ex)
            {
                // Any failure in parsing, lookup or undelegation becomes a page error message
                // instead of an unhandled exception.
                string msg = _("MSGID_860");
                SetErrorMessage(msg, ex);
            }
        }

        // CreateDataSource:
        // Creates and returns a fliplist data source for listing of dedicated
        // servers based on the selected service id or pool id
        protected DedicatedServersDataSource CreateDataSource()
        {
            // Stays null when no service is selected, so the data source then applies no quota
            // group filter.
            QuotaGroupDetails[] qgd = null;
            string sid = SelectedServiceID;

            if (sid != null)
            {
                // The "as" cast gives null when the selected service ID is not among the active
                // services, which also leaves the quota group filter off.
                qgd = ServicesQuotaGroups[sid] as QuotaGroupDetails[];
            }

            return new DedicatedServersDataSource(((OUData)ResellerInfo.Reseller).OUID, ServiceNameDictionary, qgd, SelectedPoolID);
        }

        /// <summary>
        /// Values from the query string replace the stored login-level selections, so a link can
        /// preselect a service or pool that then persists for later requests.
        /// </summary>
        protected override void ReadQueryString()
        {
            base.ReadQueryString();

            if (Request["serviceID"] != null)
            {
                ServiceID = Request["serviceID"];
            }
            if (Request["poolID"] != null)
            {
                PoolID = Request["poolID"];
            }
        }


        protected string FormatServiceName(string name,string version)
        {
            // Only the name is HTML-encoded; the version is inserted as given into the localized
            // format string.
            return String.Format(_("MSGID_696"), HtmlUtil.Encode(name), version);
        }

        // ServicesQuotaGroups dictionary:
        // a dictionary of QuotaGroupDetails arrays indexed 
        // by their corresponding service IDs.
        // Also fills the dictionary of service names indexed by quota group IDs.
        protected IDictionary ServicesQuotaGroups
        {
            get
            {
                // Built once per page instance from the active services. Both dictionaries are
                // filled in this one pass, so the name dictionary is empty until this getter has
                // run.
                if (_ServicesQuotaGroups == null)
                {
                    ServiceInfo [] services = ServiceHelper.GetActiveServices();
                    _ServicesQuotaGroups = new Hashtable();
                    _ServicesNameDictionary = new Hashtable();
                    foreach (ServiceInfo si in services)
                    {
                        // The key is the service ID as a string so that it matches the drop-down
                        // values returned by SelectedServiceID.
                        _ServicesQuotaGroups[si.ServiceID.ID.ToString()] = si.QuotaGroups;
                        foreach (QuotaGroupDetails qgd in si.QuotaGroups)
                        {
                            // Each quota group of a service maps to the same display name;
                            // DedicatedServersDataSource uses this to fill the Service column from
                            // a resource's quota group id.
                            _ServicesNameDictionary[qgd.quotaGroup.id] = FormatServiceName(si.Service.DisplayName,si.Service.Version);
                        }
                    }
                }
                return _ServicesQuotaGroups;
            }
        }

        protected string ServiceID
        {
            get
            {
                // Stored in login-level data, so the selection carries over between requests and
                // pages in the same login.
                return Globals.LoginLevelData["selectedServiceID"] as string;
            }
            set
            {
                Globals.LoginLevelData["selectedServiceID"] = value;
            }
        }

        protected string PoolID
        {
            get
            {
                return Globals.LoginLevelData["selectedPoolID"] as string;
            }
            set
            {
                Globals.LoginLevelData["selectedPoolID"] = value;
            }
        }

        protected ResellerServiceInfo[] Capacity
        {
            get
            {
                // Computed once and cached. A later change to the pool selection in the same
                // request does not change the result.
                if (_capacity == null)
                {
                    RoleData role = new RoleData(((OUData)ResellerInfo.Reseller).RoleID);
                    PoolData pool = null;
                    // With pools disabled, pool stays null even though SelectedPoolID returns the
                    // default pool ID there.
                    if (Globals.HasPools)
                    {
                        string pid = SelectedPoolID;
                        if (pid != null)
                        {
                            try
                            {
                                // A non-numeric pool ID becomes an InternalErrorException whose
                                // message includes the bad value.
                                pool = new PoolData(int.Parse(pid));
                            }
                            catch (Exception ex)
                            {
                                string msg = String.Format(_("MSGID_802"), pid);
                                throw new InternalErrorException(msg, ex);
                            }
                        }
                    }

                    // Compute values
                    IProvEngine conn = ConnectionManager.CurrentProvEngine();
                    // A null pool is passed when pools are disabled or "all" is selected.
                    _capacity = conn.GetResellerCapacity(((OUData)ResellerInfo.Reseller).OUID, pool);
                }
                return _capacity;
            }
        }

        // SelectedServiceID
        // Returns the ID of the selected service, or
        // null if all services are selected
        protected string SelectedServiceID
        {
            get
            {
                // With services enabled, the answer comes from the drop-down: null for "all" or
                // when nothing is selected.
                if (Globals.HasServices)
                {
                    EnsureChildControls();
                    ListItem li = _serviceSelection.SelectedItem;
                    if (li != null && li.Value != "all")
                    {
                        return li.Value;
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    // Without a service selector, the reseller's first service is used, or null if
                    // it has none.
                    if (ResellerInfo.Services.Length == 0)
                    {
                        return null;
                    }
                    return ResellerInfo.Services[0].ServiceID.ID.ToString();
                }
            }
        }

        // SelectedPoolID
        // Returns the ID of the selected resource pool,
        // or null if all pools are selected.
        protected string SelectedPoolID
        {
            get
            {
                // Works like SelectedServiceID: null means all pools. Without pool support, the
                // configured default pool is always returned instead of null.
                if (Globals.HasPools)
                {
                    EnsureChildControls();
                    ListItem li = _poolSelection.SelectedItem;
                    if (li != null && li.Value != "all")
                    {
                        return li.Value;
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return WWPGlobals.DefaultPoolID.ToString();
                }
            }
        }
        protected Minonex.ResourceManager.PoolData[] Pools
        {
            get
            {
                try
                {
                    // Fetched once and cached; at most 100 pools are listed, sorted by PoolName.
                    if (_Pools == null)
                    {
                        SearchObject so = new SearchObject();
                        so.Limit = 100;
                        so.OrderBy.Add(new SearchOrder("PoolName", true));
                        IProvEngineConn conn = ConnectionManager.CurrentProvEngine();
                        PoolDataList pools = conn.ListPools(so);
                        _Pools = pools.items;
                    }
                    return _Pools;
                }
                catch (Exception ex)
                {
                    // Any failure in the engine call is wrapped with a localized message.
                    throw new InternalErrorException(_("MSGID_1133"), ex);
                }
            }
        }
    }

    /// <summary>
    /// Supplies the dedicated server list: each GetData call queries the reseller's OU resources,
    /// applying the optional pool and quota group filters, and builds one table row per resource.
    /// </summary>
    public class DedicatedServersDataSource : DBDataSource
    {
        private OUKey ResellerID;
        private QuotaGroupDetails[] QuotaGroups;
        private string PoolID;
        private IDictionary Services;

        
        /// <summary>
        /// Unfiltered form: no quota group and no pool restriction.
        /// </summary>
        public DedicatedServersDataSource(OUKey resellerID, IDictionary services)
            : this(resellerID, services, null, null)
        {
        }

        /// <summary>
        /// A null quotaGroups or poolID leaves that filter off in GetData.
        /// </summary>
        public DedicatedServersDataSource(OUKey resellerID, IDictionary services, QuotaGroupDetails[] quotaGroups, string poolID)
        {
            ResellerID = resellerID;
            QuotaGroups = quotaGroups;
            PoolID = poolID;
            Services = services;
        }
        /// <summary>
        /// Adds the filters to the list's SearchObject, queries the engine, records the total for
        /// paging, and returns a view of the new table.
        /// </summary>
        protected override DataView GetData(SearchObject search)
        {
            try
            {
                if (PoolID != null)
                {
                    search.AddComparison("ParentPoolId", PoolID);
                }

                if (QuotaGroups != null)
                {
                    // A service with several quota groups cannot be filtered with the single
                    // comparison used here, so it raises an error. Zero groups add no filter.
                    if (QuotaGroups.Length > 1)
                    {
                        // This exception is caught below and wrapped again in the generic data
                        // error.
                        throw new InternalErrorException(_("MSGID_773"));
                    }
                    else if (QuotaGroups.Length == 1)
                    {
                        search.AddComparison("QuotaGroupId", QuotaGroups[0].quotaGroup.id);
                    }
                }
                IProvEngineConn conn = ConnectionManager.CurrentProvEngine();
                ResourceDetailsList reslist =
                    conn.ListOUResources(search, ResellerID, false, false, false);

                // The engine's total count, not the rows on this page, sets itemCount so that
                // paging can cover all matching resources.
                itemCount = reslist.totalCount;
                // Build fliplist records
                DataTable table = new DataTable("Fliplist Data Table");
                table.Columns.Add(new DataColumn("ResourceName", typeof(string)));
                table.Columns.Add(new DataColumn("Service", typeof(string)));
                table.Columns.Add(new DataColumn("ResourceState", typeof(string)));
                table.Columns.Add(new DataColumn("ResourceID", typeof(string)));
                table.Columns.Add(new DataColumn("ChildResourceID", typeof(string)));
                table.Columns.Add(new DataColumn("isFree", typeof(bool)));

                foreach (ResourceDetails drd in reslist.items)
                {
                    ResourceData rd = drd.Resource;
                    ResourceDataAccessor rda = new ResourceDataAccessor(rd);
                    DataRow row = table.NewRow();

                    row["ResourceName"] = rd.name;
                    string gid = rd.quotaGroupId;
                    // A quota group not found in the services dictionary gives a null entry
                    // through the "as" cast.
                    row["Service"] = Services[gid] as string;
                    // Only unassigned resources are marked free, and isFree controls the remove
                    // action in the list's actions column.
                    if (rda.State == ResourceState.Unassigned)
                    {
                        row["ResourceState"] = _("MSGID_144");
                        row["isFree"] = true;
                    }
                    else
                    {
                        row["ResourceState"] = _("MSGID_404");
                        row["isFree"] = false;
                    }
                    // ResourceID holds the parent id, used by the detail and edit links;
                    // ChildResourceID holds the resource's own id, passed to
                    // RevokeDedicatedServer.
                    row["ResourceID"] = rd.parentId.ToString();
                    row["ChildResourceID"] = rd.id.ToString();
                    table.Rows.Add(row);
                }

                return table.DefaultView;
            }
            catch (Exception ex)
            {
                // Every failure, including the quota group count check above, reaches the caller
                // as one InternalErrorException with a localized message.
                throw new InternalErrorException(_("MSGID_408"), ex);
            }
        }
    }
}
