/*
 * Displays and edits a boolean flag as a table row. In overview mode the right cell holds a check
 * image that is shown only when the bound value is true. In edit mode a button toggles the value,
 * and RefreshDisplay rewrites the left label to mark the current choice with a check image.
 * GetDataItem returns the value kept for whichever control was created.
 */
namespace LanmeFen.UI.FormTable
{
	using System;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;

	/// <summary>
	/// Summary description for EnableDisableRow.
	/// </summary>
	public class EnableDisableRow : LabeledRow {
		private Control m_dataControl;

		/// <summary>
		/// Value bound in overview mode; DBNull is read as false.
		/// </summary>
		private bool	m_fixed_value;

		/// <summary>
		/// Value bound in edit mode, flipped on each button click.
		/// </summary>
		private bool	enabled;
		private string	truelabel;
		private string	falselabel;

		public EnableDisableRow(string id, string truelabel, string falselabel) : base(id, "Enabled")
		{
			this.truelabel = truelabel;
			this.falselabel = falselabel;
		}

		public override void CreateRightOverviewColumn(TableCell cell)
		{
			Image c;

			c = new Image();
			c.ImageUrl= HttpContext.Current.Request.ApplicationPath + "/images/check.gif";
			c.ID = ID;
			cell.Controls.Add(c);
			m_dataControl = c;
		}

		public override void CreateRightEditColumn(TableCell cell) {
			Button c;

			c = new Button();
			c.CausesValidation = false;
			c.Click += new EventHandler(OnEnableBtnPressed);

			c.ID = ID;
			cell.Controls.Add(c);
			m_dataControl = c;
			// Shows the false state until OnDataItem supplies the bound value.
			RefreshDisplay(c, false);
		}

		private void OnEnableBtnPressed(object sender, EventArgs e) {
			enabled = !enabled;
			RefreshDisplay((Button)m_dataControl, enabled);
		}

		protected override void OnDataItem(object item)
		{
			if (m_dataControl is Button) {
				enabled = Convert.ToBoolean(item);
				RefreshDisplay((Button)m_dataControl, enabled);
			}
			else if (m_dataControl is Label || m_dataControl is Image) {
				m_fixed_value = (item is DBNull) ? false : Convert.ToBoolean(item);
				((Image)m_dataControl).Visible = m_fixed_value;
			}
		}

		protected override object GetDataItem()
		{
			if (m_dataControl is Button) {
				return enabled;
			}
			else {
				return m_fixed_value;
			}
		}

		private void RefreshDisplay(Button btn, bool state) {
			if (state) {
				Label = truelabel + "&nbsp;<img align=middle src=" + HttpContext.Current.Request.ApplicationPath + "/images/check.gif>&nbsp;|&nbsp;" + falselabel;
				// The button offers the opposite choice: with labels "On" and "Off" and state
				// true, it reads "Off".
				btn.Text = falselabel;
			}
			else {
				Label = truelabel + "&nbsp;|&nbsp;" + falselabel + "&nbsp;<img align=middle src=" + HttpContext.Current.Request.ApplicationPath + "/images/check.gif>";
				btn.Text = truelabel;
			}
			// When leftcell is null, only the Label text is updated.
			if (leftcell != null) {
				leftcell.Controls.Clear();
				leftcell.Controls.Add(new LiteralControl(Label));
			}
		}
	}
}
