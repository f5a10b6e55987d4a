/*
 * Builds the pool list page: a fliplist whose data source asks the provisioning engine for the
 * pools that match the fliplist's search and turns them into rows. The pool name and the action
 * column both link to pool_overview.aspx by pool ID. Systems users also get a toolbar link to
 * pool_add.aspx. A checkbox row variant adds a client-side confirm prompt that appears when the
 * box is being checked.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Minonex;
using Minonex.CP;
using Minonex.CP.Lib;
using Minonex.WVH;
using LanmeFen;
using LanmeFen.UI;
using LanmeFen.UI.Fliplist;
using LanmeFen.UI.FormTable;
using LanmeFen.DataBase;

// NTLocale Information
using Minonex.CP.Localization;

// Resource Manager Classes
using Minonex.ResourceManager;
using Minonex.CP.services;

namespace Minonex.CP.ispadmin.rm
{
#region class WarningCheckBoxRow
/// <summary>
/// This class is used to create a CheckBoxRow
/// that outputs a javascript based warning consitmation
/// when the checkbox is checked.
/// </summary>
public class WarningCheckBoxRow : CheckBoxRow 
{
	/// <summary>
	/// The message is JavaScript-encoded only when the edit column is built, so it must be set
	/// before CreateRightEditColumn runs; left empty, the prompt shows no text.
	/// </summary>
	public string WarningMsg = "";

	public WarningCheckBoxRow(string id, string label) : base (id,label)
	{
	}

	// override this to install a onClientClick confirm box.
	public override void CreateRightEditColumn(TableCell cell) 
	{
		// The base call creates m_dataControl, which is read and cast to CheckBox below, so it has
		// to come first.
		base.CreateRightEditColumn(cell);

		CheckBox cb = (this.m_dataControl as CheckBox);
		string warningMsg = HttpUtility.JavaScriptStringEncode(WarningMsg);
		string clientID = m_dataControl.ClientID;

		// note you cannot do return confirm when using the Tag as a string (which we are) Thus the need for if (y)checked()
		cb.Attributes["onclick"] = String.Format("javascript: if (document.forms[0].elements['{0}'].checked) {{ return confirm('{1}')}};",
			clientID,
			warningMsg
			);
	}
}


#endregion class WarningCheckBoxRow

/// <summary>
/// List of Server Resources 
/// </summary>
[SecRoleAccess(SecondaryLoginRole.Admin | SecondaryLoginRole.Systems)]
public class poollist : ISPAdminPage
{
	public override void RenderForm()
	{
		LanmeFen.UI.Html html;
				
		html = new LanmeFen.UI.Html();
				
		PoolFliplist fliplist = new PoolFliplist();

		this.HelpId = "list_pools";
		
		fliplist.DataSource = new PoolListDataSource();

		if (Globals.IsSystems)
		{
			fliplist.GlobalActions.Add(new ToolbarLink(this._("MSGID_44"), "pool_add.aspx")); // add pool
		}
				
		html += fliplist;

		this.SetHtml(html);
	}

	internal class PoolListDataSource : DBDataSource 
	{
		protected override DataView GetData(SearchObject search)
		{
			PoolData[] samplePLData = null;

			try {

				IProvEngineConn provCon = ConnectionManager.CurrentProvEngine();
                PoolDataList poolsPDL = provCon.ListPools(search);
                samplePLData = poolsPDL.items;
				// itemCount takes the engine's totalCount rather than the number of items
				// returned, so the fliplist count may differ from the rows built below.
				itemCount = poolsPDL.totalCount;
	
			} catch (Exception e) {
				// Any failure in getting the connection or listing pools is rethrown with a
				// localized message, and the original exception is kept as the inner one.
				throw new InternalErrorException(this._("MSGID_795"), e);
			}

			DataTable table = new DataTable("Fliplist Data Table");
			table.Columns.Add(new DataColumn("PoolName", typeof(String)));
			table.Columns.Add(new DataColumn("PoolDescription", typeof(String)));
			table.Columns.Add(new DataColumn("PoolID", typeof(String)));

			foreach(PoolData pl in samplePLData)
			{
				DataRow row = table.NewRow();
				row["PoolName"] = pl.name;
				// The suffix becomes part of the link text; for example, pool "Web" with isDefault
				// true shows as "Web (default)".
				if ((bool)pl.isDefault)
					row["PoolName"] = row["PoolName"] + " (default)";
				row["PoolDescription"] = pl.description;
				// The id is stored as a string because the link column and the actions column both
				// format it into a URL.
				row["PoolID"] = ((pl.id).ToString());
				table.Rows.Add(row);
			}

			return table.DefaultView;
		}
	}

	internal class PoolFliplist : LanmeFen.UI.Fliplist.Fliplist 
	{
		protected override void OnInit(EventArgs e) 
		{
            Title = _("MSGID_43");
			
			HLinkColumn serverIDColumn = new HLinkColumn("PoolName", _("MSGID_1035"));
			// For example, PoolID "7" links to pool_overview.aspx?PoolID=7.
			serverIDColumn.DataNavigateUrlField = "PoolID";
			serverIDColumn.DataNavigateUrlFormatString = "pool_overview.aspx?PoolID={0}";
			AddColumn(serverIDColumn, true, false, false);
			AddColumn("PoolDescription", _("MSGID_535"), true, false, false);
            ActionsColumn actionCol = new ActionsColumn("PoolID", this._("MSGID_892"));
            actionCol.Actions += new ActionLink(LanmeFen.UI.Fliplist.ActionType.Diveto, "pool_overview.aspx?PoolID={0}");
            actionCol.ItemStyle.Width = new Unit(90, UnitType.Pixel);        
			AddColumn(actionCol);
		}
	}
	
}
}
