/*
 * Builds a read-only detail view of one logged action and its child entries. GetAdminInfo loads
 * the action and its direct children into the shared actions array, and BuildTree and setnodedata
 * turn that array into tree nodes, so each load must run before the tree is built from it. The
 * tree's event handlers load a node's children on demand, using the action ID stored in each node.
 * While nodes are built, errors and warnings are collected into lists, and an HTML fragment with
 * exception details is kept in per-request storage. ActionDetailTable places the tree, user, id
 * and time span into a form table, and adsFormTable is a date-range search form with client-side
 * checks.
 */
using System;
using System.Text;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Globalization;
using System.Collections;


using LanmeFen;
using LanmeFen.DataBase;
using LanmeFen.UI;
using LanmeFen.UI.Fliplist;
using LanmeFen.UI.FormTable;
using LanmeFen.WVH;
using Minonex.WVH;
using Minonex.CP.Lib;

using Microsoft.Web.UI.WebControls;
using TreeView = Microsoft.Web.UI.WebControls.TreeView;
using TreeNode = Microsoft.Web.UI.WebControls.TreeNode;
using ActionLogLevel = LanmeFen.Backend.LogLevel;
namespace Minonex.CP.common.widgets.actionlog
{
	public class ActionLogCommonX
	{
		/// <summary>
		/// Looks up the localized text for a key; used both for message ids and for every argument
		/// in Format.
		/// </summary>
		static string _( string str )
		{
			return LanmeFen.UI.I18N.GlobalStrings.GetString( str ) ;
		}

		/// <summary>
		/// When true, expanding the root node (index "0") while it is marked expanded drops its
		/// children so they are loaded again.
		/// </summary>
		public static bool RecreateFirstLevel = false ;
		public ActionLogEntryData[] actions ;
		public ArrayList warnings ;
		public ArrayList failures ;

		~ActionLogCommonX( )
		{
			actions = null ;
			warnings = null ;
			failures = null ;
		}

		/// <summary>
		/// Description has the form "pattern;arg1;arg2"; the pattern and each argument are
		/// translated, then the arguments fill {0}, {1} and so on. For "K;a;b", the translation of
		/// K gets {0} = the translation of a and {1} = the translation of b.
		/// </summary>
		public string Format( string Description )
		{
			ArrayList Args = new ArrayList( ) ;
			string pattern = Description ;
			string args = "" ;
			int pos = Description.IndexOf( ";" ) ;
			if( pos != -1 )
			{
				pattern = Description.Substring( 0, pos ) ;
				args = Description.Substring( pos + 1 ) ;
				foreach( string str in args.Split( ';' ) )
				{
					Args.Add( _( str ) ) ;
				}
			}

			// A description such as ";x" has an empty pattern and yields "" even though it has
			// arguments.
			if( pattern == "" )
			{
				return "" ;
			}

			pattern = _( pattern ) ;

			if( Args.Count == 0 )
			{
				return pattern ;
			}

			try
			{
				pattern = String.Format( pattern, Args.ToArray( ) ) ;
			}
			catch( FormatException )
			{
				// If the pattern has braces that do not match the arguments, the arguments are
				// appended instead: pattern "P" with args a and b gives "P  a b".
				string recovery = "" ;
				foreach( string str in Args )
				{
					recovery += " " ;
					recovery += str ;
				}
				pattern = String.Format( "{0} {1}", pattern, recovery ) ;
			}

			return pattern ;
		}

		/// <summary>
		/// Replaces actions with every entry whose ID or ParentID equals actionid, in the current
		/// culture or with no locale, sorted by ascending ID.
		/// </summary>
		private void GetAdminInfo( int actionid )
		{

			try
			{
				SearchObject search = new SearchObject( );

				IProvEngineConn pe = ConnectionManager.CurrentProvEngine() ;
				search.AddComparison(
					new CompositeComparison(
						new Comparison[] {
							new Comparison( "ID", actionid ),
							new Comparison( "ParentID", actionid )
						}, CompositeComparison.ComparisonType.Disjunction
					)
				) ;

				CompositeComparison cc = new CompositeComparison(
				new Comparison( "Locale", Globals.CurrentCulture.Name ),
				new Comparison( "Locale", null )) ;
				// Makes the two Locale comparisons alternatives rather than both required.
				cc.disjunction = true ;

				search.AddComparison( cc ) ;
				search.OrderBy.Add( new SearchOrder( "ID", true ) );
				actions = pe.GetActionLogList(search).entries ;
			}
			catch( Exception e )
			{
				throw e;
			}
		}

