/*
 * Renders the summary page of one pool. OnLoad fills the overview form from PoolData on the first
 * request and records the pool name. RenderCanvas lays out, in order, the toolbar, the form, a
 * per-service server summary table and one quota table per non-empty capacity entry of the pool.
 * ServerSummaryDataSource lists the pool's resources through the provisioning engine and groups
 * them by service name into ResourceSummary counters, one row per service. PoolSingularToolbar
 * offers its items only in systems mode and deletes the pool on "remove".
 */
using System;
using System.Data;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Minonex;
using Minonex.CP;
using Minonex.CP.Lib;
using Minonex.WVH;
using LanmeFen;
using LanmeFen.UI;
using LanmeFen.UI.Validator;
using LanmeFen.UI.FormTable;
using LanmeFen.DataBase;
using LanmeFen.UI.Fliplist;

using Minonex.ResourceManager;

namespace Minonex.CP.ispadmin.rm
{
public class pooldetail_combined_general_overview : SinglePoolPage
{	
	protected PoolForm _overviewForm;

	/// <summary>
	/// load page and fill the control values
	/// </summary>
	protected override void OnLoad(EventArgs e) 
	{
		base.OnLoad (e);
					
		// The form is loaded from PoolData only on the first request, not on postbacks.
		if (!this.Page.IsPostBack)
		{	
			this.EnsureChildControls();
			_overviewForm.LoadForm(PoolData);
		}
		
		// The pool name is stored on every request, postback or not.
		Globals.LoginLevelData["PoolName"] = PoolData.name;
		
	}
	
	/// <summary>
	/// render html page with action toolbar, overview form, and the dark-boxes
	/// </summary>
	protected override void RenderCanvas(ref Html html)
	{
		// A failure anywhere below becomes a page error message, and whatever was already appended
		// to html stays rendered.
		try {
			// set the action toolbar
			PoolSingularToolbar toolbar = new PoolSingularToolbar(PoolID, IsPoolDefault);
			this.SetDiveInToolbar(toolbar);	

			// initialize the form
			_overviewForm = new PoolForm();
			_overviewForm.Title = this._("MSGID_270");
			HelpId = "overview_pool";
			_overviewForm.Mode = FormTableMode.Summary;
			// Summary mode with no buttons makes the form display-only.
			_overviewForm.HasButtons = false;					
			html = html + _overviewForm;							

			html = html + HtmlUtil.Br();
			
			// display resource summary list
			html = html + CreateServerSummaryList();
			
			html = html + HtmlUtil.Br();
		
			// display the allocated quota usage/limits, within the segmented dark box
			IProvEngine imsCon = ConnectionManager.CurrentProvEngine();
			// The engine returns one ResellerServiceInfo per capacity entry of the pool.
			ResellerServiceInfo[] rSI = imsCon.GetPoolCapacity(PoolData);
			ResellerServiceInfo_QuotaTable temp;
			foreach(ResellerServiceInfo rsITemp in rSI) 
			{ 
				temp = new ResellerServiceInfo_QuotaTable(rsITemp);
				// Empty quota tables are skipped, so they add neither a box nor a line break.
				if(!temp.IsEmpty)
				{
					html = html + temp;
					html = html + HtmlUtil.Br();
				}
			}

		} catch (Exception e) {
			this.SetErrorMessage(this._("MSGID_477"), e);
		}
	}
	
	protected WebControl CreateServerSummaryList()
	{	
		try {
			// Create a datagrid for table to list ISPInfo items
			Fliplist fliplist = new Fliplist();

			// set ShowAlwaysAllItems to true to display all the service instances 
			// even if no component instance under the service  
			fliplist.ShowAlwaysAllItems = true;
			fliplist.DataSource = new ServerSummaryDataSource(this.PoolID);
			fliplist.AddColumn("name", this._("MSGID_980"));
			DataGridColumn column;
			// NumericColumn right-aligns the items, and the next two lines reset header and item
			// alignment to Center. Each of the four count columns is 12.5% wide, so together they
			// take half the table.
			column = fliplist.AddColumn(NumericColumn("total", this._("MSGID_483")));
			column.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
			column.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
			column = fliplist.AddColumn(NumericColumn("shared", this._("MSGID_385")));
			column.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
			column.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
			column = fliplist.AddColumn(NumericColumn("dedicated", this._("MSGID_694")));
			column.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
			column.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
			column = fliplist.AddColumn(NumericColumn("free", this._("MSGID_144")));
			column.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
			column.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
			
			// The fliplist is wrapped in a single-cell table so that it gets a title row.
			MinonexTable table = new MinonexTable();
			table.TitleRow.Text = this._("MSGID_976");
			TableRow row = new TableRow();
   			table.Rows.Add(row);
   			TableCell cell = new TableCell();
   			row.Cells.Add(cell);
  			cell.Controls.Add(fliplist);
			
			return table;			
		} catch (Exception e) {
			// The wrapped exception reaches the catch in RenderCanvas, which shows it as an error
			// message.
			throw new InternalErrorException(this._("MSGID_264"), e);
		}
	}
	
