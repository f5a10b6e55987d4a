/*
 * Builds a date-range row for a form table: two sets of month/day/year drop-down lists, each with
 * a placeholder item of value "0" at index 0, preselected to today's date. CreateOverviewRow must
 * run before FromDate or ToDate are read, since it creates the lists those getters parse. The
 * getters turn each set into a "day-month-year" string, clamping the day to the length of the
 * chosen month. A Search button's Command is forwarded through OnCommand to the row's own Command
 * event with the row as sender.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace LanmeFen.UI.FormTable
{
	/// <summary>
	/// Summary description for DateRangeRow.
	/// </summary>
	public class DateRangeRow : FormTableStaticRow
	{
		
		public DateRangeRow (int colspan)
		{
			this.colspan = colspan;
		}

		private int colspan;
		private string textfrom;
		private string textto;
		private System.Web.UI.WebControls.Button   cmdGO;
		private DropDownList ctrlD1;
		private DropDownList ctrlM1;
		private DropDownList ctrlY1;
		private DropDownList ctrlD2;
		private DropDownList ctrlM2;
		private DropDownList ctrlY2;

		public override void CreateOverviewRow(TableRow row)
		{
			
			ctrlD1=new DropDownList();	
			ctrlD1.Items.Add(_("MSGID_F41804G"));//Day
			ctrlD1.Items[0].Value = "0";
			
			ctrlM1=new DropDownList();
			ctrlM1.Items.Add(_("MSGID_F41804H"));//Month
			ctrlM1.Items[0].Value = "0";
			
			ctrlY1=new DropDownList();
			ctrlY1.Items.Add(_("MSGID_F41804I"));//Year
			ctrlY1.Items[0].Value = "0";
			
			ctrlD2=new DropDownList();		
			ctrlD2.Items.Add(_("MSGID_F41804G"));
			ctrlD2.Items[0].Value = "0";
			
			ctrlM2=new DropDownList();
			ctrlM2.Items.Add(_("MSGID_F41804H"));//Month
			ctrlM2.Items[0].Value = "0";
			
			ctrlY2=new DropDownList();
			ctrlY2.Items.Add(_("MSGID_F41804I"));//Year
			ctrlY2.Items[0].Value = "0";


			int i;

			// Because index 0 holds the placeholder, day i lands at index i, so the day number
			// doubles as its index; the month loop below follows the same pattern.
			for(i=1;i<32;i++)
			{
				ctrlD1.Items.Add(i.ToString());
				ctrlD1.Items[i].Value = i.ToString();

				ctrlD2.Items.Add(i.ToString());
				ctrlD2.Items[i].Value = i.ToString();

			}


			// j tracks the item index separately because years start at 2000: index 1 holds 2000
			// and index 51 holds 2050.
			int j=1;
			for (i=2000;i<2051;i++)
			{
				ctrlY1.Items.Add(i.ToString());
				ctrlY1.Items[j].Value = i.ToString();
				
				ctrlY2.Items.Add(i.ToString());
				ctrlY2.Items[j].Value = i.ToString();
				j++;
			}


			for(i=1;i<13;i++)
			{
				ctrlM1.Items.Add(i.ToString());
				ctrlM1.Items[i].Value = i.ToString();

				ctrlM2.Items.Add(i.ToString());
				ctrlM2.Items[i].Value = i.ToString();
			}

		    // Day and month values equal their indexes, so today's date selects them directly;
		    // year Y sits at index Y-1999, e.g. 2024 selects index 25, item "2024".
		    DateTime dt= DateTime.Now;			
			ctrlD1.SelectedIndex = dt.Day;
			ctrlD2.SelectedIndex = dt.Day;
			ctrlM1.SelectedIndex = dt.Month;
			ctrlM2.SelectedIndex = dt.Month;		
			ctrlY1.SelectedIndex = dt.Year-1999;
			ctrlY2.SelectedIndex = dt.Year-1999;

			LanmeFen.UI.Controls.EncLabel startweek=new LanmeFen.UI.Controls.EncLabel();			
			startweek.Text=_("MSGID_197476CC");//From
			LanmeFen.UI.Controls.EncLabel endweek=new LanmeFen.UI.Controls.EncLabel();
			endweek.Text=_("MSGID_335F34C1");//To												

			cmdGO = new System.Web.UI.WebControls.Button();
			cmdGO.Text = "Search";
			cmdGO.Command += new System.Web.UI.WebControls.CommandEventHandler(Button_Command);
			cmdGO.Width = Unit.Pixel(100);

			TableCell cell1 = new TableCell();
			cell1.Controls.Add(startweek);
			cell1.Controls.Add(HtmlUtil.nbsp());
			cell1.Controls.Add(HtmlUtil.nbsp());
			cell1.Controls.Add(ctrlM1);
			cell1.Controls.Add(ctrlD1);
			cell1.Controls.Add(ctrlY1);


			TableCell cell2 = new TableCell();
			cell2.Controls.Add(endweek);
			cell2.Controls.Add(HtmlUtil.nbsp());
			cell2.Controls.Add(HtmlUtil.nbsp());
			cell2.Controls.Add(ctrlM2);
			cell2.Controls.Add(ctrlD2);
			cell2.Controls.Add(ctrlY2);
		
			row.CssClass = "tableContent-subTitle";
			row.Cells.Add(cell1);
			row.Cells.Add(cell2);

			AddEmbeddedHelp(cell2);
		}

		protected void Button_Command(Object sender, CommandEventArgs e)
		{
			OnCommand(e);
		}
		
		/// <summary>
		/// Raises Command with this row as sender, so subscribers see the row rather than the inner
		/// button; with no handler attached nothing happens.
		/// </summary>
		protected virtual void OnCommand(CommandEventArgs e)
		{
			if (Command != null)
			{
				Command(this, e);
			}
		} 

		public string FromDate
		{
			get
			{				
			    int day;
				// The upper bound is the real month length only when both month and year are
				// chosen; with either still at placeholder "0" it falls back to 31.
				int maximum = (ctrlY1.SelectedItem.Value == "0" || ctrlM1.SelectedItem.Value == "0") ? 31 : DateTime.DaysInMonth(int.Parse(ctrlY1.SelectedItem.Value),int.Parse(ctrlM1.SelectedItem.Value));
				// An impossible day becomes the month's last day, e.g. 31 with month 2 and year
				// 2023 gives "28-2-2023"; parts are not zero-padded, and an unchosen day yields
				// "0".
				if(int.Parse(ctrlD1.SelectedItem.Value) > maximum)
					   day = maximum;
				else
					   day = int.Parse(ctrlD1.SelectedItem.Value);

				return day + "-" + ctrlM1.SelectedItem.Value + "-" + ctrlY1.SelectedItem.Value;
			}
			set
			{
				textfrom = value;
			}
		}
		
		public string ToDate
		{
			get
			{
				int day;
				// Same clamping as FromDate, applied to the second set of lists.
				int maximum = (ctrlY2.SelectedItem.Value == "0" || ctrlM2.SelectedItem.Value == "0") ? 31 : DateTime.DaysInMonth(int.Parse(ctrlY2.SelectedItem.Value),int.Parse(ctrlM2.SelectedItem.Value));
				if(int.Parse(ctrlD2.SelectedItem.Value) > maximum)
					day = maximum;
				else
					day = int.Parse(ctrlD2.SelectedItem.Value);

				return day + "-" + ctrlM2.SelectedItem.Value + "-" + ctrlY2.SelectedItem.Value;
			
			}
			set
			{
				textto = value;
			}
		}

		public event CommandEventHandler Command;
	}
}
