/*
 * Builds the global search list of resellers, sites and, when hosting servers are supported,
 * servers. SearchFlipList sets up the type filters and columns. SearchListDataSource fills a
 * DataTable whose column names match the fields those columns bind to. When a search value is set,
 * it adds a name, description or short-name match. It then asks the provisioning engine for
 * results and turns each one into a row with overview and edit links. Server results are dropped
 * and taken off the count when servers are not supported.
 */
using System;
using System.Data;

using LanmeFen;
using LanmeFen.DataBase;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.Fliplist;
using Minonex.WVH;
using Minonex.CP.Lib;

using Microsoft.Web.UI.WebControls;
using System.Web.UI.WebControls;

using System.Runtime.Remoting.Messaging;

namespace Minonex.CP.common.widgets.globalsearch
{
	public class SearchFlipList : Fliplist
	{
		protected override void OnInit(EventArgs e)
		{
			ID = "globalsearch_list";
			Title = _( "MSGID_14" ) ;

			// The first filter has no comparisons, so it leaves the type open; each of the others
			// limits the Type field to one value.
			Filters.Values = new Filter[]
			{
				new Filter(_("MSGID_276"), new Comparison[0]),
				new Filter(_("MSGID_16"), new Comparison[]
					{ new Comparison("Type", "Reseller") }),
				new Filter(_("MSGID_33"), new Comparison[]
					{ new Comparison("Type", "Site") })
			};
			// This matches GetData, which skips server results under the same condition.
			if (Globals._SupportsHostingServers())
			{
				// Show "Servers" filter option
				Filters.Add(new Filter(_("MSGID_759"), new Comparison[]
					{ new Comparison("Type", "Server") }) );
			}

			HLinkColumn nameCol = new HLinkColumn( "name", _( "MSGID_1035" ) ) ;
			// urlname already holds a complete URL built in GetData, with the short name encoded
			// there, so the "{0}" format passes it through unchanged.
			nameCol.EncodeUrl = false ;
			nameCol.DataNavigateUrlField = "urlname" ;
			nameCol.DataNavigateUrlFormatString = "{0}" ;
			AddColumn( nameCol, true, false, false ) ;
			AddColumn( "type", _( "MSGID_172" ), true, false, false ) ;
			AddColumn( "description", _( "MSGID_535" ) ) ;

			ActionsColumn actions = new ActionsColumn( "urlname", _( "MSGID_892" ) ) ;
			actions.Actions += new ActionLink( ActionType.Detail, "{0}" ) ;
			// The edit action reads editurlname rather than the column's urlname field, and only
			// operations users get it.
			if( Globals.IsOperations )
			{
                ActionLink editLink = new ActionLink( ActionType.Edit, "{0}" );
                editLink.DataField = "editurlname";
                actions.Actions += editLink ;
			}
			actions.Command += new CommandEventHandler( ParentCommandHandler ) ;
			actions.ItemStyle.Width = new Unit( 120, UnitType.Pixel ) ;
            actions.EncodeUrl = false;
			AddColumn( actions ) ;
		}
	}

	public class SearchListDataSource : DBDataSource
	{
		/// <summary>
		/// When this is null, GetData adds no text match and passes the search on with only the
		/// comparisons it already has.
		/// </summary>
		private string m_SearchValue = null;
		public string SearchValue
		{
			get
			{
				return m_SearchValue;
			}
			set
			{
				m_SearchValue = value;
			}
		}

