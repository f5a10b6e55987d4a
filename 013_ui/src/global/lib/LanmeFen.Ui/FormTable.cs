using System;
using System.Data;

using System.Web.UI;
using System.Web.UI.WebControls;

using LanmeFen.UI.Controls;
using LanmeFen.UI.I18N;

namespace LanmeFen.UI.FormTable
{
  /// <summary>
  /// An indivdual row in the FormTable.
  /// There are three states of FormTableRow. 
  ///   - Overview
  ///     The row is being viewed but no edits are allowed
  ///   - Add
  ///     A brand new record is being added
  ///   .- Edit
  ///     An existing record is being edited.
  /// </summary>

  public abstract class FormTableRow 
  {
    System.Web.UI.WebControls.TableRow      row;  
    protected  bool                  focus;

    String embeddedHelpMsg;

    public string _(string str)
      {
        return GlobalStrings.GetString(str);
      }

    public bool Focus
    {
      get { return focus; }
      set { focus = value; }
    }
    /// <summary>
		/// Get-Set accessor for EmbeddedHelpMsg
		/// </summary>
		public String EmbeddedHelpMsg
		{
			get
			{
				return this.embeddedHelpMsg;
			}
			set
			{
				this.embeddedHelpMsg = value;
			}
		}

    public FormTableRow()
    {
      OverviewStyle = FormTableRowStyle.NonEditable;
      AddStyle      = FormTableRowStyle.NonEditable;
      EditStyle     = FormTableRowStyle.NonEditable;
    }    
    
    // called by the base dataform to create the row into which the stylespecific
    // row will be created 

    public virtual void Create(FormTable parent) 
    {          
      if (WhichStyle(parent.Mode) == FormTableRowStyle.Invisible)
      {
        return;
      }

      row = parent.CreateEmptyRow();
      CreateRow(parent.Mode, row);
	  
    }

    public void     CreateRow(FormTableMode mode, TableRow row) 
    {
	  switch (WhichStyle(mode))
      {
        case FormTableRowStyle.Editable    : { CreateEditRow(row);     return; }
        case FormTableRowStyle.NonEditable : { CreateOverviewRow(row); break;  }
        case FormTableRowStyle.Invisible   : { break; }
      }
    }

    public virtual void  CreateOverviewRow(System.Web.UI.WebControls.TableRow row)  {}
    public virtual void  CreateEditRow(System.Web.UI.WebControls.TableRow row)      { CreateOverviewRow(row); }

    public FormTableRowStyle WhichStyle(FormTableMode mode)
    {
      switch (mode)
      {
          case FormTableMode.Add      :   return AddStyle;
          case FormTableMode.Edit     :   return EditStyle;
          case FormTableMode.Overview :   return OverviewStyle;

          default : throw new Exception("Unknown mode");
      };
    }

		/// <summary>
		/// Method to add the EmbeddedHelp link or icon by checking the requirement
		/// Extends the display for Overview, Add or Edit mode if required
		/// </summary>
		/// <param name="targetCell">The cell of this row to which the help is added</param>
    protected virtual void AddEmbeddedHelp(TableCell targetCell)
    {
      if ((this.EmbeddedHelpMsg == null) || (this.EmbeddedHelpMsg == String.Empty))
        return;

      EmbeddedHelp embeddedHelp = new EmbeddedHelp();
      embeddedHelp.SetCssClass("icon-help-item", "item-embedded-help");           
      embeddedHelp.SetHelpMessageString( EmbeddedHelpMsg);

      targetCell.Controls.Add(HtmlUtil.nbsp());
      targetCell.Controls.Add(embeddedHelp);
    }

    private FormTableRowStyle m_OverviewStyle;
    public FormTableRowStyle OverviewStyle
    {
        get { return this.m_OverviewStyle; }
        set { this.m_OverviewStyle = value; }
    }

    private FormTableRowStyle m_AddStyle;
    public FormTableRowStyle AddStyle
    {
        get { return this.m_AddStyle; }
        set { this.m_AddStyle = value; }
    }

    private FormTableRowStyle m_EditStyle;
    public FormTableRowStyle EditStyle
    {
        get { return this.m_EditStyle; }
        set { this.m_EditStyle = value; }
    }


    protected abstract void OnDataItem(object item);

    public object DataItem
    {
        get { return GetDataItem(); }
        set { OnDataItem(value); }
    }
    
    protected abstract object GetDataItem();

    public bool Visible
    {
      get { return row.Visible; }
      set { row.Visible = value; }
    }

  }
  
 


/// <summary>
/// A static table row - does not handle add/edit/delete operations
/// </summary>
public abstract class FormTableStaticRow : FormTableRow
{
    protected FormTableStaticRow()
    {
    }

