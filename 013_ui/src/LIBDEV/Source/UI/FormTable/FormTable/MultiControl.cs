namespace LanmeFen.UI.FormTable
{
    using System;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Globalization;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using LanmeFen.UI;
    using LanmeFen.UI.Controls;
    using LanmeFen.UI.I18N;

    /// <summary>
    /// Container that shows one of several named work areas at a time.
    /// </summary>
    public class MultiControl
    : HtmlContainerControl,
        INamingContainer,
        IPostBackDataHandler
    {
        // Default implementation of Javascript for
        // HTML ListControl wrapping MultiControl
        private const string _hideItemsScript = @"
function Slave_HideItems(masterName)
{
	if(null == document.getElementById(masterName))
	{
		return;
	}
	var lists = document.getElementById(masterName).children;
	var i = 0;
	for(i = 0; i < lists.length; i++)
	{
		lists[i].style.display = 'none';
}
}";

        private const string _showItemScript = @"
function Slave_ShowItem(masterName, itemName)
{
	Slave_HideItems(masterName);
	if(null != document.getElementById(itemName))
	{
		document.getElementById(itemName).style.display = 'block';
}
}";

        private const string _controlScript =
@"function {0}(itemName)
{{
	document.getElementById('{1}').value = itemName;
	Slave_ShowItem('{2}', '{2}_' + itemName);
	}}";
        private const string _startupText = @"{0}('{1}');";

        ClientScript _customFunctions;
        ClientScript _stdFunctions;
        ClientScript _startup;

        private ListDictionary _controls;
        private string _item;
        private string _func;

        /// <summary>
        /// This container holds all server side controls
        /// </summary>
        public MultiControl()
            : base("div")
        {
            _controls = new ListDictionary();
        }

        /// <summary>
        /// Current visible item, same as the hidden field selection in view-state
        /// </summary>
        public System.String Item
        {
            get
            {
                if (_item != null)
                {
                    return (_item);
                }
                return (string.Empty);
            }
            set
            {
                _item = value;
            }
        }

        /// <summary>
        /// Gets an item by it's name
        /// </summary>
        /// <param name="name">name of the work area container</param>
        /// <returns>Control in the work area containr</returns>
        public Control GetItemControl(System.String name)
        {
            return ((Control)_controls[name]);
        }

        /// <summary>
        /// Gets all controls.
        /// </summary>
        /// <returns>array containing all controls inside this container</returns>
        public Control[] GetControlList()
        {
            Control[] c = new Control[_controls.Count];
            _controls.Values.CopyTo(c, 0);
            return (c);
        }

        /// <summary>
        /// JavaScript function called by the container to the maser control
        /// </summary>
        public System.String ScriptFunctionName
        {
            get
            {
                return (_func);
            }
            set
            {
                _func = value;
            }
        }

        /// <summary>
        /// Client side name of the container hidden field
        /// </summary>
        public System.String HiddenField
        {
            get
            {
                return (this.ClientID + "__selection");
            }
        }

        /// <summary>
        /// Adds an item to the control
        /// </summary>
        /// <param name="name">name of the work area to add</param>
        /// <param name="c">control within the work area</param>
        public void AddItem(System.String name, Control c)
        {
            this.EnsureChildControls();
            HtmlControl item = new HtmlGenericControl("div");
            item.ID = name;
            item.Controls.Add(c);
            _controls[name] = c;
            this.Controls.Add(item);
            if (Item == string.Empty)
            {
                Item = name;
            }
        }

        protected override void CreateChildControls()
        {
            _stdFunctions = new ClientScript();
            _stdFunctions.ID = this.GetType().Name + "_Functions";
            _stdFunctions.Language = ScriptLanguage.JavaScript;
            _stdFunctions.Location = ScriptLocation.FunctionDeclaration;
            this.Controls.Add(_stdFunctions);

            _customFunctions = new ClientScript();
            _customFunctions.ID = this.UniqueID + "_Functions";
            _customFunctions.Language = ScriptLanguage.JavaScript;
            _customFunctions.Location = ScriptLocation.FunctionDeclaration;
            this.Controls.Add(_customFunctions);

            _startup = new ClientScript();
            _startup.ID = this.UniqueID + "_Startup";
            _startup.Language = ScriptLanguage.JavaScript;
            _startup.Location = ScriptLocation.StartUp;
            this.Controls.Add(_startup);

            base.CreateChildControls();
        }

        protected override void OnPreRender(EventArgs e)
        {
            string id = this.ClientID;
            _stdFunctions.Body = _showItemScript + _hideItemsScript;
            _customFunctions.Body = string.Format(CultureInfo.InvariantCulture,
                _controlScript,
                _func, HiddenField, id);

            _startup.Body = string.Format(CultureInfo.InvariantCulture,
                _startupText, _func, HttpUtility.JavaScriptStringEncode(Item));

            base.OnPreRender(e);
            if (this.Page != null)
            {
                this.Page.ClientScript.RegisterHiddenField(HiddenField, Item);
                this.Page.RegisterRequiresPostBack(this);
            }
        }

        #region IPostBackDataHandler implementation
        public virtual bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            _item = postCollection[HiddenField];
            return false;
        }

        public virtual void RaisePostDataChangedEvent()
        {
        }
        #endregion
    }
}
