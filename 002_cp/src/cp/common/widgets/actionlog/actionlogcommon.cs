using System;
using System.Data;
using System.Collections;
using LanmeFen;
using Minonex.CP.Lib;
using Minonex.CP.Services;
using Minonex.CP.OL;
using LanmeFen.WVH;
using LanmeFen.UI;
using LanmeFen.UI.Fliplist;
using LanmeFen.DataBase;
using LanmeFen.UI.FormTable;
using Minonex.WVH;
using Microsoft.Web.UI.WebControls;
using Table = LanmeFen.UI.HtmlStringTable;

namespace Minonex.CP.common.widgets.actionlog
{
	/// <summary>
	/// Common helpers for displaying action log entries
	/// </summary>
	public class ActionLogCommon
	{      
		/// <summary>
		/// These fields are per thread. GetAdminInfo fills actions, and BuildTree,
		/// ActionDetailTable and tmpfunction read it later on the same thread.
		/// </summary>
		[ThreadStatic]
		public static ActionLogEntryData[] actions = null ;
		[ThreadStatic]
		public static ArrayList warnings;
		[ThreadStatic]
		public static ArrayList failures;

		private static string _(string str)
		{
			return LanmeFen.UI.I18N.GlobalStrings.GetString(str);
		}

		//function with assumption that the action is of import user group
		public static bool IsImportUser(int actionid)
		{
			try
			{
				// searchobject to hold the search comparisons
				SearchObject search = new SearchObject();

				// only one comparisons based on the actionlog id
				search.Limit = 1;
				search.AddComparison(new Comparison("RootID", actionid.ToString() ));	

				IProvEngineConn provEngine = ConnectionManager.CurrentProvEngine();

				ActionLogEntryData[] entries = 
					((IProvEngine)provEngine).GetActionLogList( search ).entries;

				// Only the first entry found is checked, and only by the start of its message id.
				if(entries[0].Description.StartsWith("MSGID_2E255C77") ||// that is call for 'Import User Task' FCM ?
				entries[0].Description.StartsWith("MSGID_2EE71387") )   // that is call for 'Import User Task' FCM ?
					return true;
				return false;
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}
		/// <summary>
		/// The description has the form "msgid;arg1;arg2". The message id and each arg are looked
		/// up through _, and the looked-up args fill {0}, {1}, and so on. With no ";" the whole
		/// text is looked up, and a null description throws.
		/// </summary>
		public static string Format(string Description)
		{
			ArrayList argsList = new ArrayList();
			string stringdesc = Description;
			string argsstring = "";

			// checks whether args are present in description part of action log
			int index = Description.IndexOf(";");

			// if args are present , retrieves the msgid 
			// and preargs are retrived from the args strings
			if( index != -1)
			{
				stringdesc = Description.Substring(0,index);
				argsstring = Description.Substring(index+1);
				String[] args = argsstring.Split(';');
				foreach (String arg in args)
				{
					argsList.Add(_(arg));
				}
			}			
								
			// An empty message id, such as a description starting with ";", gives an empty result
			// and its args are dropped.
			if(stringdesc == "") 
    			return ""; 
	
			stringdesc = _( stringdesc);
			
			//checks for the presence of arguments to format the string
			if(argsList.Count == 0)
			{	return stringdesc;}
			else
			{
				try
				{
					stringdesc = string.Format(stringdesc, argsList.ToArray());			
				}
				catch(FormatException ex)
				{
					/*In the event of adminstrator messages, the number of
					pre args will most likely not match the arguments in the msgid.
					The administrator might have chosen a completely different message
					to match up with the pre args and these messages will look garbled
					if the resource string is used as the format string */
				    argsstring = "";
					foreach(object _str in argsList)
					{
						argsstring += " ";
						argsstring += (string)_str;
					}
					// The args are appended after the text, each preceded by a space. This gives
					// "text  a b" for args a and b, with two spaces after the text.
					stringdesc = string.Format( "{0} {1}", stringdesc, argsstring);
				}
				return stringdesc;
			}
		}
 
		private static void GetAdminInfo(int actionid)
		{
			try
			{
				// searchobject to hold the search comparisons
				SearchObject search = new SearchObject();

				// only one comparisons based on the actionlog id
				search.AddComparison(new Comparison("RootID", actionid.ToString() ));	

				// add the simple comparison in 'for current locale otherwise in the
				// default locale manner'
				CompositeComparison compLocaleComparison =
					new CompositeComparison( new Comparison( "Locale", Globals.CurrentCulture.Name ),
						new Comparison("Locale", null ) );
				// Disjunction makes this an OR, matching either the current culture or entries
				// with no locale.
				compLocaleComparison.disjunction = true;
				search.AddComparison( compLocaleComparison );

				IProvEngineConn provEngine = ConnectionManager.CurrentProvEngine();

				// provide the actionlog entries for the given id
				actions = 
					((IProvEngine)provEngine).GetActionLogList( search ).entries;
			}
			catch( Exception ex )
			{
				throw ex;
			}
		}

		/// <summary>
		/// function to create 'Log tree' with active nodes
		/// </summary>
		public static TreeView CreateLogTree(int actionid)
		{
			string normalcss = 
				"background-color:white;padding:3px;padding-left:8px;padding-right:8px;cursor:default; FONT-SIZE: 9pt; COLOR: blue; FONT-FAMILY: verdana; TEXT-DECORATION: none;font-weight: normal;";

			// This must run first, because BuildTree looks up every node in actions.
			GetAdminInfo(actionid);

			// Instantiate the tree of log messages
			TreeView LogTree = new TreeView();
			LogTree.Nodes.Clear();
	
			// set the properties of tree
			LogTree.AutoPostBack = false;
			LogTree.AutoSelect = false;

			// set the ways of it to be displayed
			LogTree.HoverStyle = new CssCollection(normalcss);
			LogTree.SelectedStyle = new CssCollection(normalcss);
			LogTree.DefaultStyle = new CssCollection(normalcss);
	
			TreeNode parentNode = new TreeNode();
			int indent = 1;//level no. indicator for accessing actions
			// These are reset per tree, so they hold only this task's failures and warnings.
			warnings = new ArrayList();
			failures = new ArrayList();
			BuildTree( parentNode,actionid,ref indent);
			LogTree.Nodes.Add(parentNode);
			return LogTree;
		}

		/// <summary>
		/// This builds the node for actionid, then recurses into every entry whose ParentID is
		/// actionid. The entry must be in actions, or the call throws.
		/// </summary>
		private static void BuildTree(TreeNode node,int actionid,ref int indent)
		{
			string imagefile="";//stores the image to be displayed in front of every node
			ActionLogEntryData currentAction =  null;//stores the action of the node
			
			//parent node will always be expanded as it requires no user intervention
			node.Expanded = true;

			// retreive the action corresponding to the action id
			foreach(ActionLogEntryData item in actions)
			{
				if(item.ID.ID == actionid)
				{
					currentAction = item;
					break;
				}
			}
			if(currentAction == null)
			{
				throw new Exception(_("MSGID_77A5563"));
			}

			//the purpose of this part is to retrieve the current time for the action
			DateTime starttime = currentAction.StartTime;
			// The offset is divided by -60.0, so it is taken in minutes. An offset of 300 moves
			// the time back 5 hours.
			starttime = starttime.AddHours(Globals.ClientTimezoneOffset()/-60.0);
			DateTime dTStartTime =DateTime.Parse(starttime.ToString(),System.Globalization.CultureInfo.CurrentCulture);
			//bugfix for Bug 49587
			
			string description = Format(currentAction.Description);
			// Descriptions over 80 characters are cut to 72-indent*5 characters plus "...". At
			// indent 1 that keeps 67 characters. At indent 3 it keeps 57, so each deeper level
			// keeps 5 fewer.
			if(description.Length>80)
			{
				description = description.Substring(0,72-indent*5);
				description += "...";
			}
			// Encoding runs after truncation, so the cut counts raw characters. The <b> prefix is
			// added afterwards and stays as markup.
			description = HtmlUtil.Encode(description);

			string desc = "";//stores the prefix for the node depending upon the loglevel
			// Level 0 entries are also collected in failures and level 2 entries in warnings.
			// Levels outside 0 to 4 get no image and no prefix.
			switch (currentAction.LogLevel)
			{
				case(0):	{
								imagefile = "../../images/redball_small.gif";
								desc = string.Format("<b>{0}:</b> ", _("MSGID_1172"));
								failures.Add(desc+description);
								break;
							}
				case(1):	{
								imagefile = "../../images/greenball_small.gif";
								desc = string.Format("<b>{0}:</b> ", _("MSGID_1E8377D5"));
								break;
							}
				case(2):	{
								imagefile = "../../images/yellowball_small.gif";
								desc = string.Format("<b>{0}:</b> ", _("MSGID_1B71E5C"));
								warnings.Add(desc+description);
								break;
							}
				case(3):	{
								imagefile = "../../images/blueball_small.gif";
								desc = string.Format("<b>{0}:</b> ", _("MSGID_1440AC3A"));
								break;
							}
				case(4):	{
								imagefile = "../../images/purball_small.gif";
								desc = string.Format("<b>{0}:</b> ", _("MSGID_26458373"));
								break;
							}
			}
			node.Text = desc + description + " (" + dTStartTime.ToShortTimeString() + ")";
			
			node.ImageUrl = imagefile;
			
			// Children are built one level deeper. The decrement afterwards gives siblings the
			// same indent.
			indent++;
			foreach(ActionLogEntryData item in actions)
			{
				// Entries without a parent, such as the root, are skipped here.
				if(item.ParentID != null && item.ParentID.ID == actionid)
				{
					TreeNode tempnode = new TreeNode();
					BuildTree(tempnode,item.ID.ID,ref indent);
					node.Nodes.Add(tempnode);
				}
			}

			indent--;
			
			return;
		}

		/// <summary>
		/// function to create the table in which the tree will be palced
		/// it will have the details of the task
		/// </summary>
		/// <param name="actionid">the task for which the detail is required</param>
		/// <returns>returns a form table with the current details</returns>
		public static ActionDetailFormTable ActionDetailTable(int actionid)
		{
			ActionDetailFormTable actiondetailtable =new ActionDetailFormTable();
			actiondetailtable.Mode = LanmeFen.UI.FormTable.FormTableMode.DISPLAY;
			actiondetailtable.HasButtons = false;

			//we are going to create a row with the tree object
			CustomControlRow customrow = new CustomControlRow(CustomControlRowMode.KeyedStacked);
			customrow.Add(CreateLogTree(actionid));

			//set the "latest action description"
			actiondetailtable.LatestActionDescription = actions[actions.Length-1].Description;
			if(actiondetailtable.LatestActionDescription == null || 
				actiondetailtable.LatestActionDescription == "")
				actiondetailtable.LatestActionDescription = _("MSGID_746");
			else
				actiondetailtable.LatestActionDescription = Format(actiondetailtable.LatestActionDescription);

			//the purpose of this part is to retrieve the time/duration for the action
			DateTime starttime = actions[0].StartTime;
			DateTime endtime = actions[0].EndTime;

			// bug 46808
			starttime = starttime.AddHours(Globals.ClientTimezoneOffset()/-60.0);
			// Year 1 is the default DateTime and means the task has no end time yet. Shifting that
			// value back by a positive offset would throw, so it is left as is.
			if(endtime.Year != 1)
				endtime = endtime.AddHours(Globals.ClientTimezoneOffset()/-60.0);
			DateTime starttime_=DateTime.Parse(starttime.ToString(),System.Globalization.CultureInfo.CurrentCulture);
	
			//are we running?
			string duration = null;
			
			if(endtime.Year == 1)
				duration = starttime_.ToString();
			else
			{
				DateTime endtime_ =DateTime.Parse(endtime.ToString(),System.Globalization.CultureInfo.CurrentCulture);
				duration = starttime_.ToString() + " - " + endtime_.ToString();
			}

			actiondetailtable.Title = _("MSGID_426A399");
			//now we add all the rows
			actiondetailtable.Rows.Add( new SubtitleRow(_("MSGID_D33C506")));
			actiondetailtable.Rows.Add(  new TextBoxRow("id", _("MSGID_414")));
			actiondetailtable.Rows.Add(  new TextBoxRow("user", _("MSGID_309")));
			actiondetailtable.Rows.Add(  new TextBoxRow("duration", _("MSGID_1764DEAC")));
			actiondetailtable.Rows.Add( new SubtitleRow(_("MSGID_36C4987F")));
			actiondetailtable.Rows.Add( customrow);

			
			//sets the values for the table
			SortedList values = new SortedList();
			// These keys must match the TextBoxRow names added above.
			values.Add("user", actions[0].UserName);
			values.Add("id",actions[0].ID.ID.ToString());
			values.Add("duration",duration);
			actiondetailtable.SetFormProperties(values);

			return actiondetailtable;
		}

		/// <summary>
		/// This reads the flag stored by ActionLogFliplist.OnInit and is true when nothing has been
		/// stored.
		/// </summary>
		public static bool DisplayIDColumn
		{
			get
			{
				bool displayCol = true;
				object o = Minonex.CP.Lib.Globals.LoginLevelData["DisplayIDColumn"];
				if (o != null)
				{
					displayCol = (bool) o;
				}
				return displayCol;
			}
		}

		public static Html tmpfunction()
		{
			Html p = new Html();
			if (actions[0].Exception != null)
			{
				try
				{
					Object obj = MinonexFormatter.Deserialize(actions[0].Exception);
					ExceptionDetails details = obj as ExceptionDetails;
					if (details == null)
					{
						// This throw is caught below, so it only leaves out the error table.
						throw new Exception(_("MSGID_3035E302"));
					}
					ErrorHandler handler = new ErrorHandler(LanmeFen.UI.Severity.EXCEPTION, _("MSGID_7EA8ED"), new SDPException(details));
					Table t = new Table();
                    t.body_cell_class = "class=error";
					t.Title = _("MSGID_7EA8ED");
					t.AddRow(handler.getMessage());
					p += "<br>\n";
					p += t;
				}
				catch (Exception e)
				{ }
			}

			// Input, output and exception text are HTML-encoded, with newlines shown as <br>.
			if (ErrorHandler.ShowStraceTrace())
			{
				p += "<br>Stack Trace :\n";
				if (actions[0].Input != null)
				{
					p += "<h2>Input</h2>\n";
					p += "<pre>\n";
					p += HtmlUtil.Encode(actions[0].Input).Replace("\n", "<br>\n");
					p += "</pre>\n";
				}
				if (actions[0].Output != null)
				{
					p += "<h2>Output</h2>\n";
					p += "<pre>\n";
					p += HtmlUtil.Encode(actions[0].Output).Replace("\n", "<br>\n");
					p += "</pre>\n";
				}
				if (actions[0].Exception != null)
				{
					p += "<h2>Exception</h2>\n";
					p += "<pre>\n";
					p += HtmlUtil.Encode(actions[0].Exception).Replace("\n", "<br>\n");
					p += "</pre>\n";
				}

			}

			return p;
	
		}

		/// <summary>
		/// Input is day-month-year and output is year-month-day. A "0" part takes today's value, so
		/// "7-3-0" gives the current year followed by "-3-7". Fewer than three parts throws.
		/// </summary>
		public static string parsedate(string strdate)
		{
			string tmpstr = "";
			string[] parsedstring = strdate.Split('-');

			if(parsedstring[2] == "0")
				tmpstr+= DateTime.Now.Year;
			else
				tmpstr += parsedstring[2];
			if(parsedstring[1] == "0")
				tmpstr+= "-"+ DateTime.Now.Month;
			else
				tmpstr += "-"+parsedstring[1];
			if(parsedstring[0] == "0") 
				tmpstr+= "-" + DateTime.Now.Day;
			else
				tmpstr += "-"+ parsedstring[0];

			return tmpstr;
		}
	}	
}
