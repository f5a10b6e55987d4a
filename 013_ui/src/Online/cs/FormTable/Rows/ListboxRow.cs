/*
 * A form row shows its items as a multi-select list box in edit mode, optionally followed by a
 * button that selects every option on the client. In overview mode the row shows only an image
 * control. GetDataItem adds the values of the selected options to the Items collection and returns
 * that collection. Given items a and b with b selected, it returns a, b, b.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace LanmeFen.UI.FormTable
{
	public class ListboxRow : LabeledRow
	{
    protected Control m_dataControl;
    private ListItemCollection m_user_tomail;
    public ListItemCollection Items
    {
      get { return m_user_tomail; }
    }
    /// <summary>
    /// The select-all button is shown unless a caller turns it off.
    /// </summary>
    private bool m_selectall = true; // the default value

    public bool SelectAllChk
    {
      get { return m_selectall; }
      set { m_selectall = value; }
    }

		public ListboxRow(string id, string label) : base(id, label)
		{
      m_user_tomail = new ListItemCollection();
		}

		public override void CreateRightOverviewColumn(TableCell cell)
		{
			Image label = new Image();
			label.ID = ID;
			cell.Controls.Add(label);
			m_dataControl = label;
		}

		public override void CreateRightEditColumn(TableCell cell)
		{
			ListBox list = new ListBox();
			list.ID = ID;
      // The list receives references to the same ListItem objects held in Items.
      ListItem[] items = new ListItem[Items.Count];
      Items.CopyTo(items, 0);
      list.Items.AddRange(items);
      // Multiple selection lets the select-all handler mark every option at once.
      list.SelectionMode = ListSelectionMode.Multiple;
			cell.Controls.Add(list);
			m_dataControl = list;

      // Let us allow then to see the check_all Option
      if (m_selectall)
      {
        cell.Controls.Add(HtmlUtil.nbsp(2));
        JSButtonSelectAll button = new JSButtonSelectAll();
        button.Text = _("MSGID_1D0F679C");
        button.CssClass = "button";
        button.ID = ID + "btn";
        // The onclick returns the handler's result. JSButtonSelectAll's script returns false, so
        // the click selects options without submitting the form.
        button.Attributes.Add("onclick", 
          String.Format("return HandleCheckallClick('{0}','{1}');",
            button.ClientID, list.ClientID));
        cell.Controls.Add(button);
      }


		}

		public virtual void AddItem(string id, string label)
		{
			Items.Add(new ListItem(label, id));
		}

    /// <summary>
    /// Incoming data is ignored, so no selection is restored from it.
    /// </summary>
    protected override void OnDataItem(object item)
    {
    }

    protected override object GetDataItem()
    {
      if (m_dataControl is ListBox)
      {
        int max = ((ListBox)m_dataControl).Items.Count;
        // Let us read out the selected item.
        for (int i = 0; i < max; ++ i )
        {
          if (((ListBox)m_dataControl).Items[i].Selected)
          {
            // The selected values are appended to the same collection that Items exposes.
            m_user_tomail.Add( ((ListBox)m_dataControl).Items[i].Value );
          }
        }
      }
      return m_user_tomail;
    }

  }
}