		public TreeView CreateLogTree( int actionid )
		{
			string activeStyle = @"background-color:white;padding:3px;padding-left:8px;padding-right:8px;cursor:default; FONT-SIZE: 9pt; COLOR: blue; FONT-FAMILY: verdana; TEXT-DECORATION: none;font-weight: normal;";


			GetAdminInfo( actionid ) ;
			TreeView tv = new TreeView( ) ;

			tv.Nodes.Clear( ) ;
			TreeNode node = new TreeNode( ) ;
			// The lists are reset here because setnodedata appends to them for every error or
			// warning node it builds.
			warnings = new ArrayList( ) ;
			failures = new ArrayList( ) ;

			// Level 1 lets the parentless entry fill the root node itself.
			BuildTree(node, actionid, 1) ;
			tv.Nodes.Add( node ) ;
			tv.AutoPostBack = true ;
			tv.Expand += new ClickEventHandler( LogTree_Expand ) ;
			tv.Collapse += new ClickEventHandler( LogTree_Collapse ) ; 
			tv.SelectedIndexChange += new SelectEventHandler( LogTree_Selected ); 
			tv.HoverStyle = new CssCollection (activeStyle);
			tv.SelectedStyle = new CssCollection (activeStyle);
			tv.DefaultStyle = new CssCollection (activeStyle);
			html = new Html( );
			// Stores the details fragment in request storage so the static tmpfunction can return
			// it later in the same request.
			html = tmpfunctionXX( );
			return tv;
		}

		/// <summary>
		/// NodeData holds the action ID written by setnodedata. Children are loaded only when the
		/// node has none, so selecting the node again adds no duplicates.
		/// </summary>
		public void LogTree_Selected( object sender, TreeViewSelectEventArgs e )
		{
			TreeView t = (( TreeView ) sender);
			TreeNode n = t.GetNodeFromIndex( e.NewNode );
			int pid = int.Parse( n.NodeData );
			if( n.Nodes.Count == 0 )
			{
				GetAdminInfo( pid ) ;
				BuildTree( n, pid, 2 ) ;
				if( n.Nodes.Count > 0 )
				{
					n.Expanded = true ;
				}
			}
		}

		public void LogTree_Expand( object sender, TreeViewClickEventArgs e )
		{
			try
			{
				// e.Node is parsed as an index into the top-level nodes. Any exception in this
				// handler is swallowed, leaving the tree unchanged.
				TreeNode n = (( TreeView ) sender).Nodes[ int.Parse( e.Node ) ] ;
				if( RecreateFirstLevel && e.Node == "0" && n.Expanded == true )
				{
					n.Nodes.Clear( ) ;
				}

				if( n.Nodes.Count == 0 )
				{
					int pid = int.Parse( n.NodeData ) ;
					GetAdminInfo( pid ) ;
					BuildTree( n, pid, 2 ) ;
				}
			}
			catch
			{}
		}

		public void LogTree_Collapse( object sender, TreeViewClickEventArgs e )
		{
		}

		/// <summary>
		/// Reads the actions array as last loaded; level 2 means the node already exists and only
		/// its children are added.
		/// </summary>
		private void BuildTree( TreeNode node, int actionid, int level )
		{
			if (level == 1)
			{
				// Marks the root as expandable before it has any children.
				node.Expandable = ExpandableValue.CheckOnce;
			}
			 
			foreach( ActionLogEntryData action in actions )
			{
				// At level 1 the loop stops at the first parentless entry, so only children that
				// come before it in ID order are attached. At level 2 parentless entries are
				// skipped.
				if( action.ParentID == null && level != 2 )
				{
					setnodedata( action, node, level ) ;
					return ;
				}
	
				if( action.ParentID != null && action.ParentID.ID == actionid )
				{
					TreeNode n = new TreeNode() ;
					node.Nodes.Add( n ) ;
					setnodedata( action, n, level )	;
					if( n.Nodes.Count > 0 )
					{
						node.Expanded = true ;
					}
				}
			}
			return ;

		}

        

