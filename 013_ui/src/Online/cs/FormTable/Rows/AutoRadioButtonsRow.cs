/*
 * A radio button row numbers its items by position and exchanges the selection with callers as an
 * int instead of a string.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using LanmeFen.UI.FormTable;

namespace LanmeFen.UI.FormTable
{
  public class AutoRadioButtonsRow : RadioButtonsRow
  {
    public AutoRadioButtonsRow(string id, string label) : base(id, label)
    {
    }


    public virtual void AddItem(string label)
    {
      // The value is the current count, so the third item added gets "2".
      string value = Items.Count.ToString();
      Items.Add(new ListItem(label, value)); 
    }

    protected override void UnselectCurrent()
    {
      base.UnselectCurrent ();
    }

    protected override void OnDataItem(object item)
    {
      // The item must be a boxed int; any other type throws InvalidCastException.
      base.OnDataItem (((int)item).ToString ());
    }

    protected override object GetDataItem()
    {
      string id = (string)base.GetDataItem ();
      // Convert.ToInt32 turns a null (no selection) into 0, the same as the first item.
      return Convert.ToInt32(id);
    }


  }
}
