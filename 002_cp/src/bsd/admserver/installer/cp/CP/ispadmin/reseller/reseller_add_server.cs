/*
 * Builds a page that hands dedicated server resources to a reseller. RenderCanvas creates a
 * service dropdown, a pool dropdown, a refresh button and a paged multi-select list.
 * InitializePageData fills the dropdowns, and OnLoad binds the list to a ServerDataSource built
 * from the current selections. The refresh button rebuilds that data source in place, while the
 * add button delegates every checked resource to the reseller's OU and returns to the resources
 * page. ServerDataSource turns the engine's delegatable resources into the rows the list shows.
 */
using System;
using System.Data;
using System.Collections;
using System.Web.UI;
using System.Web.UI.WebControls;

using LanmeFen;
using LanmeFen.DataBase;
using LanmeFen.UI;
using LanmeFen.UI.Controls;
using Minonex.CP.Lib;
using Minonex.CP.Lib.UI;
using Minonex.WVH;
using Minonex.ResourceManager;
using Minonex.CP.ispadmin.rm;
using Minonex.CP.services;

namespace Minonex.CP.ispadmin.reseller
{
	[SecRoleAccess( SecondaryLoginRole.administrator )]
	public class reseller_add_server : ResellerBasePage
	{
		/// <summary>
		/// Maps service ID strings to their quota group arrays; ServicesQuotaGroups builds it once
		/// per page instance.
		/// </summary>
		private IDictionary _ServicesQuotaGroups = null;

		private DropDownList _serviceSelection = null;

		private DropDownList _poolSelection = null;

		private PoolData[] _Pools = null;

		private ResourceDelegateFliplist _dedicated_server_list = null;

		protected override void ReadQueryString()
		{
			base.ReadQueryString();

			// Values go to Globals.LoginLevelData rather than page fields. Absent parameters leave
			// whatever is stored there untouched.
			if ( Request[ "serviceID" ] != null )
			{
				ServiceID = Request[ "serviceID" ];
			}

			if ( Request[ "poolID" ] != null )
			{
                PoolID = Request["poolID"];
			}
		}

		protected override void InitializePageData()
		{
			//populate the services and pool lists
			_serviceSelection.Items.Add( new ListItem( _( "MSGID_236" ), "all" ) );

			string serviceID = ServiceID;
			foreach ( ResellerServiceInfo s in ResellerInfo.Services )
			{
				string name = FormatServiceName( s.Service.ServiceDisplayName, s.Service.ServiceVersion );
				ListItem listItem = new ListItem( name, s.Service.ServiceID.ID.ToString() );
				_serviceSelection.Items.Add( listItem );

				//select the current value if needed
				if ( serviceID != null && serviceID == listItem.Value )
				{
					listItem.Selected = true;
					// Clearing the copy stops any later item from also being marked selected.
					serviceID = null;
				}
			}

			//populate the pools
			_poolSelection.Items.Add( new ListItem( _( "MSGID_277" ), "all" ) );

			string poolID = PoolID;
			foreach ( PoolData p in Pools )
			{
				ListItem listItem = new ListItem( p.name, p.id.ToString() );
				_poolSelection.Items.Add( listItem );

				//select the current value if needed
				if ( poolID != null && poolID == listItem.Value )
				{
					listItem.Selected = true;
					poolID = null;
				}
			}
		}

		protected override void OnLoad( EventArgs e )
		{
			base.OnLoad( e );

			//set the data sources after we create the list so it will show up on the
			//initial page in the alternate view.
			EnsureChildControls();
			// The data source is built from whatever the dropdowns hold at this point.
			_dedicated_server_list.DataSource = CreateDataSource();
		}

