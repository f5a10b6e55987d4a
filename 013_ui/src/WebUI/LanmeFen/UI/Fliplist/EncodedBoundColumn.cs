/*
 * A grid column that shows a data field as HTML-encoded text. Header and footer cells go through
 * CustomColumn, while item cells get an EncLabel filled at data-binding time.
 */
using System;
using System.Data;
using System.Web.UI;	
using System.Web.UI.WebControls;
using LanmeFen.UI.Controls;

namespace LanmeFen.UI.Fliplist {
  public class EncodedBoundColumn : CustomColumn {
    public EncodedBoundColumn(string field, string title) :
      base(title) {
      DataField = field;
    }

    public override void InitializeCell(TableCell cell,
                                        int columnIndex,
                                        ListItemType itemType) {
      if (itemType != ListItemType.AlternatingItem
        && itemType != ListItemType.Item)
        base.InitializeCell(cell, columnIndex, itemType);
      else {
        // Base InitializeCell is not called for item cells, so CustomColumn's Renderer event is
        // never raised for them.
        EncLabel label = new EncLabel();
        cell.Controls.Add(label);
        label.DataBinding += new EventHandler(EncLabel_DataBindingHandler);
      }
    }

    /// <summary>
    /// The data item must be a DataRowView that holds DataField; a missing container or item leaves
    /// the label empty.
    /// </summary>
    protected void EncLabel_DataBindingHandler(object sender,
                                               EventArgs e) {
		EncLabel label = (EncLabel)sender;
		DataGridItem container = (DataGridItem) label.NamingContainer;

		if (container == null || container.DataItem == null)
			return;

		// There is a problem if we want to use some other type as dataitem.
		label.Text = ((DataRowView) container.DataItem)[DataField].ToString();
    }
  }
}
