/*
 * Builds a page for moving one service's quota capacity to or from a reseller, optionally within
 * one pool. ReadQueryString fills ServiceID and PoolID from the request. RenderCanvas creates the
 * pool dropdown, the quota table and the action buttons, and InitializePageData fills the dropdown
 * that RenderCanvas created. ServiceInfo, Capacity and Pools load data from the provisioning
 * engine on first read and keep it for the rest of the page's life. A derived class supplies the
 * header and button texts, may set _isRevoke, and implements UpdateCapacity, which ChangeCapacity
 * calls with the quotas read back from the table.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

using LanmeFen.DataBase;
using LanmeFen.UI;
using LanmeFen.UI.Controls;
using Minonex.CP.Lib;
using Minonex.CP.Lib.UI;
using Minonex.WVH;
using Minonex.ResourceManager;

namespace Minonex.CP.ispadmin.reseller
{
	public abstract class ResellerAddRevokeCapacityBasePage : ResellerBasePage
	{
		/// <summary>
		/// Both texts are read by RenderCanvas, so a derived constructor must set them before the
		/// canvas is built.
		/// </summary>
		protected string _buttonText;
		protected string _columnHeaderText;

		/// <summary>
		/// This flag is set by the derived class only.
		/// </summary>
		protected bool _isRevoke = false;

		/// <summary>
		/// The quota table.
		/// Needed in the code behind when reading the new capacity.
		/// </summary>
		private EditCapacityQuotaTable _QuotaTable = null;

		private ServiceInfo _serviceInfo = null;

		private ResellerServiceInfo _capacity = null;

		private Panel canvas = null;
		private DropDownList _poolSelection = null;
		private string _serviceID = null;
		private string _poolID = null;
		private PoolData[] _Pools = null;

		protected abstract void UpdateCapacity( PoolData pool, QuotaGroupData quotagroup, OUKey ouid, QuotaData[] quotas  );

        protected override void InitializePageData()
		{
			// Relies on _poolSelection having been created by RenderCanvas under the same
			// Globals.HasPools check; the first entry, with value "all", stands for no pool.
			if ( Globals.HasPools )
			{
				_poolSelection.Items.Add( new ListItem( _( "MSGID_896" ), "all" ) );

				string poolID = PoolID;
				foreach ( PoolData currentPool in Pools )
				{
					ListItem listItem = new ListItem( currentPool.name, currentPool.id.ToString() );
					_poolSelection.Items.Add( listItem );

					if ( poolID != null && poolID == listItem.Value )
					{
						listItem.Selected = true;
						// Clearing the local copy means only the first item whose value matches
						// the requested pool ID is selected.
						poolID = null;
					}
				}
			}
		}

		/// <summary>
		/// Render this canvas.
		/// </summary>
        protected override void RenderCanvas()
		{
			Html content = new Html();
			if ( Globals.HasPools )
			{
				_poolSelection = new DropDownList();
				content += HtmlUtil.nbsp( 3 );
				content += new EncLabel( _( "MSGID_617" ) + ":" );
				content += HtmlUtil.nbsp();
				content += _poolSelection;
				content += HtmlUtil.nbsp( 3 );
				Button btn = new Button();
				btn.Text = _( "MSGID_529" );
				btn.Command += new CommandEventHandler( RefreshButton_Command );
				content += btn;
				content += HtmlUtil.Br( 2 );
			}

			//create the canvas
			canvas = new Panel();
			canvas.ID = "canvas";
			canvas.Width = Unit.Percentage( 100 );
			canvas.HorizontalAlign = HorizontalAlign.Right;

			//create quota table component
			_QuotaTable = new EditCapacityQuotaTable( ServiceInfo, _columnHeaderText, Capacity, _isRevoke );
			this.HelpId = "selling_and_revoking_capacity";
			canvas.Controls.Add( _QuotaTable );
			canvas.Controls.Add( HtmlUtil.Br() );

			//create action button
			if ( PoolID == null )
			{
				AlertButton adjustButton = new AlertButton();
				adjustButton.Text = _buttonText;
				string message = _( "MSGID_301" );
				adjustButton.Message = message;
				canvas.Controls.Add( adjustButton );
				canvas.Controls.Add( HtmlUtil.nbsp() );
			}
			else
			{
				Button adjustButton = new Button();
				adjustButton.Text = _buttonText;
				adjustButton.Click += new EventHandler ( this.ChangeCapacity );
				canvas.Controls.Add( adjustButton );
				canvas.Controls.Add( HtmlUtil.nbsp() );
			}

			//create cancel button
			ButtonLink cancelButton = new ButtonLink();
			cancelButton.ID = "cancel";
			cancelButton.Text = _( "MSGID_395" );
			cancelButton.NavigateUrl = "reseller_resources.aspx";
			cancelButton.CausesValidation = false;
			canvas.Controls.Add( cancelButton );

			content += canvas;

			SetHtml( content );
		}

		protected void RefreshButton_Command( object sender, CommandEventArgs e )
		{
			// Keeps only the last path segment, so the redirect targets the same page relative to
			// its folder. For example, "/cp/ispadmin/reseller/reseller_add_capacity.aspx" becomes
			// "reseller_add_capacity.aspx".
			string filepath = Request.FilePath;
			if ( filepath.IndexOf( "/" ) != -1 )
			{
				filepath = filepath.Substring( filepath.LastIndexOf( "/" ) + 1 );
			}
			
			// Choosing "all" gives a null SelectedPoolID, so the poolID parameter is dropped and
			// the reloaded page shows the message button again.
			if ( SelectedPoolID != null)
			{
				string url = String.Format( filepath + "?resellerName={0}&serviceID={1}&poolID={2}",
					HtmlUtil.UrlEncode( ResellerName ),
					ServiceID,
					SelectedPoolID
					);
				// Passing false lets the current request finish instead of ending it at once.
				Response.Redirect( url, false );
			}
			else
			{
				string url = String.Format( filepath + "?resellerName={0}&serviceID={1}",
					HtmlUtil.UrlEncode( ResellerName ),
					ServiceID
					);
				Response.Redirect( url, false );
			}
		}

		protected void ChangeCapacity( object sender, EventArgs e )
		{
			if ( IsValid == false )
				return;

			EnsureChildControls();
			try
			{
				QuotaData[] quotas = _QuotaTable.Quotas;

				// With an empty quota list, the page returns without calling UpdateCapacity and
				// without redirecting.
				if( quotas.Length == 0 )
				{
					return;
				}

				PoolData pool = new PoolData();
				// Only the pool branch of RenderCanvas wires this handler, so PoolID is expected
				// to be set here. A non-numeric value throws and ends in the catch below.
				pool.id = int.Parse( PoolID );

				QuotaGroupData quotagroup = new QuotaGroupData();
				// The quota group ID comes from the first quota only.
				quotagroup.id = quotas[0].quotaGroupId;

				UpdateCapacity( pool, quotagroup, ResellerInfo.Reseller.OUID, quotas );

				Response.Redirect( "reseller_resources.aspx", false );
			}
			catch ( Exception ex )
			{
				// Any failure, whether from parsing or from UpdateCapacity, is shown on the page
				// and no redirect happens.
				string serverName = _( "MSGID_228" );
				SetErrorMessage( serverName, ex );
			}
		}

		protected ServiceInfo ServiceInfo
		{
			get
			{
				// Matches by comparing the ID's string form with the query-string value. If
				// nothing matches, the field stays null and the list is fetched again on the next
				// read.
				if ( _serviceInfo == null )
				{
					IProvEngineConn provEngine = ConnectionManager.CurrentProvEngine();
					ServiceInfo[] services = provEngine.GetServiceInfoList();

					foreach ( ServiceInfo s in services )
					{
						if ( s.ServiceID.ID.ToString() == ServiceID )
						{
							_serviceInfo = s;
							break;
						}
					}
				}

				return _serviceInfo;
			}
		}

		protected ResellerServiceInfo Capacity
		{
			get
			{
				// Reads the reseller's capacities for one pool when PoolID is set, or with a null
				// pool otherwise, and keeps the entry for ServiceID. As with ServiceInfo, no match
				// leaves the field null.
				if ( _capacity == null )
				{
					RoleData roleData = new RoleData( ResellerInfo.Reseller.RoleID );

					PoolData poolData = null;
					string poolID = PoolID;
					if ( poolID != null )
					{
						try
						{
							poolData = new PoolData( int.Parse( poolID ) );
						}
						catch ( Exception ex )
						{
							// A pool ID that cannot be parsed is reported through MSGID_802,
							// formatted with the raw value.
							string message = String.Format( _( "MSGID_802" ), poolID );
							throw new InternalErrorException( message, ex );
						}
					}

					IProvEngineConn provEngine = ConnectionManager.CurrentProvEngine();
					ResellerServiceInfo[] capacities = provEngine.GetResellerCapacity( ResellerInfo.Reseller.OUID, poolData );
					foreach ( ResellerServiceInfo c in capacities )
					{
						if ( c.ServiceID.ID.ToString() == ServiceID )
						{
							_capacity = c;
							break;
						}
					}
				}

				return _capacity;
			}
		}

		protected override void ReadQueryString()
		{
			base.ReadQueryString();

			// Absent parameters leave the current values untouched.
			if ( Request[ "serviceID" ] != null )
			{
				ServiceID = Request[ "serviceID" ];
			}

            if (Request["poolID"] != null)
            {
                PoolID = Request["poolID"];
            }
		}

		protected string ServiceID
		{
			get
			{
				return _serviceID;
			}

			set
			{
				_serviceID = value;
			}
		}


		protected string PoolID
		{
			get
			{
				return _poolID;
			}
			set
			{
				_poolID = value;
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
					// At most 100 pools are loaded, ordered by PoolName, once per page instance.
					// Any failure is rethrown as InternalErrorException with MSGID_1133.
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

		protected string SelectedPoolID
		{
			get
			{
				// Makes sure the dropdown exists before reading it. Both no selection and the
				// "all" entry map to null.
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
}