		protected override void RenderCanvas()
		{
			Html content = new Html();

			//add the service selection
			_serviceSelection = new DropDownList();
			content += new EncLabel( _( "MSGID_980" ) + ":" );
			content += HtmlUtil.nbsp();
			content += _serviceSelection;

			//add the dropdown
			_poolSelection = new DropDownList();
			content += HtmlUtil.nbsp( 3 );
			content += new EncLabel( _( "MSGID_617" ) + ":" );
			content += HtmlUtil.nbsp();
			content += _poolSelection;
			content += HtmlUtil.nbsp( 3 );

			//add the refresh button
			Button btn = new Button();
			btn.Text = _( "MSGID_529" );
			btn.Command += new CommandEventHandler( RefreshButton_Command );
			content += btn;
			content += HtmlUtil.Br( 2 );

			//add the datagrid last b/c we don't want to wait
			//for all the dropdowns to load to start making the SP calls
			_dedicated_server_list = CreateDedicatedServerList();

			this.HelpId = "selling_and_revoking_dedicated_servers";
			content += _dedicated_server_list;
			content += HtmlUtil.Br();

			//add the add server button and cancel button
			Panel toRight = new Panel();
			toRight.HorizontalAlign = HorizontalAlign.Right;

			Button addButton = new Button();
			addButton.Text = _( "MSGID_904" );
			addButton.Command += new CommandEventHandler( AddServersButton_Command );
			toRight.Controls.Add( addButton );
			toRight.Controls.Add( HtmlUtil.nbsp() );

			ButtonLink cancelButton = new ButtonLink();
			cancelButton.ID = "cancel";
			cancelButton.Text = _( "MSGID_395" );
			cancelButton.NavigateUrl = "reseller_resources.aspx";
			cancelButton.CausesValidation = false;
			toRight.Controls.Add( cancelButton );

			content += toRight;

			SetHtml( content );
		}

		private ResourceDelegateFliplist CreateDedicatedServerList()
		{
			return new ResourceDelegateFliplist();
		}

		private ServerDataSource CreateDataSource()
		{
			QuotaGroupDetails[] details = null;
			QuotaGroupData qgData = null;

			string serviceID = SelectedServiceID;
			if ( serviceID != null )
			{
				// Keys are service ID strings, matching the dropdown values built from
				// ServiceID.ID.ToString(). The cast yields null for a service with no entry.
				details = (QuotaGroupDetails[])ServicesQuotaGroups[ serviceID ];
				if ( details != null && details.Length > 0 )
				{
					// Only the first quota group of the service filters the list. "All", an
					// unknown service, or a service with no quota groups leaves qgData null.
					qgData = details[0].quotaGroup;
				}
			}

			// A null pool ID becomes -1 inside ServerDataSource, which means no pool filter.
			return new ServerDataSource( qgData, SelectedPoolID );
		}

		protected void AddServersButton_Command( object sender, System.Web.UI.WebControls.CommandEventArgs e )
		{
			try
			{
				// Each selected value is a row's ResourceID text, which Int32.Parse turns back
				// into the numeric ID.
				string[] servers = ( ( ResourceDelegateFliplist )_dedicated_server_list ).ServerList;
				if ( servers.Length > 0 )
				{
					IProvEngineConn provEngine = ConnectionManager.CurrentProvEngine();
					ResellerInfo ri = ResellerInfo;
					// Resources are delegated one call at a time. If one call fails, the earlier
					// calls have already been made, the error is shown and no redirect happens.
					foreach ( string s in servers )
					{
						int resourceID = Int32.Parse( s );
						ResourceData resourceData = new ResourceData( resourceID );
						provEngine.DelegateResource( resourceData, ri.Reseller.OUID );
					}
				}

				// This also runs when nothing is selected, so an empty selection simply returns to
				// the resources page.
				Response.Redirect( "reseller_resources.aspx", false );
			}
			catch ( Exception ex )
			{
				SetErrorMessage( _( "MSGID_294" ), ex );
			}
		}

		protected void RefreshButton_Command( object sender, System.Web.UI.WebControls.CommandEventArgs e )
		{
			// Builds a fresh data source from the current dropdown values. It goes back to the
			// first page because the filter changed, then reloads the list.
			_dedicated_server_list.DataSource = CreateDataSource();
			_dedicated_server_list.ResetPageIndex();
			((LanmeFen.UI.Fliplist.Fliplist)_dedicated_server_list).UpdateData();
		}

