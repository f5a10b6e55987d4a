/*
 * Keeps a value in a hidden form field so it travels with the page without being shown. OnDataItem
 * writes the value as a string and GetDataItem reads it back.
 */
namespace LanmeFen.UI.FormTable
{
	using System;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	/// <summary>
	/// Summary description for HiddenRow.
	/// </summary>
	public class HiddenRow : SingleColumnDataRow
	{
		protected Control m_dataControl;

		public HiddenRow(string id) : base(id) {}

		public override void CreateOverviewColumn(TableCell cell)
		{
			// Overview mode reuses the edit control, so the hidden value is present in both modes.
			CreateEditColumn(cell);
		}

		public override void CreateEditColumn(TableCell cell)
		{
			HtmlInputHidden c;
			
			c = new HtmlInputHidden();
			c.ID = ID;
			cell.Controls.Add(c);
			m_dataControl = c;
		}

		protected override void OnDataItem(object item)
		{
			if (m_dataControl is HtmlInputHidden) {
				((HtmlInputHidden)m_dataControl).Value = Convert.ToString(item);
			}
		}

		protected override object GetDataItem()
		{
			return ((HtmlInputHidden)m_dataControl).Value;
		}
	}
}
