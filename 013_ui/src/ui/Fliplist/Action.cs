/*
 * Extends ActionLink with predefined row actions and a suspend/resume action. For the
 * SuspendResume type, a boolean column of the row decides both the label shown and the suffix
 * added to the postback argument, so one button toggles between two commands. The static
 * properties build a fresh instance on each read.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using LanmeFen.UI.I18N;

namespace LanmeFen.UI.Fliplist
{
	/// <summary>
	/// This is a first draft of the new Action class.
	/// It should implement all new attributs of the
	/// new implementation of Action Bar.
	/// </summary>
    public class Action : ActionLink
    {
        /// <summary>
        /// Names the boolean row column read for SuspendResume actions; its value must be a bool,
        /// because the casts below throw otherwise, DBNull included.
        /// </summary>
        public String SuspendDataField;
        public String SuspendString;
        /// <summary>
        /// Stored in the base Text, so setting either one changes both.
        /// </summary>
        public String ResumeString
        {
            get
            {
                return Text;
            }
            set
            {
                Text = value;
            }
        }

        #region c'tors

        /// <summary>
        /// Always hands ActionType.Custom to the base, whatever the action does.
        /// </summary>
        public Action( string enableDisplayField, string name, string text, string image )
            : base( enableDisplayField, ActionType.Custom, "" )
        {
            Init( name, text );
            InitResumeStrings();
        }

        public Action( string name, string text, string image )
            : this( null, name, text, "" )
		{
		}

        public Action( string enableDisplayField, ActionType actionType )
			: base( enableDisplayField, actionType, "" )
        {
            InitResumeStrings();
        }
        
        public Action( ActionType actionType )
			: this( null, actionType )
		{
		}

        /// <summary>The empty action: an actions column that offers nothing on its rows.</summary>
        public static Action NoAction
        {
            // Each read creates a new instance, so a caller may change it without affecting the
            // others.
            get { return new Action( "", "", "" ); }
        }

        /// <summary>The predefined overview action.</summary>
        public static Action View
        {
            get { return new Action( ActionType.View ); }
        }

        /// <summary>The predefined edit action.</summary>
        public static Action Edit
        {
            get { return new Action( ActionType.Edit ); }
        }

        /// <summary>The predefined delete action.</summary>
        public static Action Delete
        {
            get { return new Action( ActionType.Delete ); }
        }

        /// <summary>
        /// Setting validatable makes ABRadioButton run Page.Validate before it raises Command for
        /// this action.
        /// </summary>
        public Action( ActionType actionType, bool validatable)
            : this(actionType)
        {
            this.CausesValidation = validatable;
        }

        /// <summary>
        /// The chained constructor has already set the default strings, and the given strings
        /// overwrite them; any other type throws before anything is stored.
        /// </summary>
        public Action(string enableDisplayField, string suspendDisplayField, 
            ActionType actionType,  string suspendStr, string resumeStr )
            : this( enableDisplayField, actionType )
        {
            if (actionType != ActionType.SuspendResume) 
            {
                throw new Exception( "Invalid action type. Should be of type SuspendResume." );
            }
            this.SuspendDataField = suspendDisplayField;
            this.SuspendString = suspendStr;
            this.ResumeString = resumeStr;
        }

        public Action( string suspendDisplayField, 
            ActionType actionType,  string suspendStr, string resumeStr )
            : this( null, suspendDisplayField, actionType, suspendStr, resumeStr )
        {
        }

        #endregion

        /// <summary>
        /// Only SuspendResume actions get default texts, taken from ActionLink._ with fixed keys.
        /// </summary>
        protected void InitResumeStrings()
        {
            if (this.ActionType == ActionType.SuspendResume ) 
            {
                ResumeString = ActionLink._( "MSGID_EE6B" );
                SuspendString = ActionLink._( "MSGID_552" );
            }
        }
		#region RenderValue

		/// <summary>
		/// For SuspendResume, a suspended row turns ActionID flip into flip?suspend and a running
		/// row into flip?resume; ABRadioButton cuts the suffix off again to find this action, while
		/// the handler sees the full argument. NavigateUrl becomes a javascript: postback link
		/// aimed at the command handler, so ToolbarItem must be a Control placed on a page.
		/// </summary>
		public override string RenderJavascriptValue( Control commandHandler, 
			string val, System.Data.DataRowView datarowview )
		{
			string actionID = this.ActionID;
			if( this.ActionType == ActionType.SuspendResume )
			{
				bool isSuspended = (bool) datarowview[ this.SuspendDataField ];
				actionID += isSuspended ? "?suspend" : "?resume";
			}
            Control ctl = this.ToolbarItem as Control;
            NavigateUrl = ctl.Page.ClientScript.GetPostBackClientHyperlink(commandHandler, actionID);
			return base.RenderJavascriptValue( commandHandler, val, datarowview );
		}

        /// <summary>
        /// Actions other than suspend/resume use the base text; otherwise a suspended row shows
        /// SuspendString and a running row shows ResumeString.
        /// </summary>
        public override String GetAlternateText(System.Data.DataRowView datarowview)
        {
            if (this.ActionType != ActionType.SuspendResume) 
            {
                return base.GetAlternateText( datarowview );
            }
            bool isSuspended = (bool)datarowview[ this.SuspendDataField ];
            if( isSuspended )
            {
                return SuspendString;
            }
            else
            {
                return ResumeString;
            }

        }


		#endregion

    }
}