		/// <summary>
		/// Fills a node with text, an icon and the action ID. Error and warning entries are also
		/// recorded in failures and warnings.
		/// </summary>
		private void setnodedata( ActionLogEntryData action, TreeNode node, int level )
		{
			string imgpath = "";

			if( action == null )
			{
				throw new Exception( _("MSGID_77A5563") ) ;
			}

			DateTime t = action.StartTime;
			// The client offset is in minutes and is subtracted: an offset of 120 shifts the time
			// by -2 hours.
			t = t.AddHours( Globals.ClientTimezoneOffset( ) / (double)-60 );

			// Round-tripping through a current-culture string drops the fractional seconds.
			DateTime st = DateTime.Parse( t.ToString(),
				System.Globalization.CultureInfo.CurrentCulture );

			string msg = Format( action.Description );
			// Messages longer than 80 characters are cut to 67 characters plus "...", so a
			// 100-character message becomes 70 characters.
			if( msg.Length > 80 )
			{
				int i = 1;
				msg = msg.Substring( 0, 72 - (i*5) ) + "..." ;
			}

			string prefix = "";
			// A log level not listed here leaves the node with no icon and no prefix.
			switch( action.LogLevel )
			{
				case (int)ActionLogLevel.Error :
					imgpath = "../../images/redball_small.gif";
					prefix = String.Format( "<b>{0}:</b> ", _("MSGID_1172") ) ;
					this.failures.Add( prefix + msg ) ;
					break;
				case (int)ActionLogLevel.Info :
					imgpath = "../../images/greenball_small.gif";
					prefix = String.Format( "<b>{0}:</b> ", _("MSGID_1E8377D5") ) ;
					break;
				case (int)ActionLogLevel.Warning :
					imgpath = "../../images/yellowball_small.gif";
					prefix = String.Format( "<b>{0}:</b> ", _("MSGID_1B71E5C") ) ;
					this.warnings.Add( prefix + msg ) ;
					break;
				case (int)ActionLogLevel.Verbose :
					imgpath = "../../images/blueball_small.gif";
					prefix = String.Format( "<b>{0}:</b> ", _("MSGID_1440AC3A") ) ;
					break;
				case (int)ActionLogLevel.Debug :
					imgpath = "../../images/purball_small.gif";
					prefix = String.Format( "<b>{0}:</b> ", _("MSGID_26458373") ) ;
					break;
			}

			node.Text = prefix + msg + " (" + st.ToShortTimeString( ) + ")" ;
			// The event handlers parse this value back with int.Parse to load the children.
			node.NodeData = action.ID.ID.ToString( );
			node.ImageUrl = imgpath ;
		}

		/// <summary>
		/// Defaults to true when the login data has no entry.
		/// </summary>
		public static bool DisplayIDColumn
		{
			get
			{
				Object curValue = Globals.LoginLevelData[ "DisplayIDColumn" ];
				if( curValue == null )
					return true;
				else
					return ( bool ) curValue;
			}
		}

		/// <summary>
		/// Per-request slot; it returns null if nothing was stored during the current request.
		/// </summary>
		private static Html html
		{
			get
			{
				return ( Html ) HttpContext.Current.Items[ "ActionLogCommonX.html" ] ;
			}
			set
			{
				HttpContext.Current.Items[ "ActionLogCommonX.html" ] = value ;
			}
		}

		public static Html tmpfunction( )
		{
			return html;
		}


