/*
 * Describes one row action in a fliplist and renders it as a JavaScript array literal for each
 * data row. Constructors for non-custom action types copy an id and localized label from a shared
 * table guarded by a lock, and some types also get a localized confirmation message. The
 * confirmation message is pushed to the attached toolbar item whether it is set before or after
 * that item is assigned. RenderJavascriptValue needs ToolbarItem to be assigned first, because it
 * reads the item's ClientID.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections;
using System.Data;
using LanmeFen.UI.I18N;

namespace LanmeFen.UI.Fliplist
{
	public class ActionLink : IAction
	{
        String _text;
		/// <summary>
		/// Name of a boolean column in the row that decides whether the action is enabled; when it
		/// is null or empty the action renders as enabled.
		/// </summary>
		public String EnableDisplayField;
        /// <summary>
        /// Name of a row column whose text replaces the value passed to RenderJavascriptValue.
        /// </summary>
        public String DataField;
		protected ActionType _actionType;
        /// <summary>
        /// Composite format string; {0} receives the row value when the URL is rendered.
        /// </summary>
        public string NavigateUrl = "";

        public string TargetFrame = "";

        public string Text
        {
            get
            {
                return this._text;
            }
            set
            {
                this._text = value;
            }
        }
        private IToolbarItem _toolbarItem = null;
        /// <summary>
        /// Defaults to true, so row values are URL-encoded before they go into NavigateUrl.
        /// </summary>
        private bool _encodeUrl = true;
        public bool EncodeUrl 
        {
            get
            {
                return _encodeUrl;
            }
            set
            {
                _encodeUrl = value;
            }

        }

        private bool _causesValidation = false;
		private string _actionID = "";
        private string _confMsg = null;

        public string ActionID
        {
            get
            {
                return _actionID;
            }
            set
            {
                _actionID = value;
            }
        }

        #region I18N strings

        /// <summary>
        /// Shared by all instances and built lazily in PredefinedNames; the lock object serializes
        /// every read and rebuild.
        /// </summary>
        static IDictionary _predefinedNames = null;
        static readonly object _predefinedNamesLock = new object();
        /// <summary>
        /// Pairs the id used as ActionID with the localized label used as Text.
        /// </summary>
        protected struct Predef
        {
            public string ID;
            public string Text;
            public Predef( string id, string text )
            {
                this.ID = id;
                this.Text = text;
            }
        };

        #endregion


        /// <summary>
        /// Passes a null enable field, so the action always renders as enabled.
        /// </summary>
        public ActionLink( ActionType actionType, string navigateUrl )
            : this ( null, actionType, navigateUrl )
		{
		}

        [Obsolete("We don't support images in actions anymore")]
        public ActionLink( string name, string text, string image, string navigateUrl )
            : this( null, name, text, image, navigateUrl )
        {
        }

        [Obsolete("We don't support images in actions anymore")]
        public ActionLink( string enableDisplayField,
                           string name, string text, string image, string navigateUrl )
            : this( enableDisplayField, ActionType.Custom, navigateUrl )
        {
            // The image argument is ignored; only the id and text are kept.
            this.Init( name, text );
        }

		/// <summary>
		/// Custom type skips the predefined lookup, so Init supplies the id and text.
		/// </summary>
		public ActionLink( string name, string text, string navigateUrl )
            : this( null, ActionType.Custom, navigateUrl )
		{
            this.Init( name, text );
		}

		public ActionLink( string enableDisplayField, ActionType actionType, string navigateUrl )
		{
			this.EnableDisplayField = enableDisplayField;
			this._actionType = actionType;
			this.NavigateUrl = navigateUrl;
			// Custom, and any type without a table entry, keeps ActionID "" and Text null.
			if( actionType != ActionType.Custom && PredefinedNames.Contains( actionType ) )
			{
				Predef predef = GetPredef( actionType );
				ActionID = predef.ID;
				this.Text = predef.Text;
			}
            // Only one of these branches can match; ToolbarItem is still null here, so the message
            // is only stored.
            if( actionType == ActionType.DiveIn )
            {
                ConfirmationMsg = _( "MSGID_556" );
            }
            if( actionType == ActionType.SuspendResume )
            {
                ConfirmationMsg = _("MSGID_1640E672");
            }
            if( actionType == ActionType.Remove )
            {
                ConfirmationMsg = _("MSGID_677");
            }
		}

		public void Init( string name, string text )
		{
			ActionID = name;
			this.Text = text;
		}

        [Obsolete("We don't support images in actions anymore")]
        public void Init( string name, string text, string image )
        {
            Init( name, text );
        }

		public ActionType ActionType
		{
			get
			{
				return _actionType;
			}
		}

        public IToolbarItem ToolbarItem
        {
            get
            {
                return this._toolbarItem;
            }
            set
            {
                this._toolbarItem = value;
                // Copies any message set earlier, so the constructor's confirmation reaches the
                // item.
                this._toolbarItem.ConfirmationMsg = this.ConfirmationMsg;
            }
        }



        public bool CausesValidation
        {
            get
            {
                return _causesValidation;
            }
            set
            {
                _causesValidation = value;
            }
        }

        public string ConfirmationMsg
        {
            get 
            {
                return _confMsg;
            }
            set
            {
                _confMsg = value;
                // Keeps an already attached item in step with later changes.
                if( this.ToolbarItem != null )
                {
                    this.ToolbarItem.ConfirmationMsg = value;
                }
            }
        }

		public virtual string RenderJavascriptValue( Control commandHandler,
                                                     string val, DataRowView datarowview )
		{
			String id = this.ToolbarItem.ClientID;
            String enabled = "true";
            object enabledObj;
            if( EnableDisplayField != null && EnableDisplayField != String.Empty )
            {
                // A non-null value must be a boolean or the cast throws; null leaves the action
                // enabled.
                enabledObj = datarowview[ this.EnableDisplayField ];
                if( enabledObj != null )
                {
                    enabled = (bool)enabledObj ? "true" : "false";
                }
            }

            if( DataField != null && DataField != String.Empty )
            {
                val = datarowview[DataField].ToString();
            }

            if( EncodeUrl )
            {
                val = HtmlUtil.UrlEncode( val );
            }
            // Literal braces in NavigateUrl must be doubled. With NavigateUrl "edit.aspx?id={0}",
            // EncodeUrl false and val "42", url becomes "edit.aspx?id=42".
            String url = String.Format( NavigateUrl, val );


            string alt = "";
            String altrep = this.GetAlternateText( datarowview );
            if( altrep != null )
            {
                // The alternate text becomes a fourth element only when an override returns
                // non-null.
                alt = String.Format( ", \"{0}\"", HtmlUtil.Encode(altrep) );
            }


			// For ClientID "ctl01" and no alternate text this gives [ "ctl01", true,
			// "edit.aspx?id=42"  ].
			return String.Format( "[ \"{0}\", {1}, \"{2}\" {3} ]",
                                  id, enabled, url, alt );
		}

        public virtual string GetAlternateText( DataRowView datarowview )
        {
            return null ;
        }


        #region Localization

        /// <summary>
        /// Returns a localized string from the resource file given a key.
        /// This is similar to ASP's Server.getLocalizedString ().
        /// </summary>
        /// <param name="str">string to localize</param>
        /// <returns>localized string</returns>
        public static string _( string str )
        {
            return GlobalStrings.GetString( str );
        }

        #endregion

        protected static Predef GetPredef( ActionType type )
		{
            // The caller checks Contains first, because a missing key returns null and unboxing
            // null to Predef would throw.
            return (Predef)ActionLink.PredefinedNames[ type ];
		}

        protected static IDictionary PredefinedNames
        {
            get
            {
                lock( _predefinedNamesLock )
                {
                // Runs whenever the field is null or has no entry under key 0. Labels are
                // localized through _ at build time.
                if( _predefinedNames == null || _predefinedNames[ 0 ] == null )
                {
                    _predefinedNames = new Hashtable();
                    _predefinedNames[ ActionType.Add ]     = new Predef( "add",     _("MSGID_994") );
                    _predefinedNames[ ActionType.Edit ]    = new Predef( "edit",    _("MSGID_31") );
                    _predefinedNames[ ActionType.Remove ]  = new Predef( "remove",  _("MSGID_22") );
                    _predefinedNames[ ActionType.Overview ]= new Predef( "overview",_("MSGID_19") );
                    _predefinedNames[ ActionType.DiveIn ] =  new Predef( "diveIn",   _("MSGID_285") );
                    _predefinedNames[ ActionType.Password] = new Predef( "password", _("MSGID_53") );
                    _predefinedNames[ ActionType.SuspendResume] = new Predef( "suspendresume", _("MSGID_552") );
                    _predefinedNames[ ActionType.Install ] =  new Predef( "install",   _("MSGID_A86C828") );
                    _predefinedNames[ ActionType.Uninstall ] =  new Predef( "uninstall",   _("MSGID_12E11937") );
                    _predefinedNames[ ActionType.UsageReport ] = new Predef( "usage_report", _("MSGID_7893C16") );
                }
                return _predefinedNames;
                }
            }
        }
    }
}
