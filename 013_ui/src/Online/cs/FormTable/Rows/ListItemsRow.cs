/*
 * A base class for rows backed by a ListItemCollection. In the rows shown here the data control is
 * a ListControl in edit mode or a Label in overview mode. OnDataItem selects the item whose value
 * matches the incoming string, and GetDataItem reads the current value back out.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace LanmeFen.UI.FormTable
{
  public abstract class ListItemsRow : LabeledRow
  {
    protected Control m_dataControl;
    private bool m_Required;
    private ListItemCollection m_Items;

    public bool Required
    {
      get { return m_Required; }
      set { m_Required = value; }
    }
    public ListItemCollection Items
    {
      get { return m_Items; }
    }

    public ListItemsRow(string id, string label) : this(id, label, 0)
    {
      m_Items = new ListItemCollection();
    }

    public ListItemsRow(string id, string label, FormTableFlags flags) : base(id, label)
    {
      // Required is taken from the Required bit of the flags; 0 means not required.
      Required = (flags & FormTableFlags.Required) != 0;
      m_Items = new ListItemCollection();
    }

    public virtual void AddItem(string id, string label)
    {
      Items.Add(new ListItem(label, id));
    }

    protected virtual void UnselectCurrent()
    {
      ListItem item = null;

      // Exceptions from SelectedItem are ignored and leave item null, so nothing is cleared.
      try
      {
        item = ((ListControl)m_dataControl).SelectedItem;
      }
      catch (Exception )
      {
        // Do Nothing - Control put here for buggy .NET ListControl when no item is selected!!
      }

      if (item != null)
      {
        item.Selected = false;
      }
    }

    private string m_fixed_value;

    protected override void OnDataItem(object item)
    {
      // The old selection is cleared first, so only the new match stays selected.
      UnselectCurrent();

      // The item must be a string. An unknown value falls back to the first item, so "7" with no
      // such value selects Items[0]. With no items nothing changes.
      ListItem selected = Items.FindByValue((string)item);
      if (selected == null)
      {
        if (Items.Count > 0)
        {
          selected = Items[0];
        }
        else
        {
          return;
        }
      }

      // Edit controls are filled with references to these same ListItem objects, so setting
      // Selected here marks the control's item.
      ListControl list = m_dataControl as ListControl;
      if (list != null)
      {
        selected.Selected = true;
        return;
      }

      Label label = m_dataControl as Label;
      if (label != null)
      {
        label.Text = selected.Text;
        // The display text is stored, not the value, so an overview-mode row returns the text from
        // GetDataItem.
        m_fixed_value = selected.Text;
      }

    }

    protected override object GetDataItem()
    {
      ListControl list = m_dataControl as ListControl;
      if (list != null)
      {
        // Null is returned when nothing is selected.
        if (list.SelectedItem == null)
          return null;
        return list.SelectedItem.Value;
      }

      return m_fixed_value;
    }

    protected virtual void AddValidators(TableCell cell, Control text_control)
    {
      if (Required)
      {
        // When required, a validator and a red asterisk are added after the control.
        RFValidator rfVal = new RFValidator(text_control, Label);
        cell.Controls.Add(rfVal);
        cell.Controls.Add(new LiteralControl("<font color=#ff0000>*</font>"));
      }
    }

  }
}
