/*
 * A grid column that turns each data row into a hyperlink. The text comes from DataField, and the
 * target comes from DataNavigateUrlField inserted into DataNavigateUrlFormatString. An optional
 * boolean field can switch linking off for each row.
 */
using System;
using System.Data;
using System.Web.UI;	
using System.Web.UI.WebControls;
using System.Web;


namespace LanmeFen.UI.Fliplist {	
	public class HLinkColumn: BoundColumn {
		public string DisabledLinkToolTip = "There is no link to display";
		public string DataNavigateUrlField;
		public string DataNavigateUrlFormatString;
		public bool EncodeUrl = true;
		private string EnableLinkField;

		public HLinkColumn() {
		}

		public HLinkColumn(string field, string title) : this() {
			DataField = field;
			HeaderText = title;			
		}

		public HLinkColumn(string enablelinkfield, string field, string title) : this(field, title) {
			EnableLinkField = enablelinkfield;
		}
		public override void InitializeCell(TableCell cell, int columnIndex, ListItemType itemType) {
			if (itemType != ListItemType.AlternatingItem
				&& itemType != ListItemType.Item) {
				base.InitializeCell(cell, columnIndex, itemType);
			}
			else {
				HyperLink label = new HyperLink();
				cell.Controls.Add(label);
				label.DataBinding += new EventHandler(DataBindingHandler);
			}
		}

		protected void DataBindingHandler(object sender, EventArgs e) {
			HyperLink link = (HyperLink)sender;
			bool linkable = true;
			DataGridItem container = (DataGridItem) link.NamingContainer;
			
			if ( container == null || container.DataItem == null )
				return;
			DataRowView rowView = (DataRowView)container.DataItem ;

			// Link text is HTML-encoded for every row, whether it is linkable or not.
			link.Text = HttpUtility.HtmlEncode(rowView[DataField].ToString());

			if (EnableLinkField != null) {				
				// The field must hold a bool; a null or non-boolean value makes the cast throw.
				linkable = (bool)rowView[EnableLinkField];
			}

			if (linkable) {
				string navigateurl;
				// Example: with the format "view.aspx?id={0}" and the value "a b", encoding gives
				// "view.aspx?id=a+b" and no encoding gives "view.aspx?id=a b".
				if (EncodeUrl) {
					navigateurl = HttpUtility.UrlEncode(rowView[DataNavigateUrlField].ToString());
				}
				else {
					navigateurl = rowView[DataNavigateUrlField].ToString();
				}
				link.NavigateUrl = string.Format(DataNavigateUrlFormatString, navigateurl);
			}
			else {
				link.Style.Add("color", "#000000");
				link.ToolTip = DisabledLinkToolTip;
			}
		}
	}
}