		protected string FormatServiceName( string name, string version )
		{
			// Only the name is HTML-encoded; the version is inserted as given.
			return String.Format( _( "MSGID_696" ), HtmlUtil.Encode( name ), version );
		}

		/// <summary>
		/// Retrieves ServiceID from the Globals.LoginLevelData.Args (if any).
		/// </summary>
		protected string ServiceID
		{
			get
			{
				// The "as string" cast returns null when the key is missing or holds a non-string
				// value.
				return Globals.LoginLevelData[ "selectedServiceID" ] as string;
			}

			set
			{
				Globals.LoginLevelData[ "selectedServiceID" ] = value;
			}
		}

		/// <summary>
		/// Retrieves PoolID from the Globals.LoginLevelData.Args (if any).
		/// </summary>
		protected string PoolID
		{
			get
			{
				return Globals.LoginLevelData[ "selectedPoolID" ] as string;
			}

			set
			{
				Globals.LoginLevelData[ "selectedPoolID" ] = value;
			}
		}

		/// <summary>
		/// Gets the master pools.
		/// </summary>
		protected PoolData[] Pools
		{
			get
			{
				try
				{
					// Same query as the capacity page: up to 100 pools ordered by PoolName,
					// fetched once per page instance. Failures are rethrown with MSGID_1133.
					if ( _Pools == null )
					{
						SearchObject search = new SearchObject();
						search.Limit = 100;
						search.OrderBy.Add( new SearchOrder( "PoolName", true ) );

						IProvEngineConn provEngine = ConnectionManager.CurrentProvEngine();
						PoolDataList list = provEngine.ListPools( search );
						_Pools = list.items;
					}
					return _Pools;
				}
				catch ( Exception ex )
				{
					throw new InternalErrorException( _( "MSGID_1133" ), ex );
				}
			}
		}

		/// <summary>
		/// Gets the service information for the services of the reseller.
		/// </summary>
		protected ServiceInfo[] AvailableServices
		{
			get
			{
				ArrayList list = new ArrayList();
				IProvEngineConn provEngine = ConnectionManager.CurrentProvEngine();
				ServiceInfo[] servicesRaw = provEngine.GetServiceInfoList();

				// Indexed by the numeric ID so that the lookups below match ResellerServiceInfo
				// IDs directly.
				IDictionary services = new System.Collections.Hashtable();
				foreach ( ServiceInfo service in servicesRaw )
				{
					services[ service.ServiceID.ID ] = service;
				}

				foreach( ResellerServiceInfo rsi in ResellerInfo.Services )
				{
					// A reseller service missing from the engine's list adds a null entry to the
					// result.
					ServiceInfo si = services[ rsi.ServiceID.ID ] as ServiceInfo;
					list.Add( si );
				}

				return (ServiceInfo[])list.ToArray(typeof(ServiceInfo));
			}
		}

		/// <summary>
		/// Gets the mapping of ServicesQuotaGroups
		/// </summary>
		protected IDictionary ServicesQuotaGroups
		{
			get
			{
				if ( _ServicesQuotaGroups == null )
				{
					// Only services returned by ServiceHelper.GetActiveServices get an entry.
					// Their keys are ID strings so they compare equal to dropdown values.
					ServiceInfo[] services = ServiceHelper.GetActiveServices();
					_ServicesQuotaGroups = new Hashtable();

					foreach ( ServiceInfo si in services )
					{
						_ServicesQuotaGroups[ si.ServiceID.ID.ToString() ] = si.QuotaGroups;
					}
				}

				return _ServicesQuotaGroups;
			}
		}

		protected string SelectedServiceID
		{
			get
			{
				EnsureChildControls();

				ListItem selectedItem = _serviceSelection.SelectedItem;

				// No selection and the "all" entry both map to null, meaning no service filter.
				if ( selectedItem != null && selectedItem.Value != "all" )
				{
					return selectedItem.Value;
				}
				return null;
			}
		}

		protected string SelectedPoolID
		{
			get
			{
				EnsureChildControls();

				ListItem selectedItem = _poolSelection.SelectedItem;

				if ( selectedItem != null && selectedItem.Value != "all" )
				{
					return selectedItem.Value;
				}
				return null;
			}
		}
	}