	protected BoundColumn NumericColumn(string field, string Title)
	{
		EncodedBoundColumn column = new EncodedBoundColumn(field, Title);
		column.ItemStyle.HorizontalAlign = HorizontalAlign.Right;
		column.HeaderStyle.Width = Unit.Percentage(12.5);
		return column;
	}
}

internal class ServerSummaryDataSource : DataSource 
{
	protected int PoolID;

	public ServerSummaryDataSource(int poolID)
	{
		PoolID = poolID;
	}

	protected override DataView GetData() 
	{
		DataTable table = new DataTable("Fliplist Data Table");
		table.Columns.Add(new DataColumn("name", typeof(String)));
		table.Columns.Add(new DataColumn("total", typeof(int)));
		table.Columns.Add(new DataColumn("shared", typeof(int)));
		table.Columns.Add(new DataColumn("dedicated", typeof(int)));
		table.Columns.Add(new DataColumn("free", typeof(int)));
		
		// Hashtable enumeration order is unspecified, so the service rows have no fixed order.
		IDictionaryEnumerator e = ConstructSummary().GetEnumerator();
		while (e.MoveNext()) 
		{
			// ConstructSummary stores only ResourceSummary values, so this cast does not yield
			// null.
			ResourceSummary resSumm = e.Value as ResourceSummary;
			DataRow row = table.NewRow();
			row["name"] = e.Key as string;
			row["total"] = resSumm.Total;
			row["shared"] = resSumm.Shared;
			row["dedicated"] = resSumm.Dedicated;
			row["free"] = resSumm.Free;

			table.Rows.Add(row);
		}

		return table.DefaultView;
	}

	protected Hashtable ConstructSummary()
	{	
		try {
			IProvEngineConn provConn = ConnectionManager.CurrentProvEngine();
			PoolData pool = new PoolData(PoolID);
			// The PoolData is built from the ID alone, and only the items array of the result is
			// used.
			ResourceDetails[] resdetails = ((IProvEngine)provConn).ListResourcesInPool(null,pool,false,false,false).items;	
			Hashtable summary = new Hashtable();
			foreach (ResourceDetails resourceDetail in resdetails) {
			
				ResourceData res = resourceDetail.Resource;
				ResourceDataAccessor racc = new ResourceDataAccessor(res);			
				// The first resource of a service creates its counter. For example, service A with
				// resources in states Free, Free and Dedicated ends with total 3, free 2,
				// dedicated 1 and shared 0.
				ResourceSummary rsumm = summary[racc.ServiceName] as ResourceSummary;
				if (rsumm == null) {
					rsumm = new ResourceSummary();
					summary[racc.ServiceName] = rsumm;
				}
			
				rsumm.Add(racc);
			}	
			return summary;
		} catch (Exception e) {
			throw new InternalErrorException(	this._("MSGID_253"), e);
		}
		
	}
}

public class ResourceSummary {
	public int Total  = 0;
	public int Free   = 0;
	public int Dedicated    = 0;
	public int Shared = 0;
	public void Add(ResourceDataAccessor raccs) 
	{
		// Total counts every resource, so a state that matches none of the three cases is counted
		// only in Total.
		Total++;
		switch (raccs.State) 
		{
		case ResourceDataAccessor.ResourceState.Free:
			Free++;
			break;
		case ResourceDataAccessor.ResourceState.Dedicated:
			Dedicated++;
			break;
		case ResourceDataAccessor.ResourceState.Shared:
			Shared++;
			break;
		}
	}
}

/// <summary>
/// Creates a toolbar for the siongularluar pool page. Checks whether 
/// the pool is default pool and disables remove if default.
/// </summary>
public class PoolSingularToolbar : IEToolbar {

	protected int        _PID;
	protected bool		_isPoolDefault;
	
	public PoolSingularToolbar(int PID,bool isPoolDefault) {
		// be the first thing we do..
		ToolbarCommand += new CommandEventHandler(this.OnToolbarCommand);

		MenuPosition = Position.Left;
		NeedSeparator = true;

		_PID = PID;
		_isPoolDefault = isPoolDefault;
	}

	private void OnToolbarCommand(object sender, CommandEventArgs e)
	{
		// Only "remove" is handled here; the edit item navigates by its URL.
		if (e.CommandName != "remove")
			return;
		
		try {
			PoolData poolData = new PoolData(_PID);
			IProvEngineConn provCon = ConnectionManager.CurrentProvEngine();
			
			// delete it
			provCon.DeletePool(poolData);
			
			// The redirect is reached only when DeletePool returns without throwing; on failure
			// the user stays on the page with an error message.
			this.Context.Response.Redirect("pool_list.aspx");
		} catch (Exception exe) {
			this.Page.SetErrorMessage(this._("MSGID_733"), exe);
		} 
	}

	protected override void OnInit(EventArgs e)
	{
		// Outside systems mode no items are added, and the default pool never gets a remove item.
		if (Minonex.CP.Lib.Globals.IsSystems)
		{
			AddItem(this._("MSGID_31"), "pool_edit.aspx", "edit");				     // LMSG "Edit Pool"
			if (!_isPoolDefault)
			{
				AddItem(this._("MSGID_22"), "remove");
			}
		}
	}
}
}
