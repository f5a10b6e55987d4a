/*
 * Supplies form-table rows whose value is picked from a drop-down list built from the row's Items.
 * In overview mode the row shows a label; in edit mode it copies Items into a new DropDownList,
 * selects the first entry, and can post back on change, raising ChangeHandler with command name
 * "onchange" and the selected ListItem as argument. A subclass adds a button beside the list and
 * copies the list's current entries back into Items before data is bound or read.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace LanmeFen.UI.FormTable
{
	/// <summary>
	/// Summary description for DropDown.
	/// </summary>
	public class DropDownListRow : ListItemsRow
	{
    public event CommandEventHandler ChangeHandler;

    public bool AutoPostBack = false;

    private void OnSelectedIndexChanged(object sender, EventArgs e)
    {
      // sender is the list built in CreateRightEditColumn, the only place this handler is
      // attached.
      CommandEventArgs args = new CommandEventArgs("onchange", ((DropDownList)sender).SelectedItem);
      if (ChangeHandler != null)
      {
        ChangeHandler(this, args);
      }
    }


		public DropDownListRow(string id, string label) : base(id, label)
		{
		}

    public DropDownListRow(string id, string label, FormTableFlags flags)
      : base(id, label, flags)
    {
    }

    /// <summary>
    /// The label serves as both display text and value.
    /// </summary>
    public virtual void AddItem(string label)
    {
      Items.Add(new ListItem(label, label));
    }

    public override void CreateRightOverviewColumn(TableCell cell)
    {
      Label overview = CreateLabel();
      overview.ID = ID;
      cell.Controls.Add(overview);
      m_dataControl = overview;
    }

    public override void CreateRightEditColumn(TableCell cell)
    {
      DropDownList dropDown = new DropDownList();
      if (AutoPostBack)
      {
        dropDown.AutoPostBack = true;
        dropDown.SelectedIndexChanged += new EventHandler(OnSelectedIndexChanged);
      }
      dropDown.ID = ID;
      // A required row with no items still gets one empty entry, so the list has something to
      // select and validate.
      if (Items.Count == 0 && Required)
      {
        dropDown.Items.Add("");
      }
      else
      {
        ListItem[] items = new ListItem[Items.Count];
        Items.CopyTo(items, 0);
        dropDown.Items.AddRange(items);
      }
      // The first entry is selected regardless of any Selected flag carried in Items.
      dropDown.SelectedIndex = 0;
      cell.Controls.Add(dropDown);
      m_dataControl = dropDown;

      if(Validate)
        AddValidators(cell,m_dataControl);

    }

  }

  public class DropDownListRowWithRefresh : DropDownListRow
  {
    private Button refresh;

    public DropDownListRowWithRefresh(string id, string label, string buttonLabel, CommandEventHandler handler)
      : base(id, label)
    {
      refresh = new Button();
      refresh.Text = buttonLabel;
      refresh.Command += handler;
    }

    public DropDownListRowWithRefresh(string id, string label, FormTableFlags flags, string buttonLabel, CommandEventHandler handler)
      : base(id, label, flags)
    {
      refresh = new Button();
      refresh.Text = buttonLabel;
      refresh.Command += handler;
    }

    /// <summary>
    /// The button follows the list in the same cell and its ID derives from the row ID, e.g. row
    /// "Region" gives "Refresh_Button_Region".
    /// </summary>
    public override void CreateRightEditColumn(TableCell cell)
    {
      base.CreateRightEditColumn(cell);
      refresh.ID = "Refresh_Button_" + ID;
      cell.Controls.Add(refresh);
    }

    public DropDownList MainControl
    {
      // Null in overview mode, where m_dataControl is a Label, and before the edit column is
      // created.
      get { return m_dataControl as DropDownList; }
    }

    /// <summary>
    /// Rebuilding Items from the rendered list first lets the base logic work on the list's current
    /// entries rather than those copied in at creation.
    /// </summary>
    protected override void OnDataItem(object item)
    {
      if (MainControl != null)
      {
        Items.Clear();
        ListItem[] current = new ListItem[MainControl.Items.Count];
        MainControl.Items.CopyTo(current, 0);
        Items.AddRange(current);
      }
      base.OnDataItem(item);
    }

    protected override object GetDataItem()
    {
      if (MainControl != null)
      {
        Items.Clear();
        ListItem[] current = new ListItem[MainControl.Items.Count];
        MainControl.Items.CopyTo(current, 0);
        Items.AddRange(current);
      }
      return base.GetDataItem();
    }
  }
}
