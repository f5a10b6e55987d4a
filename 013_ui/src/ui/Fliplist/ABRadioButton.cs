/*
 * Renders one radio button per grid row, which selects that row for the buttons of an actions
 * column. Data binding stores the row and its key value. Pre-render turns each action's client
 * value into a list, keeps it in view state, and adds a page-level JavaScript array entry that
 * pairs the radio's client ID with that list, along with one shared script. Clicking the radio
 * runs that script, which enables, disables, retargets and relabels the action buttons for the
 * row. An action's postback then reaches RaisePostBackEvent, which validates when the action asks
 * for it and raises Command.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.Web.UI.WebControls;

namespace LanmeFen.UI.Fliplist
{
	internal class ABRadioButton : WebControl, IPostBackEventHandler
	{
		/// <summary>
		/// Supplies the actions to render and DataField, the row column that is read as the command
		/// argument.
		/// </summary>
		protected ActionsColumn _actionBarColumn;
        /// <summary>
        /// Set only during data binding and not saved in view state, so on requests without binding
        /// it stays null and pre-render reuses the stored ActionValues.
        /// </summary>
        private DataRowView _dataRowView;

        /// <summary>
        /// Used as the input's name attribute; radios that share it form one browser group, so only
        /// one row can be selected at a time.
        /// </summary>
        String _columnId = "radiogroup";

        /// <summary>
        /// Copied onto every action before that action renders its client value.
        /// </summary>
        public bool EncodeUrl = true;

        public ABRadioButton(ActionsColumn col)
		{
			_actionBarColumn = col;
			this.EnableViewState = true;
		}

        public String ColumnId
        {
            get { return _columnId; }
            set { _columnId = value; }
        }

		protected override void OnPreRender(EventArgs e)
		{
			if( _dataRowView != null )
			{
                this.ActionValues = this.prepareActionValues();
			}
			base.OnPreRender(e);

            // Register the client script block
              if (!Page.ClientScript.IsClientScriptBlockRegistered("fliplist_actions_handler")) {
                    // Registering under one key emits the shared script once, however many rows
                    // there are; the script text carries its own script tags because this overload
                    // adds none.
                    Page.ClientScript.RegisterClientScriptBlock(GetType(), "fliplist_actions_handler", ClientScript);
            }

            // Each radio adds one element to fliplist_record_actions_list, e.g. ClientID
            // g_ctl02_rb with values a, b gives new Array('g_ctl02_rb', new Array(a, b)); a null
            // ActionValues formats as empty and gives an empty inner array.
            String record_actions_cmd =
                  String.Format( "new Array('{0}', new Array({1}))",
                                 this.ClientID, this.ActionValues );
            Page.ClientScript.RegisterArrayDeclaration("fliplist_record_actions_list", record_actions_cmd);
		}

        /// <summary>
        /// Joins the client values of all actions with a comma and a space, e.g. three actions give
        /// v1, v2, v3 and no actions give an empty string. Passing this control as the command
        /// handler makes each action post back to this radio's RaisePostBackEvent. It runs only
        /// after data binding has set the row, and with it CommandArgument.
        /// </summary>
        protected String prepareActionValues()
        {
            string arg = this.CommandArgument.ToString();
            string actionValues = "";
            foreach( IAction actColumn in _actionBarColumn.Actions )
            {
                actColumn.EncodeUrl = this.EncodeUrl;

                if( actionValues != "" )
                {
                    actionValues += ", ";
                }
                actionValues += actColumn.RenderJavascriptValue( this, arg, _dataRowView );
            }

            return actionValues;
        }

        /// <summary>
        /// Kept in view state so the list survives postbacks that skip data binding.
        /// </summary>
        protected String ActionValues
        {
            get
            {
                return (String)this.ViewState[ "ActionValues" ];
            }
            set
            {
                this.ViewState[ "ActionValues" ] = value;
            }
        }

		protected override void Render(HtmlTextWriter writer)
		{
            writer.AddAttribute( HtmlTextWriterAttribute.Id, this.ClientID );
			writer.AddAttribute( HtmlTextWriterAttribute.Type, "radio" );
			// The final true HTML-encodes the group name.
			writer.AddAttribute( HtmlTextWriterAttribute.Name, this.ColumnId, true );
			// The ClientID passed here matches the first element of this radio's array entry,
			// which the script uses for its lookup.
			writer.AddAttribute( HtmlTextWriterAttribute.Onclick,
                                 String.Format( "javascript:fliplist_action_selection_changed('{0}')", this.ClientID ) );
            writer.RenderBeginTag( HtmlTextWriterTag.Input );
			writer.RenderEndTag();
		}

        protected override void OnDataBinding(EventArgs e)
		{
            // The direct cast requires the radio to sit inside a DataGrid item; any other non-null
            // naming container throws InvalidCastException.
            DataGridItem item = (DataGridItem) this.NamingContainer;

            // Items without data, such as headers and footers, are skipped, which leaves the row
            // and the argument unset.
            if (item == null || item.DataItem == null) {
                return;
            }

            _dataRowView = (DataRowView) item.DataItem;
			CommandArgument = _dataRowView[ _actionBarColumn.DataField ];
		}

        /// <summary>
        /// Each action value the script reads is an array of button id, enabled flag, URL and
        /// optional text. The text replaces the button's label only when it is a string, and a
        /// disabled button gets an empty href.
        /// </summary>
        protected static string ClientScript
        {
            get
            {
                string script = "";

                script += "<script language=\"JavaScript\">";
                script += "function fliplist_action_selection_changed( recordid ) {\n";
                script += " var GlobalID = -1;\n";
                script += "    var record_actions = find_fliplist_record_action( recordid );\n";
                script += "    if ( record_actions == null ) return;\n";
                script += "\n";
                script += "    var i;\n";
                script += "    for ( i = 0; i < record_actions.length; i++ ) {\n";
                script += "        var actions = record_actions[i];\n";
                script += "        \n";
                script += "        var btnid      = actions[0];\n";
                script += "        var btnenabled = actions[1];\n";
                script += "        var btnurl     = actions[2];\n";
                script += "        var btntext    = actions[3];\n";
                script += "        \n";
                script += "        var btn = document.getElementById( btnid );\n";
                script += "        if ( btnenabled ) {\n";
                script += "            btn.className = \"actionBar-button-enabled\";\n";
                script += "            btn.disabled = false;\n";
                script += "            btn.href      = btnurl; \n";
                script += "        } else {\n";
                script += "            btn.className = \"actionBar-button-disabled\";\n";
                script += "            btn.disabled  = true;\n";
                script += "            btn.href      = \"\"; \n";
                script += "        }\n";
                script += "        \n";
                script += "        if ( typeof(btntext) == \"string\" ) {\n";
                script += "            btn.innerText = btntext;\n";
                script += "        }\n";
                script += "    }\n";
                script += "}\n";
                script += "\n";
                // Finds the record's action list by linear search on the client ID; an unknown ID
                // returns null, so the click changes nothing.
                script += "function find_fliplist_record_action( recordid ) {\n";
                script += "    var i;\n";
                script += "    for ( i = 0; i < fliplist_record_actions_list.length; i++ ) {\n";
                script += "        var record_actions = fliplist_record_actions_list[i];\n";
                script += "        if ( recordid == record_actions[0] ){\n";
                script += "            GlobalID = i ; \n";
                script += "            return record_actions[1];\n";
                script += "        }\n";
                script += "    }\n";
                script += "    return null;\n";
                script += "}                \n";
                script += "</script>";

                return script;
            }
        }

        public event CommandEventHandler Command;

        /// <summary>
        /// Holds the row's DataField value in view state and is passed as the argument of Command.
        /// </summary>
        public Object CommandArgument
        {
            get
            {
                return ViewState[ "CommandArgument" ];
            }
            set
            {
                ViewState[ "CommandArgument" ] = value;
            }
        }

        #region IPostBackEventHandler Members

        #region IPostBackEventHandler

        public void RaisePostBackEvent(string eventArgument)
        {
            string actionID = eventArgument;

            // The event argument is the actual action ID concatenated
            // with the original command argument

            int i = actionID.IndexOf( "?" );
            // Only a question mark after the first character splits the argument: flip?suspend
            // becomes flip, while ?x stays whole.
            if( i > 0 )
            {
                actionID = actionID.Substring( 0, i );
            }

            // An unknown ID skips validation, but Command is still raised below with the full,
            // unsplit argument as the command name.
            IAction act = _actionBarColumn.Actions.FindAction( actionID );

            if( null != act )
            {
                if( act.CausesValidation )
                {
                    // Go through all validators and mark them as
                    // dirty. This makes sure, they all get
                    // validated and we don't accidentally
                    // notice one of them being clean from a
                    // previous cycle.
                    Page.Validate();
                }
            }
            if( this is IPostBackEventHandler )
            {
                object argument = CommandArgument;
                OnCommand( new CommandEventArgs( eventArgument, argument ) );
            }
        }

        /// <summary>
        /// Does nothing when no handler is attached.
        /// </summary>
        public virtual void OnCommand(CommandEventArgs e)
        {
            if( Command != null )
            {
                Command( this, e );
            }
        }
        #endregion
        #endregion
    }
}