    protected override void OnDataItem(object item)
    {
        throw new Exception("Setting data item for static item");
    }
    protected override object GetDataItem()
    {
        throw new Exception("Getting data item for static item");
    }
}

/// <summary>
/// Renders a  subtitle at the form table - it is just a single row with bold txt - basically
/// used to introduce groups
/// </summary>
public class SubtitleRow : FormTableStaticRow
{
    public SubtitleRow( string text )
    {
        Text = text;
        URL = "";
    }

    public SubtitleRow(string text, int colspan)
    {
        Text = text;
        URL = "";
        this.colspan = colspan;
    }

    public SubtitleRow(string text, string url )
    {
        Text = text;
        URL = url;
    }

    public override void CreateOverviewRow(TableRow row)
    {
        EncLabel label = new EncLabel();
        label.Text = Text;
        label.EnableViewState = false;

        HyperLink textLink = null;

        if ( URL != "")
        {
            textLink = new HyperLink();
            textLink.NavigateUrl = URL;
            textLink.Text = URL;
            textLink.Target = "_blank";
        }

        TableCell sRow = new TableCell();
        sRow.Width = System.Web.UI.WebControls.Unit.Percentage( 50 );
        sRow.ColumnSpan = colspan;
        sRow.CssClass = css;
        row.Cells.Add(sRow);
		AddEmbeddedHelp(sRow);
        sRow.Controls.Add( label );

        if ( URL != "")
        {
            sRow.Controls.Add(textLink);
        }
    }

    string m_Text;
    public string Text
    {
        get { return this.m_Text; }
        set { this.m_Text = value; }
    }

    string m_URL;
    public string URL
    {
        get { return this.m_URL; }
        set { this.m_URL = value; }
    }

    private int colspan = 3;
    
    protected virtual string css
    {
        get { return "sub-header-a"; }
    }
}

public class TitleRow : SubtitleRow
{
    public TitleRow(string text) : base(text)
    {
    }
    public TitleRow(string text, int colspan) : base(text, colspan)
    {
    }
    protected override string css
    {
        get { return "header-dashboard"; }
    }
}

/// <summary>
/// Base class for data rows - there are two ways of rendering these
/// into table rows. You can set the rendering up in two colums with
/// a static title column and a value, otherwise you could have them
/// set up in one long column, typically used for text or radio
/// button lists
/// </summary>
public abstract class FormTableDataRow : FormTableRow
{
    /// <summary>
    /// Constructor required rows to have an id.
    /// </summary>
    /// <param name="id"></param>
    public FormTableDataRow( string id )
    {
        ID = id;
        OverviewStyle = FormTableRowStyle.NonEditable;
        AddStyle      = FormTableRowStyle.Editable;
        EditStyle     = FormTableRowStyle.Editable;
    }
    /// <summary>
    /// Creates a label that HTML-encodes its text when EncodeHtml is set.
    /// </summary>
    protected Label CreateLabel()
    {
        if (m_EncodeHtml)
        {
            return new EncLabel();
        }
        return new Label();
    }
    /// <summary>
    /// Data items are required to have a string based id. How the id is
    /// applied and how it is parsed by the underlying item is up to them,
    /// but typically the rows return a list of ids, in the same order it
    /// would be expected in, to the controller.
    /// </summary>
    private string m_ID;
    public string ID
    {
        get { return this.m_ID; }
        set { this.m_ID = value; }
    }

    private bool m_EncodeHtml = true;
    public bool EncodeHtml
    {
        get { return this.m_EncodeHtml; }
        set { this.m_EncodeHtml = value; }
    }

}

/// <summary>
/// Base class for a row with a single editable column. It is always the entire
/// row.
/// </summary>
public abstract class SingleColumnDataRow : FormTableDataRow
{
    public SingleColumnDataRow(string id) : base(id)
    {
    }
    public override void CreateOverviewRow(TableRow row)
    {
        System.Web.UI.WebControls.TableCell dataCell = new System.Web.UI.WebControls.TableCell();
        dataCell.VerticalAlign   = System.Web.UI.WebControls.VerticalAlign.Top;

        dataCell.ColumnSpan = 2;
        // Note: The css formatting for the embedded help icon needs to be handled in the inherited rows if required

        row.Cells.Add( dataCell);
		AddEmbeddedHelp(dataCell);
        CreateOverviewColumn(dataCell);
    }
    public override void CreateEditRow(TableRow row)
    {
        System.Web.UI.WebControls.TableCell dataCell = new System.Web.UI.WebControls.TableCell();
        dataCell.VerticalAlign   = System.Web.UI.WebControls.VerticalAlign.Top;
        dataCell.ColumnSpan = 2;
        row.Cells.Add( dataCell);

        CreateEditColumn(dataCell);
		AddEmbeddedHelp(dataCell);
    }
    public abstract void  CreateOverviewColumn(System.Web.UI.WebControls.TableCell cell);
    public abstract void CreateEditColumn(System.Web.UI.WebControls.TableCell cell);
}
}
