/*
 * Builds an action toolbar that renders as nested HTML tables. The outer table has one row and one
 * cell, and that cell holds an inner table whose single row gets one cell per visible child
 * control. Items are either ToolbarItem (a LinkButton that posts back a command) or ToolbarLink (a
 * HyperLink), and each can carry a confirmation prompt emitted as an onclick confirm script.
 * Commands raised by the buttons bubble up to OnBubbleEvent, which forwards them to ToolbarCommand
 * subscribers. Rendering is skipped entirely when there is no SingularObject text and no child is
 * visible.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using LanmeFen.UI.I18N;

namespace LanmeFen.UI
{
  /// <summary>
  /// Toolbar, implemented as a &lt;table&gt;, inside which is all buttons. 
  /// </summary>
  public class IEToolbar : System.Web.UI.WebControls.WebControl, System.Web.UI.INamingContainer, IGlobalization
  {
    /// <summary>
    /// When true, RenderContents emits a separator cell after every visible non-separator item,
    /// including the last one.
    /// </summary>
    public bool NeedSeparator;

    /// <summary>
    /// Position of a pop-up menu, either Top or Bottom.
    /// </summary>
    public enum Position 
    {
      /// <summary>
      /// Place the menu at the top.
      /// </summary>
      Top, 
      /// <summary>
      /// Place the menu at the bottom.
      /// </summary>
      Bottom,
      /// <summary>
      /// Left is an alias for LEFT and Right for RIGHT, so the implicit numbering continues from
      /// them: LEFT and Left are 2, MIDDLE is 3, RIGHT and Right are 6, and Upper is 8.
      /// </summary>
      LEFT,
      Left = LEFT,
      MIDDLE,
      NORTH,
      ON_TOP,
      RIGHT,
      Right = RIGHT,
      Singular,
      Upper
    }
    
    public Position MenuPosition;
    private string _singularObject;

     /// <summary>
    /// Constructs an IEToolbar containter. 
    /// </summary>
    public IEToolbar() : base(HtmlTextWriterTag.Table)
    {
      // The base constructor passes HtmlTextWriterTag.Table, so the control's own outer tag is a
      // table carrying this CSS class.
      CssClass = "windowBorder-dashbardContent";
      MenuPosition = Position.Top;
      NeedSeparator = true;
    }

    public string SingularObject
    {
        get { return _singularObject; }
        set { _singularObject = value; }
    }
    /// <summary>
    /// Adds a toolbar item to toolbar container.
    /// </summary>
    /// <param name="item">Toolbar item</param>
    public IToolbarItem AddItem(IToolbarItem item)
    {
      // Returns the same instance it was given, so a caller can keep configuring the item after
      // adding it.
      Controls.Add(item as Control);
      return item;
    }

    public IToolbarItem AddItem(string label, string id)
    {
      ToolbarItem item = new ToolbarItem(label, id);
      // Looks up a confirmation prompt from the command id. Ids that are not in GetConfirmMessage
      // yield null, and such items render without a confirm script.
      item.ConfirmationMsg = GetConfirmMessage(id);
      Controls.Add(item);
      return item;
    }
    
    public IToolbarLink AddItem(string label, string url, string id)
    {
      ToolbarLink item = new ToolbarLink(label, url, id);
      item.ConfirmationMsg = GetConfirmMessage(id);
      Controls.Add( item);
      return item;
    }

    public IToolbarItem AddItem(String label, string id, String msg, int ph)
    {
      // Unlike the two-argument overload, this one uses the caller's msg directly instead of
      // looking it up by id. ID and CommandName are both set to id.
      ToolbarItem item  = new ToolbarItem();
      item.ID = id;
      item.Text = label;
      item.CommandName = id;
      item.ConfirmationMsg = msg;
      Controls.Add(item);
      return item;
    }

    public IToolbarItem AddDisabledItem(String label, string id, String message)
    {
      // Goes through the id-based overload, so a disabled item still gets the table confirmation
      // message. OnPreRender later gives it the disabled CSS class, and the tooltip shows the
      // reason.
      IToolbarItem item = AddItem(label, id);
      item.Enabled = false;
      item.ToolTip = message;
      return item;
    }
        
    /// <summary>
    /// Adds the default toolbar sepearator bar.
    /// </summary>
    public void AddSeparator()
    {
      Controls.Add(new ToolbarItemSeparator());
    }

    /// <summary>
    /// Get or set the reference to current Page, workaround for Page from base class
    /// of type Page, not type BaseWebForm
    /// </summary>
    public new BaseWebForm Page 
    {
      get
      {
        // This is a direct cast, so it throws InvalidCastException when the hosting page is not a
        // BaseWebForm.
        return (BaseWebForm)base.Page;
      }
      set
      {
        base.Page = value;
      }
    }
    
    /// <summary>
    /// Returns the number of child components inxide the toolbar. (Number of buttons)
    /// </summary>
    public int Count
    {
      // This count includes separators and hidden controls, because it counts every child control.
      get { return Controls.Count; }
    }
  #region Event handling
    /// <summary>
    /// Forwards the CommandEvent raised by contained buttons and links as IEToolbar event.
    /// </summary>
    /// <param name="source"></param>
    /// <param name="e"></param>


    private CommandEventHandler _toolbarCommand;

    public event CommandEventHandler ToolbarCommand
    {
        add{_toolbarCommand += value;}
        remove{_toolbarCommand -=value;}
    }

    /// <summary>
    /// A click on a ToolbarItem raises a Command event that bubbles to this control. For example,
    /// an item added as AddItem("Delete", "remove") reaches subscribers with CommandName "remove".
    /// Returning true stops the bubbling here. Events that are not commands, or that arrive when
    /// there are no subscribers, keep bubbling to the parent.
    /// </summary>
    protected override bool OnBubbleEvent(object source, EventArgs e)
    {
      bool ret = false;
      
      if (_toolbarCommand != null && e is CommandEventArgs )
      {
        _toolbarCommand(source, (CommandEventArgs) e);
        ret = true;
      }
      return ret;
    }
  #endregion
  #region Rendering logic
    protected override void Render(HtmlTextWriter writer)
    {
      // When NeedsRendering is false, nothing is written, not even the outer table tag.
      if (NeedsRendering())
        base.Render(writer);
    }

    protected virtual bool NeedsRendering()
    {
      // Non-empty SingularObject text forces rendering even when every item is hidden.
      if (SingularObject != null && SingularObject != "")
      {
        return true;
      }

      foreach (Control child in Controls )
      {
        if (child.Visible)
        {
          return true;
        }
      }
      return false;
    }

    protected override void AddAttributesToRender(HtmlTextWriter writer)
    {
      writer.AddAttribute(HtmlTextWriterAttribute.Width, "100%");
      writer.AddAttribute(HtmlTextWriterAttribute.Border, "0");
      writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding, "0");
      writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "0");

      // The table attributes are queued before the base attributes, such as id and class, and all
      // of them land on the outer table tag.
      base.AddAttributesToRender(writer);
    }

    
      
    /// <summary>
    /// Overridden rendering provides embedded HTML formatting logic tfor toolbar.
    /// It is same as a table row with single cell containing contained sub-buttons
    /// and otehr items. the class atribute is "actionbar" [td class="actionbar"]
    /// </summary>
    /// <param name="writer">Output stream</param>
    protected override void RenderContents(HtmlTextWriter writer)
    {        
      // A queued attribute attaches to the next begin tag, so this class ends up on the tr opened
      // below.
      writer.AddAttribute(HtmlTextWriterAttribute.Class, "actionBar");

      writer.RenderBeginTag(HtmlTextWriterTag.Tr);
      writer.RenderBeginTag(HtmlTextWriterTag.Td);
      
      // These attributes attach to the inner table opened next.
      writer.AddAttribute(HtmlTextWriterAttribute.Border, "0");
      writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding, "0");
      writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "0");

      writer.RenderBeginTag(HtmlTextWriterTag.Table);
      writer.RenderBeginTag(HtmlTextWriterTag.Tr);

      if (SingularObject != null && SingularObject != "")
      {
          // The text is written as-is inside the inner row, followed by one separator cell.
          writer.Write(SingularObject);
          RenderSingleLineSeparator(writer);
      }    
  
      foreach (Control child in Controls )
      {
        if (child.Visible)
        {
          // A separator writes its own two cells, so it is not wrapped in a td and gets no extra
          // NeedSeparator cell after it.
          if (child is ToolbarItemSeparator)
          {
            child.RenderControl(writer);
          }
          else
          {
            writer.RenderBeginTag(HtmlTextWriterTag.Td);
            child.RenderControl(writer);
            writer.RenderEndTag();
            if (NeedSeparator)
            {
              RenderSingleLineSeparator(writer);
            }
          }
        }      
      }

      // These close, in reverse order, the inner tr, the inner table, the outer td and the outer
      // tr. The outer table itself is closed by base.Render.
      writer.RenderEndTag();
      writer.RenderEndTag();
      writer.RenderEndTag();
    
      writer.RenderEndTag();
    }

    protected void RenderSingleLineSeparator(HtmlTextWriter writer)
    {
      // Emits one non-breaking-space cell styled as a separator.
      writer.AddAttribute(HtmlTextWriterAttribute.Class, "actionBar-separator");
      writer.RenderBeginTag(HtmlTextWriterTag.Td);
      writer.Write("&nbsp;");
      writer.RenderEndTag();
    }

    private string GetConfirmMessage(string id)
    {
      // Maps a command id to a localized message key. Ids containing '?' identify dropdown menu
      // entries, and the suspend variants share one key, as do the resume variants. Any other id
      // returns null, which means no confirmation prompt.
      switch (id)
      {
        case "remove": return _("MSGID_677");
        case "removeadmin": return _("MSGID_30E1B73C");
        case "removereseller": return _("MSGID_4578892");
        case "removeresellerandorg": return _("MSGID_2FF34C14");
        case "removesite": return _("MSGID_2A1D74AE");
        case "diveIn": return _("MSGID_1103");
            // Using suspend and resume in a dropdown menu.
        case "suspendresume?suspend": return _("MSGID_223");
        case "suspendresume?resume": return _("MSGID_684");
        case "suspendresumecp?suspendcp": return _("MSGID_223");
        case "suspendresumecp?resumecp": return _("MSGID_684");
        case "suspendresumeuser?suspenduser": return _("MSGID_223");
        case "suspendresumeuser?resumeuser": return _("MSGID_684");
        case "revoke_sale": return _("MSGID_215");
        case "unregister_server": return _("MSGID_454");
        case "return_server": return  _("MSGID_530");
        case "usage_collection": return _("MSGID_245");
        case "start_monitoring": return _("MSGID_545");
        default: return null;
      }
    }
    public string _(string str)
      {
        // Resolves a message key through GlobalStrings.
        return GlobalStrings.GetString(str);
      }

  #endregion
  }
    /// <summary>
    /// IEToolbar items are subcomponents of IEbars, each corresponding to a &lt;td&gt; entry in toobar
    /// table of IEToolbar.
    /// </summary>
    public class ToolbarItemCollection : System.Collections.IEnumerable
    {
      /// <summary>
      /// An untyped list, but Add and the indexer setter accept only IToolbarItem, so the indexer's
      /// "as" cast yields null only for null entries. Add returns the index of the new entry, and
      /// an out-of-range index throws from the ArrayList.
      /// </summary>
      private System.Collections.ArrayList         _items;  

      /// <summary>
      /// Constructs an empty IEToolBar Item colleciton
      /// </summary>
      public ToolbarItemCollection()
      {
        _items = new System.Collections.ArrayList();
      }
      public int Add(IToolbarItem item)
      {
        return _items.Add(item);
      }

      public void RemoveAt(int index)
      {
        _items.RemoveAt( index);
      }

      public void Clear()
      {
        _items.Clear();
      }
      
      public IToolbarItem this[int index] 
      {
        get { return _items[index] as IToolbarItem; }
        set { _items[index] = value; }
      }
      

      public int Count
      {
        get { return _items.Count; }
      }

      public System.Collections.IEnumerator GetEnumerator()
      {
        return _items.GetEnumerator();
      }
    }

    /// <summary>
    /// Regular toolbar item, which maps toot a &lt;i&gt;, itlaic tag, with an onclick handler 
    /// that invokes the IEToolbar command event
    /// 
    /// </summary>
    public class ToolbarItem : LinkButton, IToolbarItem
    {
      public ToolbarItem()
      {
        // With validation off, clicking an item posts back without running the page's validators.
        CausesValidation = false;
      }

      public ToolbarItem(string label, string commandName) : this()
      {
        Text = label;
        ID = commandName;
        // Because CommandName equals the id, the id is what ToolbarCommand handlers receive in
        // CommandEventArgs.CommandName.
        CommandName = commandName;
      }

      private string  _confirmationMsg;
      public string ConfirmationMsg
      {
        get{ return _confirmationMsg ; }
        set{ _confirmationMsg = value; }
      }

    protected override void AddAttributesToRender(HtmlTextWriter writer)
    {
      base.AddAttributesToRender (writer);
      if (_confirmationMsg != null && _confirmationMsg != "")
      {
        // JavaScriptStringEncode escapes the quotes and backslashes in the message, so it stays
        // inside the single-quoted string. When the user cancels, confirm returns false and the
        // postback link is not followed.
        string js = string.Format("javascript: return confirm('{0}');", 
            HttpUtility.JavaScriptStringEncode(_confirmationMsg));
        writer.AddAttribute(HtmlTextWriterAttribute.Onclick, js);
      }
    }

    protected override void OnPreRender(EventArgs e)
    {
      if ( this.Enabled )
      {
        // CssClass is reassigned on every prerender, which overrides any class set earlier on the
        // item.
        this.CssClass = "actionBar-button-enabled";
      }
      else
      {
        this.CssClass = "actionBar-button-disabled";
      }
      
      base.OnPreRender(e);
    }

    protected override void RenderContents(HtmlTextWriter writer)
    {
      // The text is encoded only for this render and then restored, so the property keeps its raw
      // value. For example, "A & B" is written as "A &amp; B".
      string oldText = Text;
      Text = HttpUtility.HtmlEncode(Text);
      base.RenderContents(writer);
      Text = oldText;
    }
  }

  public class ToolbarLink : HyperLink, IToolbarLink, IToolbarItem
  {
    public ToolbarLink()
    {
    }

    public ToolbarLink(string label, string url, string id) : this(label, url)
    {
        // Chains to the two-argument constructor for the text and URL, then sets the id.
        this.ID = id;
    }

    public ToolbarLink(string label, string url) : base()
    {
      Text = label;
      NavigateUrl = url;
    }

    private string  _confirmationMsg;
    public string ConfirmationMsg
    {
      get{ return _confirmationMsg ; }
      set{ _confirmationMsg = value; }
    }

    protected override void AddAttributesToRender(HtmlTextWriter writer)
    {
      base.AddAttributesToRender (writer);
      if (_confirmationMsg != null && _confirmationMsg != "")
      {
        // This is the double-quoted form of the ToolbarItem script. Returning false from onclick
        // cancels the link navigation.
        string js = String.Format("javascript: return confirm(\"{0}\");", 
          HttpUtility.JavaScriptStringEncode(_confirmationMsg));
        writer.AddAttribute(HtmlTextWriterAttribute.Onclick, js);
      }
    }
    
    protected override void OnPreRender(EventArgs e)
    {
      if ( this.Enabled )
      {
        this.CssClass = "actionBar-button-enabled";
      }
      else
      {
        this.CssClass = "actionBar-button-disabled";
      }
      
      base.OnPreRender(e);
    }

    protected override void RenderContents(HtmlTextWriter writer)
    {
      string oldText = Text;
      Text = HttpUtility.HtmlEncode(Text);
      base.RenderContents(writer);
      Text = oldText;
    }

      string IToolbarLink.NavigateUrl
      {
          // This explicit interface member forwards to HyperLink.NavigateUrl.
          get{ return NavigateUrl; }
          set{ NavigateUrl = value; }
      }
  }

  public class ToolbarItemSeparator : System.Web.UI.WebControls.WebControl
  {
    protected override void Render(HtmlTextWriter writer)
    {
      // Each separator renders two adjacent separator cells. When NeedSeparator is true, the
      // preceding item's own separator cell makes three in a row.
      RenderOneLine(writer);
      RenderOneLine(writer);
    }
    private void RenderOneLine(System.Web.UI.HtmlTextWriter writer)
    {
      writer.AddAttribute(HtmlTextWriterAttribute.Class, "actionBar-separator");
      writer.RenderBeginTag(HtmlTextWriterTag.Td);
      writer.Write("&nbsp;");
      writer.RenderEndTag();
    }
  }
}