		/// <summary>
		/// Works on actions[0]. A stored exception is deserialized and shown as an error table; if
		/// that step fails, the table is silently left out. When stack traces are enabled, Input,
		/// Output and Exception are HTML-encoded, with each newline turned into a line break. Any
		/// other failure, such as an empty array, returns whatever was built so far.
		/// </summary>
		private Html tmpfunctionXX( )
		{
			Html ans = new Html( ) ;
			try
			{
				if( actions[ 0 ].Exception != null )
				{
					try
					{
						object obj = MinonexFormatter.Deserialize( actions[ 0 ].Exception ) ;
						ExceptionDetails c = obj as ExceptionDetails ;
						if( c == null )
						{
							throw new Exception( _("MSGID_3035E302") ) ;
						}

						ErrorHandler eh = new ErrorHandler(
							 Severity.Error
							,_("MSGID_7EA8ED")
							,new SDPException( c )
						);

						LanmeFen.UI.HtmlStringTable t = new LanmeFen.UI.HtmlStringTable();
						t.body_cell_class = "class=error";
						t.Title  = _("MSGID_7EA8ED");
						t.AddRow( eh.getMessage() );
						ans += "<br>\n" ;
						ans += t ;
					}
					catch
					{}
				}

				if( ErrorHandler.ShowStraceTrace() )
				{
					ans += @"<br>Stack Trace :
";

					if( actions[ 0 ].Input != null )
					{
						ans += @"<h2>Input</h2
";
						ans += @"<pre>
";
						ans += HtmlUtil.Encode( actions[ 0 ].Input ).Replace( "\n", "<br>\n" ) ;
						ans += @"</pre>
";
					}

					if( actions[ 0 ].Output != null )
					{
						ans += @"<h2>Output</h2
";
						ans += @"<pre>
";
						ans += HtmlUtil.Encode( actions[ 0 ].Output ).Replace( "\n", "<br>\n" ) ;
						ans += @"</pre>
";
					}

					if( actions[ 0 ].Exception != null )
					{
						ans += @"<h2>Exception</h2
";
						ans += @"<pre>
";
						ans += HtmlUtil.Encode( actions[ 0 ].Exception ).Replace( "\n", "<br>\n" ) ;
						ans += @"</pre>
";
					}
				}
			}
			catch
			{}

			return ans ;
		}

        

		/// <summary>
		/// Reorders "d-m-y" into "y-m-d", replacing any "0" part with today's value. For example,
		/// "0-3-2020" becomes "2020-3-" followed by today's day. Input with fewer than three parts
		/// throws.
		/// </summary>
		public string parsedate( string strdate )
		{
			string tmpstr = "" ;
			string[] ssplit = strdate.Split( '-' ) ;

			if( ssplit[ 2 ] == "0" )
			{
				tmpstr = tmpstr + DateTime.Now.Year ;
			}
			else
			{
				tmpstr = tmpstr + ssplit[ 2 ] ;
			}

			if( ssplit[ 1 ] == "0" )
			{
				tmpstr = tmpstr + "-" + DateTime.Now.Month ;
			}
			else
			{
				tmpstr = tmpstr + "-" + ssplit[ 1 ] ;
			}

			if( ssplit[ 0 ] == "0" )
			{
				tmpstr = tmpstr + "-" + DateTime.Now.Day ;
			}
			else
			{
				tmpstr = tmpstr + "-" + ssplit[ 0 ] ;
			}

			return tmpstr ;
		}

