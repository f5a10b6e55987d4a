/*
 * Form for moving a capacity to another pool. OnInit adds read-only text rows and a mandatory
 * drop-down listing every pool except the current one. LoadForm fills the text rows from a
 * CapacityData. TargetPool reads the selected value back as a PoolData with only its id set.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.Web.UI.WebControls;
using Minonex.ControlPanel;
using LanmeFen.UI;
using LanmeFen.UI.Fliplist;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.Controls;
using LanmeFen.DataBase;
using Minonex.CP.Lib;
using Minonex.WVH;
using Minonex.ResourceManager;

namespace Minonex.CP.ispadmin.rm.capacity {
public class CapacityTransferForm : LanmeFen.UI.FormTable.FormTable
{
	private int _poolID;

	public CapacityTransferForm(int poolid)
	{
		_poolID = poolid;
		HasButtons = false;
	}

	protected override void OnInit( EventArgs e )
	{		
		Rows.Add( new TextBoxRow("Service", _("MSGID_980")) );
		Rows.Add( new TextBoxRow("ParentPool", _("MSGID_168")) );	
		Rows.Add( new TextBoxRow("CurrentPool", _("MSGID_965")) );

		ListItemsRow targetPoolRow = new DropDownListRow( "TargetPool", _("MSGID_238"), FormTableFlags.Mandatory );
		targetPoolRow.OverviewStyle = FormTableRowStyle.None;		

		try 
		{
			// Note that we DON'T want to filter by hosting service ID here!!
			PoolData[] pools = ConnectionManager.CurrentProvEngine().ListPools(null).items;
			foreach (PoolData pool in pools)
			{
				// The pool passed to the constructor is left out of the choices.
				if (pool.id != _poolID)
				{
					targetPoolRow.AddItem(pool.id.ToString(), pool.name);
				}
			}
		}
		catch ( Exception ex )
		{
			// On failure the message goes to the session under "errorMessage". The drop-down is
			// still added, possibly with no items.
			string msg = _( "MSGID_1016" );
			ErrorHandler errorHandler = new ErrorHandler( Severity.Error, msg, ex );
			Context.Session[ "errorMessage" ] = errorHandler.getMessage();
		}

		Rows.Add( targetPoolRow );
	}
	
	public void LoadForm( CapacityData info )
	{
		SortedList loadData = new SortedList();
		loadData[ "Service" ] = info.quotaGroupData.description;
		loadData[ "ParentPool" ] = info.debitPoolName;
		loadData[ "CurrentPool" ] = info.poolData.name;

		SetFormProperties( loadData );
	}

	public PoolData TargetPool
	{
		get
		{	
			PoolData targetPool = new PoolData();
			IDictionary props = GetFormProperties();

			// Convert.ToInt32 gives 0 for a null string and throws FormatException for non-numeric
			// text.
			targetPool.id = Convert.ToInt32( (string) props["TargetPool"] );
			return targetPool;
		}
	}
}
}
