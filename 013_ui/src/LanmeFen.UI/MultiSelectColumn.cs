/*
 * Renders a DataGrid column that puts one checkbox in each data row and keeps those checkboxes in
 * row order, so callers can read or set which rows are checked. Initialize resets the list and
 * counter. InitializeCell creates each checkbox with a sequential "index" attribute. On data
 * binding, each checkbox stores its row's DataField value as an "associated" attribute. Selection
 * works by position through SelectedIndex or by bound value through SelectedValue.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Resources;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using LanmeFen.UI.Controls;

namespace LanmeFen.UI.Fliplist {
	public class MultiSelectColumn : BoundColumn {

		private string groupname;
		private ArrayList multilist;
		private int multiindex;
		private bool mandatory;
		private LanmeFen.UI.FormTable.CheckBoxValidator validator;
		
		public MultiSelectColumn(string groupname, string field, string title, bool mandatory) 
		{
			HeaderText = title;
			DataField = field;
			this.groupname = groupname;
			this.mandatory = mandatory;
			this.ItemStyle.Width = new Unit(50, UnitType.Pixel);
			this.ItemStyle.Wrap = false;
			this.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
		}

		public string GroupName
		{
			get { return groupname;}
		}
		
		public bool Mandatory
		{
			get { return mandatory;}
			set { mandatory=value;}
		}
		/// <summary>
		/// The setter hands the validator the current list reference. Initialize replaces that
		/// list, so assign the validator after Initialize.
		/// </summary>
		public LanmeFen.UI.FormTable.CheckBoxValidator Validator
		{
			get { return validator; }
			set { validator = value;
				validator.CheckBoxList = multilist;}
		}
		
		/// <summary>
		/// Walks the checkboxes in order, unchecking each one before the match, checking the match,
		/// then stopping. Boxes after the match keep their state.
		/// </summary>
		private void 
		SetSelectedButton (int index) 
		{
			foreach (object objectInList in multilist) 
			{
				CheckBox checkbox = (CheckBox )objectInList;
				if (Convert.ToInt32 (checkbox.Attributes["index"]) == index ) 
				{
					checkbox.Checked = true;
					break;
				}
				checkbox.Checked = false;
			}
		}

		/// <summary>
		/// Only ever checks boxes whose "associated" value is in the list. It never unchecks any.
		/// </summary>
		public void
		SetSelectedButton (ArrayList list) 
		{
				foreach (object objectInList in multilist) 
				{
					CheckBox checkbox = (CheckBox )objectInList;
					string idstr = checkbox.Attributes["associated"];
					if(list.IndexOf(idstr) != -1)
					{
						checkbox.Checked=true;
					}
				}
		}

		public int[] SelectedIndex
		{
			get
			{
				ArrayList indexList = new ArrayList();
				foreach (object objectInList in multilist)
				{
					CheckBox checkbox = (CheckBox) objectInList;
					if (checkbox.Checked)
					{
                                                                              indexList.Add (checkbox.Attributes["index"]);
                              
					}
				}
				// Converts the collected "index" strings to ints, keeping row order.
				int[] list = new int[indexList.Count];
				int j = 0;
				foreach (string strList in indexList)
				{
					list[j++] = Convert.ToInt32 (strList);
				}
				return list;
			}
			set
			{
				if ( value != null )
				{
					// Cloning leaves the caller's array unsorted. Applying from the highest index
					// down works because each call clears only the boxes before its target.
					// Example: {3,1} gives 0 off, 1 on, 2 off, 3 on, and 4 or later unchanged.
					int[] sorted = (int[])value.Clone();
					Array.Sort(sorted);
					for (int i=sorted.Length-1; i>=0; i--) 
					{
						SetSelectedButton ((int)sorted[i]);
					}
				}
			}
		}
		public string[] SelectedValue
		{
			get
			{
				ArrayList indexList = new ArrayList();
				foreach (object objectInList in multilist)
				{
					CheckBox checkbox = (CheckBox) objectInList;
					if (checkbox.Checked)
					{
                                                                              indexList.Add (checkbox.Attributes["associated"]);
                              
					}
				}
				string[] list = new string[indexList.Count];
				int j = 0;
				foreach (string strList in indexList)
				{
					list[j++] = strList;
				}
				return list;
			}
			set
			{
				if ( value != null )
				{
					// Like the ArrayList overload, this only adds checks, so repeated values just
					// re-check the same box.
					for (int i=0; i<value.Length; i++) 
					{
						foreach (object objectInList in multilist) 
						{
							CheckBox checkbox = (CheckBox )objectInList;
							if (checkbox.Attributes["associated"].Equals(value[i])) 
							{
								checkbox.Checked = true;
							}
						}

					}
				}
			}

		}

		public ArrayList MultiList
		{
			get { return multilist; }
		}

		public override void Initialize()
		{
			multiindex = 0;
			multilist = new ArrayList ();
			base.Initialize ();
		}

		public override void InitializeCell(TableCell cell, int columnIndex, ListItemType itemType) 
		{
			// Header, footer and other row types keep BoundColumn rendering. Only data rows get a
			// checkbox and advance the counter.
			if (itemType != ListItemType.AlternatingItem && itemType != ListItemType.Item) 
			{
				base.InitializeCell (cell, columnIndex, itemType);
				return;
			}

			CheckBox checkbox = new CheckBox ();
			checkbox.EnableViewState = true;
			// The group name separates columns, and the counter makes each ID unique. The third
			// data row gets "CheckBox_<group>_2" with index "2".
			checkbox.ID = "CheckBox_"+groupname+"_" + Convert.ToString (multiindex);
			checkbox.Attributes.Add("index", Convert.ToString (multiindex));
			checkbox.DataBinding += new EventHandler (DataBindingHandler);
			cell.Controls.Add (checkbox);
			multiindex++;
			multilist.Add (checkbox);
		}

		private void DataBindingHandler(object sender, EventArgs e) 
		{
			CheckBox checkbox = (CheckBox)sender;
			DataGridItem dgitem = (DataGridItem)checkbox.NamingContainer;

			if (dgitem == null || dgitem.DataItem == null) 
			{
				return;
			}
			// The cast requires the grid to be bound to DataRowView items, such as a DataView.
			String dataItem = Convert.ToString(((DataRowView)dgitem.DataItem)[DataField]);

			checkbox.Attributes.Add("associated", dataItem);
		}
	}

}
