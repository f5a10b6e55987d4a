/*
 * A form row puts a LogoPosition, built from the two label strings, into its edit column and reads
 * back "Left" or "Right". The overview column stays empty, and incoming data is ignored, so the
 * edit control always starts at its default.
 */
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace LanmeFen.UI.FormTable
{
	/// <summary>
	/// Summary description for LogoPositionRow.
	/// </summary>
	public class LogoPositionRow: LabeledRow
	{
		public LogoPositionRow(string id, string label,string leftstr, string rightstr) : base(id, label)
		{

			this.rightstr=rightstr;
			this.leftstr=leftstr;
		}

		Control m_dataControl;
		string leftstr;
		string rightstr;				

		public override void CreateRightEditColumn(TableCell cell)
		{
			LogoPosition logoPosition = new LogoPosition(leftstr,rightstr);
			logoPosition.ID = ID;
			m_dataControl = logoPosition;
			cell.Controls.Add(logoPosition);
		}
		
		public override void CreateRightOverviewColumn(TableCell cell)
		{
		}

		protected override void OnDataItem(object item)
		{
		}
		
		protected override object GetDataItem()
		{
			// Before the edit column exists the field is null, and an empty string is returned.
			if (m_dataControl is LogoPosition)
			{
				return ((LogoPosition)m_dataControl).Value;
			}
			return "";
		}

		
	}
}
