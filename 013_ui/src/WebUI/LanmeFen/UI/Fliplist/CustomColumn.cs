using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using LanmeFen.UI.I18N;

namespace LanmeFen.UI.Fliplist {
	public class CustomColumn: BoundColumn, IGlobalization {
		public event CustomColumnEventHandler Renderer;

		public CustomColumn(string title ) {
			HeaderText = title;
		}

		public override void InitializeCell(TableCell cell, int columnIndex, ListItemType itemType) {
			if (itemType != ListItemType.AlternatingItem
				&& itemType != ListItemType.Item) {
				base.InitializeCell(cell, columnIndex, itemType);
			}
			else {
				// At initialize time it calls this function for each row we need to delay 
				// execution until dataBound time. The way we can do that is via the
				// DataBinding event of the cell.
				OnRenderer( new CustomColumnEventArgs(cell , null) );	
				cell.DataBinding += new EventHandler(DataBindingHandler);
			}
		}

		protected void DataBindingHandler(object sender, EventArgs e) {
			TableCell cell = (TableCell)sender;
			DataGridItem container = (DataGridItem) cell.NamingContainer ;

			if ( container == null ||  container.DataItem == null )
				return;

			// There might be a problem if we want to use some other type as dataitem.
			OnRenderer( new CustomColumnEventArgs(cell , (DataRowView)container.DataItem) ); 
		}

		public void OnRenderer(CustomColumnEventArgs e) {
			if (null != Renderer) {
				Renderer(this, e);
			}
		}

		public string _(string str) {
			return GlobalStrings.GetString(str);
		}

	}

	public class CustomColumnEventArgs: EventArgs {
		public DataRowView Item;
		public TableCell Cell;

		public CustomColumnEventArgs(TableCell cell, DataRowView item) {
			Cell = cell;
			Item = item;
		}
	}
}