	/// <summary>
	/// Paged list with one multi-select column whose values come from the ResourceID column of
	/// ServerDataSource's table; ServerList returns the checked values.
	/// </summary>
	internal class	ResourceDelegateFliplist : LanmeFen.UI.Fliplist.Fliplist
	{
		private LanmeFen.UI.Fliplist.MultiSelectColumn selcol = null;

		public ResourceDelegateFliplist() : base()
		{
			// The select column is created in the constructor so ServerList can read it, and it is
			// added to the list in OnInit.
			selcol = new LanmeFen.UI.Fliplist.MultiSelectColumn( "ResourceIDCollection", "ResourceID", _( "MSGID_673" ), false );
		}

		private string[] selectedValue = null;

		protected override void OnInit( EventArgs e )
		{
			Title = _( "MSGID_759" );

			//create the columns
			AddColumn( "ResourceName", _( "MSGID_983" ), true, true, false );
			AddColumn( "ServiceName", _( "MSGID_980" ) );
			AddColumn( "ResourceData", _( "MSGID_74" ) );
			AddColumn( selcol );
			selcol.ItemStyle.Width = Unit.Pixel( 120 );
		}

		protected override void OnPreRender( EventArgs e )
		{
			base.OnPreRender( e );
		}

		public string[] ServerList
		{
			get
			{
				// Builds child controls first, then returns the values checked in the select
				// column.
				EnsureChildControls();
				return selcol.SelectedValue;
			}

			set
			{
				selectedValue = value;
			}
		}
	}

	/// <summary>
	/// Data source for the resource list, filtered by an optional quota group and an optional pool.
	/// </summary>
	internal class ServerDataSource : DBDataSource
	{
		protected QuotaGroupData _qgdata = null;

		/// <summary>
		/// -1 means no pool: a null poolID leaves -1, and GetData then passes a null PoolData. A
		/// non-numeric poolID makes int.Parse throw in the constructor.
		/// </summary>
		protected int _poolID = -1;

		public ServerDataSource( QuotaGroupData qgdata, string poolID )
		{
			if ( poolID != null )
			{
				_poolID = int.Parse( poolID );
			}
			_qgdata = qgdata;
		}

		protected override System.Data.DataView GetData( SearchObject search )
		{
			//retreive the data
			PoolData poolData = _poolID == -1 ? null : new PoolData( _poolID );
			ResourceDataList results = null;
			try
			{
				IProvEngineConn provEngine = ConnectionManager.CurrentProvEngine();
				results = provEngine.ListDelegatableResources( search, _qgdata, poolData );
			}
			catch ( Exception ex )
			{
				// On an engine failure the error is shown and an empty result is used, so the list
				// renders with zero items instead of failing the page.
				SetErrorMessage( _( "MSGID_1179" ), ex );

				//Create an empty return set if error occurs in the middle
				results = new ResourceDataList();
				results.items = new ResourceData[0];
				results.totalCount = 0;
			}

			//set the item count
			this.itemCount = results.totalCount;

			//create a table from the data
			DataTable table = new DataTable( "Fliplist Data Table" );
			table.Columns.Add( new DataColumn( "ResourceName", typeof( string ) ) );
			table.Columns.Add( new DataColumn( "ServiceName", typeof( string ) ) );
			table.Columns.Add( new DataColumn( "ResourceData", typeof( string ) ) );
			table.Columns.Add( new DataColumn( "ResourceID", typeof( string ) ) );

			foreach ( ResourceData rd in results.items )
			{
				DataRow row = table.NewRow();

				ResourceDataAccessor rda = new ResourceDataAccessor( rd );
				row[ "ServiceName" ] = rda.ServiceName;
				row[ "ResourceName" ] = rda.ResourceName;
				row[ "ResourceData" ] = rda.Description;
				// Kept as text and parsed back with Int32.Parse when servers are added.
				row[ "ResourceID" ] = rda.ResourceID.ToString();

				table.Rows.Add( row );
			}

			return table.DefaultView;
		}
	}
}
