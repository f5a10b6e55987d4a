/*
 * Turns one data field of each DataGrid row into a status image or label. Callers register
 * key-to-label and key-to-image pairs with AddItem, and the first key registered becomes the
 * default. InitializeCell gives each data cell an Image, or an EncLabel when DisplayImage is
 * false, preset from the default key. The DataBinding handlers then replace those values using the
 * row's DataField value, read from a DataRowView.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Resources;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using LanmeFen.UI.Controls;

namespace LanmeFen.UI.Fliplist {
	public class GenericStatusColumn : BoundColumn {
		public GenericStatusColumn(string field, string title) {
			HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
			HeaderText = title;
			DataField = field;
			DisplayImage = true;
			this.ItemStyle.Width = new Unit(50, UnitType.Pixel);
			this.ItemStyle.Wrap = false;
			this.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
			Images = new System.Collections.Hashtable();
			Labels = new System.Collections.Hashtable();
		}

		public virtual void AddItem (Object key, String label, String imageUrl) {
			// Only the first AddItem call sets DefaultKey, and a repeated key overwrites its
			// earlier label and image.
			if (Labels.Count == 0)
				DefaultKey = key;
			Labels[key] = label;
			Images[key] = imageUrl;
		}

		protected System.Collections.IDictionary Images;
		protected System.Collections.IDictionary Labels;
		public bool DisplayImage;
		object _defaultKey;
		public object DefaultKey {
			get {
				// DefaultKey throws until AddItem has been called or a default has been set
				// directly.
				if (_defaultKey == null)
					throw new Exception("No items defines");
				return _defaultKey;
			}
			set { _defaultKey = value; }
		}

		public override void InitializeCell(TableCell cell, int columnIndex, ListItemType itemType) {
			// Header, footer and other non-data rows keep the plain BoundColumn behaviour.
			if (itemType != ListItemType.AlternatingItem && itemType != ListItemType.Item) {
				base.InitializeCell(cell, columnIndex, itemType);
				return;
			}

			if (DisplayImage) {
				System.Web.UI.WebControls.Image image = new System.Web.UI.WebControls.Image();
				// Reading DefaultKey here means cell creation throws when no item has been
				// registered.
				image.ImageUrl = Images[DefaultKey] as string;
				image.ToolTip = Labels[DefaultKey] as string;
				image.DataBinding += new EventHandler(Image_DataBindingHandler);
				cell.Controls.Add(image);
			}else {
				EncLabel label = new EncLabel();
				label.Text = Labels[DefaultKey] as string;
				label.DataBinding += new EventHandler(Label_DataBindingHandler);
				cell.Controls.Add(label);
			}

		}

		protected virtual void Image_DataBindingHandler(object sender, EventArgs e) {
			System.Web.UI.WebControls.Image image = (System.Web.UI.WebControls.Image)sender;
			object key = getDataKey(image);
			// A null key means the cell has no data item, so the default values stay in place.
			if (key == null) return;
			image.ImageUrl = Images[key] as string;
			image.ToolTip = Labels[key] as string;
			// A field value with no registered image gives a null URL and the image is hidden.
			// Example: registering the int 1 does not match a string "1", because Hashtable
			// lookups use Equals.
			if (image.ImageUrl == null || image.ImageUrl == "")
				image.Visible = false;
		}

		protected virtual void Label_DataBindingHandler(object sender, EventArgs e) {
			EncLabel label = (EncLabel)sender;
			object key = getDataKey(label);
			if (key == null) return;
			label.Text = Labels[key] as string;
		}

		protected virtual object getDataKey(Control control) {
			return getDataFieldValue(control, DataField);
		}

		protected virtual object getDataFieldValue(System.Web.UI.Control control, string dataField) {
			DataGridItem item = (DataGridItem) control.NamingContainer;
			if (item == null || item.DataItem == null) 
			{
				return null;
			}
			// The cast requires the grid to be bound to DataRowView items, and the raw column
			// value, possibly DBNull, becomes the lookup key.
			return ((DataRowView) item.DataItem) [dataField];
		}
	}

}
