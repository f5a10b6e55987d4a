/*
 * Shows a boolean field as a labeled row. In overview mode the right cell holds an Image that
 * switches between two pictures, and in edit mode it holds a CheckBox. Whichever column method ran
 * last stores its control in m_dataControl. OnDataItem and GetDataItem branch on that control's
 * type, so a column must be built before a value is set or read.
 */
namespace LanmeFen.UI.FormTable
{
	using System;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;

	public class CheckBoxRow : LabeledRow {
		/// <summary>
		/// Holds the last value pushed to the image display; GetDataItem returns it only when the
		/// data control is neither a CheckBox nor an Image.
		/// </summary>
		private bool	m_fixed_value;
		/// <summary>
		/// These defaults read HttpContext.Current when the row is constructed, so rows must be
		/// built during a web request.
		/// </summary>
		private string m_CheckedImageURL		= HttpContext.Current.Request.ApplicationPath + "/images/check.gif";
		private string m_UnCheckedImageURL	= HttpContext.Current.Request.ApplicationPath + "/images/notchecked.gif";
			
		protected Control m_dataControl;

		public string CheckedImageURL
		{
			set { m_CheckedImageURL = value; }
			get { return m_CheckedImageURL; }
		}

		public string UnCheckedImageURL
		{
			set { m_UnCheckedImageURL = value; }
			get { return m_UnCheckedImageURL; }
		}

		public CheckBoxRow(string id, string label) 
			: base(id, label) {}

		/// <summary>
		/// The path is joined with no separator, so it needs its own trailing slash, e.g. "/img/"
		/// gives "/img/check.gif".
		/// </summary>
		public CheckBoxRow(string id, string label, string pathToImg) 
			: base(id, label) {
				this.CheckedImageURL = pathToImg + "check.gif";
				this.UnCheckedImageURL = pathToImg + "notchecked.gif";
		}

		public override void CreateRightOverviewColumn(TableCell cell)
		{			
			Image c = new Image();
			c.ImageUrl = CheckedImageURL;
			c.ID = ID;
			cell.Controls.Add(c);
			m_dataControl = c;
		}

		public override void CreateRightEditColumn(TableCell cell) {
			CheckBox c = new CheckBox();

			c.ID = ID;
			cell.Controls.Add(c);
			m_dataControl = c;
		}

		protected override void OnDataItem(object item)
		{
			if (m_dataControl is CheckBox) {
				((CheckBox)m_dataControl).Checked = Convert.ToBoolean(item);
			}
			else if (m_dataControl is Label || m_dataControl is Image) {
				if(item == null)
					item = false;
				
				m_fixed_value =(bool)item;
	
				if (m_fixed_value)
					((Image)m_dataControl).ImageUrl = CheckedImageURL;
				else 
					((Image)m_dataControl).ImageUrl = UnCheckedImageURL;
			}
		}

		protected override object GetDataItem()
		{
			if (m_dataControl is CheckBox) {
		        return ((CheckBox)m_dataControl).Checked;
			} 
			else if(m_dataControl is Image) {
				// The image URL itself carries the state: after OnDataItem(true) it equals
				// CheckedImageURL, so this returns true.
				return ((Image)m_dataControl).ImageUrl == CheckedImageURL;
			}
			else {
				return m_fixed_value;
			}
		}
	}
}
