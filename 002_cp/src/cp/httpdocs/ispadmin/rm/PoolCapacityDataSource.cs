/*
 * Turns capacity lists into DataTable rows for the capacity fliplists. GetData fetches through the
 * virtual getCapacities and builds one row per capacity. It also derives a status from whether
 * this pool is the debit pool, the owning pool, or a resource holds the capacity. The purchased
 * and sold subclasses query the provisioning engine with the search object.
 * CapacityAllocationDataSource loads its list once in its constructor and relies on the base
 * getCapacities returning that cached list.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.Web.UI.WebControls;
using Minonex.ControlPanel;
using Minonex.WVH;
using LanmeFen;
using LanmeFen.UI;
using LanmeFen.UI.Fliplist;
using LanmeFen.DataBase;
using Minonex.ResourceManager;
using Minonex.CP.Lib;
using Fliplist = LanmeFen.UI.Fliplist;

namespace Minonex.CP.ispadmin.rm {
public  abstract class PoolCapacityDataSource : DBDataSource
{
	
	protected int _poolID;
	protected int _roleID;		

	/// <summary>
	/// Cache of the last fetched list; every GetData call replaces it.
	/// </summary>
	protected CapacityDataList m_CapacityData;

	public PoolCapacityDataSource() {}

	/// <summary>
	/// Calls the virtual getCapacities during construction, so a subclass override runs before that
	/// subclass's constructor body. The two list overrides use only their arguments. On failure an
	/// error is recorded and an empty list is stored, so items and totalCount are never null
	/// afterwards.
	/// </summary>
	public PoolCapacityDataSource(int poolid, int roleid)
	{						
		PoolID = poolid;
		_roleID = roleid;
		try
		{
			this.CapacityData = getCapacities(this.PoolID, null);
		} 
		catch (Exception e) 
		{ 
			this.SetErrorMessage (_("MSGID_568"), e);			
			this.CapacityData = new CapacityDataList();
			this.CapacityData.items = new CapacityData[0];
			this.CapacityData.totalCount = 0;
		}
	}

	public int PoolID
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

	public CapacityDataList CapacityData
	{
		get { return this.m_CapacityData; }
		set { this.m_CapacityData = value; }
	}
	
	protected override DataView GetData(SearchObject search)
	{	
		DataTable table = new DataTable("Fliplist Data Table");
		ActionsColumn ac = new ActionsColumn("ID", _("MSGID_892") ); // Actions
		ac.Actions += Fliplist.Action.NoAction;
		table.Columns.Add(new DataColumn("uid", typeof(int)));
        table.Columns.Add(new DataColumn("QuotaGroupDescription", typeof(string)));
		table.Columns.Add(new DataColumn("SourcePool", typeof(string)));
		table.Columns.Add(new DataColumn("Status", typeof(string)));
		table.Columns.Add(new DataColumn("RoleName", typeof(string)));
		table.Columns.Add(new DataColumn("ResourceID", typeof(string)));
		table.Columns.Add(new DataColumn("ResourceName", typeof(string)));			
			
		table.Columns.Add(new DataColumn("ID", typeof(string)));
		table.Columns.Add(new DataColumn("NotProvisioned", typeof(bool)));
				
		// Fetches again with the current search. The base getCapacities ignores the search and
		// returns the cached list.
		m_CapacityData = getCapacities(PoolID , search);

		// itemCount takes the reported totalCount, which need not equal the number of rows built
		// below.
		this.itemCount = m_CapacityData.totalCount;
		
		for (int  j = 0; j < m_CapacityData.items.Length; ++j)
		{
			CapacityData cdata = (CapacityData)m_CapacityData.items[j];
			DataRow row = table.NewRow();

			// uid is the row's 0-based position in this result.
			row["uid"] = j;
			
		
			row["QuotaGroupDescription"] = cdata.quotaGroupData.description;
			row["SourcePool"] = cdata.debitPoolName;
			row["ResourceID"] = "";
			row["ResourceName"] = "";
			row["RoleName"] = "";
			// Defaults for a capacity without a resource; they are overwritten only when
			// resourceId is set.
			row["NotProvisioned"] = true;
			
			// With _poolID 7: debitPoolId 7 gives "Sold" plus the role name. Otherwise poolId 7
			// gives "Purchased". If neither matches, Status is left unset.
			if ((int) cdata.debitPoolId == _poolID)
			{	
				// Status is SOLD
				row["Status"] = "Sold";
				row["RoleName"] = cdata.poolData.roleData.name;
			}
			else
			{
				if ((int) cdata.poolId == _poolID)
				{
					// status is Purchased
					row["Status"] = "Purchased";
				}
			}
			// An attached resource overrides any earlier status and clears NotProvisioned.
			// NotProvisioned is the field named by the fliplists' transfer and reclaim actions.
			if (cdata.resourceId != null)
			{
				row["ResourceID"] = cdata.resourceId.ToString();
				row["Status"] = _("MSGID_422");
				row["NotProvisioned"] = false;

				// The resource name is shown only when the resource's role equals _roleID.
				// Otherwise it stays empty even though a resource is attached.
				if (cdata.resourceRoleId != null && ((int) cdata.resourceRoleId == _roleID))
				{	
					row["ResourceName"] = cdata.resourceName;
				}
			}
			row["ID"] = cdata.id;

			table.Rows.Add(row);
		}

		return table.DefaultView;
	}

	/// <summary>
	/// Never queries anything: returns the cached list, or a fresh empty list when nothing is
	/// cached.
	/// </summary>
	protected virtual CapacityDataList getCapacities(int poolid, SearchObject search)
	{			
		if ( this.CapacityData == null )
		{
			CapacityDataList list = new CapacityDataList();
			list.items = new CapacityData[0];
			list.totalCount = 0;
			return list;
		}
		return this.CapacityData;
	}
}

// Derived classes go here

public  class PoolPurchasedCapacityDataSource : PoolCapacityDataSource
{
	public PoolPurchasedCapacityDataSource(int poolid, int roleid) : base(poolid, roleid)
	{}

	/// <summary>
	/// Wraps the pool id in a PoolData and asks the provisioning engine for capacities added to
	/// that pool, filtered by the search.
	/// </summary>
	protected override CapacityDataList getCapacities(int poolid, SearchObject search)
	{	
		PoolData pool = new PoolData();
		pool.id = poolid;

		IProvEngineConn conn = ConnectionManager.CurrentProvEngine();
		return conn.ListAddedCapacitiesInPool(search, pool);						
	}
}

public  class PoolSoldCapacityDataSource : PoolCapacityDataSource
{
	public PoolSoldCapacityDataSource(int poolid, int roleid) : base(poolid, roleid)
	{}

	/// <summary>
	/// Same shape as the purchased source, but asks for capacities used from the pool.
	/// </summary>
	protected override CapacityDataList getCapacities(int poolid, SearchObject search)
	{	
		PoolData pool = new PoolData();
		pool.id = poolid;

		IProvEngineConn conn = ConnectionManager.CurrentProvEngine();
		return conn.ListUsedCapacitiesInPool(search, pool);							
	}
}

public class CapacityAllocationDataSource : PoolCapacityDataSource
{
	private int _capacityID;
	/// <summary>
	/// Uses the parameterless base constructor, so no getCapacities call happens there. It loads
	/// the capacity, then its allocations, and keeps _roleID at its default 0.
	/// </summary>
	public CapacityAllocationDataSource(int capacityid) 
	{
		CapacityID = capacityid;
		try
		{	
			IProvEngineConn provEngine	= ConnectionManager.CurrentProvEngine();										   
			CapacityData capacity		= (provEngine.GetCapacity(new CapacityData(CapacityID), false)).CapacityData;
			CapacityData				= provEngine.GetCapacityAllocations(capacity);

			// Set only after both calls succeed; on failure PoolID stays 0.
			PoolID						= (int) capacity.poolId;			
		} 
		catch (Exception e) 
		{ 
			SetErrorMessage (_("MSGID_850"), e);
			CapacityData				= new CapacityDataList();
			CapacityData.items			= new CapacityData[0];
			CapacityData.totalCount		= 0;
		}
	}

	public int CapacityID
	{
		get				
		{
			return _capacityID;
		}
		set				
		{				
			_capacityID = value;
		}
	}
}
}
