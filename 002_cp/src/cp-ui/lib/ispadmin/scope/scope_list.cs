/*
 * Lists every scope, above which sits a summary of totals. Page_Load ends the response for non-ISP
 * users, and RenderForm requires Globals.IsSystems. RenderForm combines ScopesSummaryTable, whose
 * figures come from SummaryData, with the ScopesList grid fed by ScopeList. Row commands from the
 * grid's action column reach ActionHandler, which redirects to the edit or IP pages with the scope
 * id.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Net;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Minonex.CP.Lib;
using LanmeFen.DataBase;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.Fliplist;
using Minonex.WVH;
using LanmeFen;

namespace Minonex.CP.ispadmin.ip_manager
{
	/// <summary>
	/// Summary description for scope_list.
	/// </summary>
	public class scope_list : ISPAdminPage
	{
		/// <summary>
		/// Assigned in RenderForm as the grid's data source.
		/// </summary>
		ScopeList _scopeList;


		private void Page_Load(object sender, System.EventArgs e)
		{
            if( ! Minonex.CP.Lib.Globals.IsISP)
            {	
                // only isp can access this.
                Response.Write(_("MSGID_1017"));
                // Response.End stops the request here, so only the message is sent.
                Response.End();
			}
		}

		public override void RenderForm()
		{
			// make sure only systems can access this page
			if (!Minonex.CP.Lib.Globals.IsSystems)
			{
				throw new InternalErrorException(_("MSGID_538"));
			}
            
			Html html_canvas = new Html();
			ScopesSummaryTable scopesSummary = new ScopesSummaryTable();
			html_canvas += scopesSummary;

			html_canvas += HtmlUtil.Br();

			ScopesList slist = new ScopesList();
			slist.ShowAlwaysAllItems = true;
			HelpId = "scope_information";
			
			_scopeList = new ScopeList();
			slist.DataSource = _scopeList;					
			// Row actions reach this handler through the action column's forwarding to
			// ParentCommandHandler.
			slist.Command += new CommandEventHandler(ActionHandler);

			html_canvas += slist;

			SetHtml(html_canvas);
		}

		public void ActionHandler(Object sender, CommandEventArgs e)
		{
			// The argument is the scope id. A non-numeric value makes Int32.Parse throw before any
			// redirect.
			int intScopeId = Int32.Parse(e.CommandArgument.ToString());
			switch (e.CommandName)
			{
				// "overview" and "edit" open the same page, with edit=0 or edit=1. "custom" opens
				// the IP page. Any other command name does nothing.
				case "overview":
					Response.Redirect("editScope.aspx?edit=0&scopeid="+intScopeId);
					break;
				case "edit":
					Response.Redirect("editScope.aspx?edit=1&scopeid="+intScopeId);
					break;
				case "custom":
					Response.Redirect("scope_IPs.aspx?scopeid="+intScopeId);
					break;
			}
		}
		
		#region Web Form Designer generated code

		        
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		private void InitializeComponent ()
		{    
			// Hooks Page_Load before base.OnInit runs.
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}

	internal class ScopeList : LanmeFen.DBDataSource
	{
		protected override DataView GetData(SearchObject search)
		{
			ScopeInfo[] sinfo = null;

			ScopeInfoList slist;
			IProvEngineConn provEngine;
			try
			{
				provEngine = ConnectionManager.CurrentProvEngine();
				slist = provEngine.GetScopeInfoList(search,false);
				// A missing list is treated like an engine failure. The throw is caught just
				// below, which gives an empty grid and an error message.
				if(slist == null || slist.list == null) 
					throw new InternalErrorException(_("MSGID_626"));
				// itemCount comes from totalCount, not from the length of the list.
				itemCount = slist.totalCount;
				sinfo = slist.list;
			}
			catch(Exception excp)
			{
				sinfo = new ScopeInfo[0];
				SetErrorMessage(_("MSGID_464"),excp);
			}

			DataTable dt = new DataTable("Fliplist Data Table");
			dt.Columns.Add( new DataColumn("id",typeof(System.Int32)) );
			dt.Columns.Add( new DataColumn("name",typeof(System.String)) );
			dt.Columns.Add( new DataColumn("startip",typeof(System.String)) );
			dt.Columns.Add( new DataColumn("endip",typeof(System.String)) );
			dt.Columns.Add( new DataColumn("free",typeof(System.String)) );
			dt.Columns.Add( new DataColumn("total_ip_addresses",typeof(System.String)));
			foreach(ScopeInfo info in sinfo)
			{
				DataRow r = dt.NewRow();
				r["id"] = info.scope.ID;
				r["name"] = info.scope.Name;

				System.Net.IPAddress startIp = new IPAddress(info.scope.StartIP);
				r["startip"] = startIp.ToString();
				System.Net.IPAddress endIp = new IPAddress(info.scope.EndIP);
				r["endip"] = endIp.ToString();

				// Free is the total minus reserved and used. For example, 200 − (20 + 30) = 150.
				int freeIpCount = info.scope.TotalIPAddresses - 
					(info.scope.ReservedIPAddresses + info.scope.IPAddressesUsed);
				// The percent uses integer division and truncates. 150 free of 200 shows "150
				// (75%)", and 1 free of 3 shows 33%.
				int freeIpPercent = freeIpCount * 100;
				// The division is skipped when the free count or the total is zero, which avoids
				// dividing by zero.
				if( (freeIpPercent != 0) && (info.scope.TotalIPAddresses != 0))
					freeIpPercent = freeIpPercent / info.scope.TotalIPAddresses;
				r["free"] = freeIpCount.ToString() + "  (" + freeIpPercent + "%)";
				r["total_ip_addresses"] = info.scope.TotalIPAddresses;
				dt.Rows.Add(r);
			}
			return dt.DefaultView;
		}
	}

	internal class ScopesList:Fliplist
	{			
		protected override void OnInit(EventArgs e)
		{
			ID = "scopes";
			Title = _("MSGID_65");
			// The toolbar link opens addScope.aspx.
			GlobalActions.Add(new ToolbarLink(_("MSGID_67"),"addScope.aspx"));

			HLinkColumn hcol = new HLinkColumn("name",_("MSGID_1035"));
			hcol.DataNavigateUrlField = "id";
			// The name column links to the scope's IP page, filling {0} with the row's id.
			hcol.DataNavigateUrlFormatString = "scope_IPs.aspx?scopeid={0}";
			AddColumn(hcol,true,true,false);
			AddColumn("startip",_("MSGID_472"),false,false,false);
			AddColumn("endip",_("MSGID_635"),false,false,false);
			AddColumn("total_ip_addresses",_("MSGID_527"),false,false,false);
            AddColumn("Free",_("MSGID_243"),false,false,false);

            ActionsColumn actionCol = new ActionsColumn("ID",_("MSGID_892"));
			actionCol.Actions += new LanmeFen.UI.Fliplist.Action(ActionType.EDIT);


					
            // The custom action opens the scope's IP page, with {0} replaced by the row's key.
            ActionLink customLink = new ActionLink(ActionType.SCRIPTSIMPLE,"scope_IPs.aspx?scopeid={0}");
            customLink.Init("user_actions", _("MSGID_1132"));

            actionCol.Actions += customLink;

			actionCol.Command += new CommandEventHandler(ParentCommandHandler);															
			actionCol.ItemStyle.Width = new Unit(120,UnitType.Pixel);
			AddColumn(actionCol);
			
            SortField = "name";
		}
	}

	internal class ScopesSummaryTable : MinonexTable
	{
		protected override void CreateChildControls()
		{
			CssClass = "text-normal";

			TitleRow.Text = _("MSGID_332");
			Rows.Add(TitleRow);
			// Each pair holds a data column name and its header text. Cells are looked up by name,
			// so this order, not SummaryData's column order, sets the cell order.
			string[][] columns =
				new string[][] {
								   new string[] {"ScopeCount",_("MSGID_950")},
								   new string[] {"TotalIPs",_("MSGID_527")},
								   new string[] {"Assigned",_("MSGID_937")},
								   new string[] {"Reserved",_("MSGID_695")},
								   new string[] {"UnAssigned",_("MSGID_243")}
							   };
			// The title row spans all five columns.
			TitleRow.ColumnSpan = columns.Length;

			SummaryData sd = new SummaryData();
			sd.UpdateData();

			// Pass j = 0 builds the header row. Each later pass builds one data row, and the rows
			// alternate between two classes by parity.
			for(int j = 0;j<sd.DataView.Table.Rows.Count+1;j++)
			{
				TableRow dataRow = new TableRow();
				Rows.Add(dataRow);
				if(j==0)
				{
					dataRow.CssClass = "tableContent-columnHead";
				}
				else if(j%2==0)
				{
					dataRow.CssClass = "tableContent-rowDivider-a";
				}
				else
				{
					dataRow.CssClass = "tableContent-rowDivider-b";
				}

				for(int i = 0; i<columns.Length;i++)
				{
					TableCell tc = new TableCell();
					string cssClass;
					// The first and last cells get edge classes, and the rest get the middle
					// class.
					if(i==0)
						cssClass = "tableContent-leftColumn";
					else if(i==columns.Length-1)
						cssClass = "tableContent-rightColumn";
					else
						cssClass = "tableContent-middleColumn";
					tc.CssClass = cssClass;
					tc.HorizontalAlign = HorizontalAlign.Center;
					if(j==0)
						tc.Text = columns[i][1];
					else
					{
						DataRow r = sd.DataView.Table.Rows[0];
						tc.Text = r[columns[i][0]].ToString();
					}
					dataRow.Cells.Add(tc);
				}
			}
		}
	}

	internal class SummaryData : LanmeFen.DataSource
	{
		protected override DataView GetData()
		{
			// If the engine call fails, a fresh ScopeSummary is used and the error message is left
			// empty.
			ScopeSummary scopeSummary = new ScopeSummary();
			IProvEngineConn provEngine;
			try
			{
				
				provEngine = ConnectionManager.CurrentProvEngine();
				scopeSummary = provEngine.GetScopeSummary();
			}
			catch(Exception e)
			{
				scopeSummary = new ScopeSummary();
				SetErrorMessage("",e);
			}

			DataTable dt = new DataTable("Fliplist Data Table");
			dt.Columns.Add( new DataColumn("ScopeCount",typeof(System.Int32)) );
			dt.Columns.Add( new DataColumn("TotalIPs",typeof(System.Int32)) );
			dt.Columns.Add( new DataColumn("Assigned",typeof(System.Int32)) );
			dt.Columns.Add( new DataColumn("UnAssigned",typeof(System.Int32)));
			dt.Columns.Add( new DataColumn("Reserved",typeof(System.Int32)));
			// A data row is added only when ScopeCount > 0. With no scopes the table has columns
			// but no rows, and ScopesSummaryTable shows only the header row.
			if(scopeSummary.ScopeCount>0)
			{
				DataRow r = dt.NewRow();
				{
					r["ScopeCount"] = scopeSummary.ScopeCount;
					r["TotalIPs"] = scopeSummary.TotalIPs;
					r["Assigned"] = scopeSummary.Assigned;
					r["UnAssigned"] = scopeSummary.UnAssigned;
					r["Reserved"] = scopeSummary.Reserved;
					dt.Rows.Add(r);
				}
			}
			return dt.DefaultView;
		}
	}
}