		protected override DataView GetData( SearchObject search )
		{
			IProvEngineConn pe = ConnectionManager.CurrentProvEngine() ;

			DataTable dt = new DataTable( "Fliplist Data Table" ) ;
			// These names must match the fields bound in SearchFlipList: name, urlname,
			// editurlname, type and description.
			dt.Columns.Add( new DataColumn( "uid", typeof( System.Int32 ) ) ) ;
			dt.Columns.Add( new DataColumn( "name", typeof( System.String ) ) ) ;
			dt.Columns.Add( new DataColumn( "shortname", typeof( System.String ) ) ) ;
			dt.Columns.Add( new DataColumn( "urlname", typeof( System.String ) ) ) ;
            dt.Columns.Add(new DataColumn("editurlname", typeof(System.String)));
			dt.Columns.Add( new DataColumn( "type", typeof( System.String ) ) ) ;
			dt.Columns.Add( new DataColumn( "description", typeof( System.String ) ) ) ;

			// Add the search term
			if( SearchValue != null )
			{
				// Wraps the term in % wildcards for a contains match and puts a backslash before
				// any % in the term, so "50%" becomes "%50\%%".
				string searchPattern = "%" + SearchValue.Replace("%", @"\%") + "%" ;
				Comparison comp1 = new Comparison("Name", CompareType.Like, searchPattern);
				Comparison comp2 = new Comparison("Description", CompareType.Like, searchPattern);
				Comparison comp3 = new Comparison("ShortName", CompareType.Like, searchPattern);

				// A disjunction, so a result matches when any one of the three fields contains the
				// term.
				search.AddComparison(
					new CompositeComparison( new Comparison[] 
						{comp1, comp2, comp3}
						, CompositeComparison.ComparisonType.Disjunction) );

			}
			SearchDataList resultList = pe.GetSearchDataList( search );

			SearchData[] results = resultList.SearchResults ;

			// Starts from the engine's total and is lowered once for each server row skipped
			// below.
			itemCount = resultList.TotalCount ;
			for( int i = 0 ; i < results.Length ; i++ )
			{
				SearchData sd = results[ i ] ;

				/* Remove servers from list if they are not supported */
				if (!Globals._SupportsHostingServers() &&
				    (sd.Type.ToLower() == "server"))
				{
					itemCount--;
					continue;
				}

				DataRow searchDataRow = dt.NewRow( ) ;
				searchDataRow["uid"] = sd.ID ;
				searchDataRow["type"] = sd.Type ;
				searchDataRow["name"] = sd.Name ;
				searchDataRow["shortname"] = sd.ShortName ;

				// Types are compared in lower case; a type other than these three gets no urlname
				// or editurlname and keeps DBNull there.
				switch( sd.Type.ToLower() )
				{
					case "server":
						{
							searchDataRow["urlname"]= Globals.ApplicationPath + "/ispadmin/rm/server/resource_overview.aspx?ResourceID="+ sd.ID.ToString(); 
							searchDataRow["editurlname"]=Globals.ApplicationPath + "/ispadmin/rm/server/resource_edit.aspx?ResourceID="+ sd.ID.ToString() ; 
						}
						break ;

					case "site":
						{
							// The short name goes into a query string, so it is URL-encoded.
							searchDataRow["urlname"]=
								Globals.ApplicationPath + "/ispadmin/sites/overview.aspx?siteName="
								+ HtmlUtil.UrlEncode(sd.ShortName) ; // URL

							searchDataRow["editurlname"]=
								Globals.ApplicationPath + "/ispadmin/sites/edit_org.aspx?siteName="
								+ HtmlUtil.UrlEncode(sd.ShortName) ; // URL
							// Site rows are shown with the type "Organization" in place of the
							// engine's type.
							searchDataRow["type"] = "Organization";
						}
						break ;

					case "reseller":
						{
							searchDataRow["urlname"]=
								Globals.ApplicationPath + "/ispadmin/reseller/overview.aspx?resellerName="
								+ HtmlUtil.UrlEncode(sd.ShortName) ; // URL
                            
                      
                        searchDataRow["editurlname"]=
									Globals.ApplicationPath + "/ispadmin/reseller/edit.aspx?resellerName="
									+ HtmlUtil.UrlEncode(sd.ShortName) ; // URL
                  
                    
						}
						break ;
				}
				searchDataRow["description"] = sd.Description ;
				dt.Rows.Add( searchDataRow ) ;
			} // for

			return dt.DefaultView ;
		}

		public override string GetSingleItemViewURL()
		{
			// Returns the first row's urlname, or null when there is no view or table.
			if( DataView != null && DataView.Table != null
				&& DataView.Table.Rows[0] != null )
			{
				return (string) DataView.Table.Rows[0]["urlname"] ;
			}
			return null ;
		}

	}
}