		public static ActionDetailFormTable ActionDetailTable(
			  int actionid
			)
		{
			ActionDetailFormTable ft = new ActionDetailFormTable( ) ;

			ft.Mode = FormTableMode.ReadOnly ;
			ft.HasButtons = false ;

			// Create a row for the tree view
			CustomControlRow row = new CustomControlRow( 5 ) ;

			// Create the log tree view and build the results tree
			ActionLogCommonX aloc = new ActionLogCommonX( ) ;
			// The tree must be created first, because CreateLogTree fills aloc.actions, which the
			// lines below read.
			row.Add( aloc.CreateLogTree( actionid ) ) ;

			// The latest description is taken from the last entry in ID order and falls back to a
			// default message when empty.
			ft.LatestActionDescription=aloc.actions[aloc.actions.Length - 1].Description;

			if( ft.LatestActionDescription == null || ft.LatestActionDescription == "" )
			{
				ft.LatestActionDescription=_("MSGID_746");
			}
			else
			{
				ft.LatestActionDescription=aloc.Format( ft.LatestActionDescription );
			}

			// Format Start and End Time
			DateTime dt = aloc.actions[0].StartTime;
			DateTime et = aloc.actions[0].EndTime;
			dt = dt.AddHours( Globals.ClientTimezoneOffset( ) / (double)-60 );
			// Year 1 is DateTime's default value, which means no end time is set. In that case
			// only the start time is shown.
			if (et.Year != 1)
			{ // this the .NET way of check if a date is set or not
				et = et.AddHours( Globals.ClientTimezoneOffset( ) / (double)-60 );
			}

			DateTime s = System.DateTime.Parse( dt.ToString(),
				System.Globalization.CultureInfo.CurrentCulture );

			string str = null;
			if (et.Year == 1)
			{
				str = s.ToString( );
			}
			else
			{
				DateTime e = System.DateTime.Parse( et.ToString(),
					System.Globalization.CultureInfo.CurrentCulture );
				str = s.ToString( ) + " - " + e.ToString( );
			}

			ft.Title = _( "MSGID_426A399" ) ;
			ft.Rows.Add( new SubtitleRow( _("MSGID_D33C506") ) );
			ft.Rows.Add( new TextBoxRow( "id",_("MSGID_414") ) );
			ft.Rows.Add( new TextBoxRow( "user",_("MSGID_309") ) );
			ft.Rows.Add( new TextBoxRow( "duration",_("MSGID_1764DEAC") ) );
			ft.Rows.Add( new SubtitleRow( _("MSGID_36C4987F") ) );
			ft.Rows.Add( row ) ;

			// These keys match the row names "id", "user" and "duration" added above.
			SortedList vals = new SortedList( ) ;
			vals.Add( "user", aloc.actions[ 0 ].UserName ) ;
			vals.Add( "id", aloc.actions[ 0 ].ID.ID.ToString( ) ) ;
			vals.Add( "duration", str ) ;

			ft.SetFormProperties( vals ) ;

			return ft ;
		}
	}

	/// <summary>
	/// Title row spanning five columns, the same width as the tree's CustomControlRow(5); a help
	/// control is added only when Help is set.
	/// </summary>
	public class ActionDetailFormTable : FormTable
	{
		public string LatestActionDescription ;
		protected override TableRow RenderTitleRow()
		{
			TitleTableRow tr = new TitleTableRow();
			tr.Text = Title;
			tr.ColumnSpan = 5;
			if (this.Help != null)
				tr.HelpControl = this.CreateHelpControl();
			return tr;
		}
	}

	/// <summary>
	/// On init, sets the search title, edit mode and buttons, and attaches client-side checks to
	/// the search button. The checks reject any of form elements 1–6 left at '0'. They then build
	/// the From date from elements 3, 1 and 2 (year, month, day) and the To date from elements 6, 4
	/// and 5. The search is blocked if To is earlier than From.
	/// </summary>
	class adsFormTable : FormTable
	{
		protected override void OnInit(EventArgs e)
		{
			Title = @_("MSGID_391");
			Mode = FormTableMode.Edit;

			Button b1=AddButton( "search", @_("MSGID_534"), true );
			
			// do the javascript for the validation
			string onclick_string="javascript: if(document.forms[0].elements[1].value=='0' ";
			onclick_string+="||document.forms[0].elements[2].value=='0' ";
			onclick_string+="||document.forms[0].elements[3].value=='0' ";
			onclick_string+="||document.forms[0].elements[4].value=='0' ";
			onclick_string+="||document.forms[0].elements[5].value=='0' ";
			onclick_string+="||document.forms[0].elements[6].value=='0')  {{alert('please select valid date'); return false;}}";
			onclick_string+=" var d1=new Date(parseInt(document.forms[0].elements[3].value),parseInt(document.forms[0].elements[1].value),parseInt(document.forms[0].elements[2].value),0,0,0); ";
			onclick_string+="var d2=new Date(parseInt(document.forms[0].elements[6].value),parseInt(document.forms[0].elements[4].value),parseInt(document.forms[0].elements[5].value),0,0,0); ";
			onclick_string+="if(d2<d1) {{alert('From date must be before To date'); return false ; }} return true;";

			b1.Attributes.Add("onclick", onclick_string );

			AddButton( "cancel", _("MSGID_395"), false );
		}
	}
}
