/*
 * Defines DataGrid columns that put one radio button in each data row. Buttons override UniqueID
 * to drop the row's part of the ID. RadioSelectColumn numbers its buttons across the whole grid
 * and keeps them in a list. Binding adds a client-side onclick script that copies the row's value
 * into an assigned TextBox, and SelectedValue reads and writes through that TextBox.
 */
using System;
using System.Web;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using System.Web.UI;
using System.Web.UI.WebControls;
using LanmeFen.UI.Controls;
using LanmeFen.UI.I18N;

namespace LanmeFen.UI.Fliplist
{
	/// <summary>
	/// RadioButton declared in order to expose field UniqueID.
	/// </summary>
	public class RadioButton2 : RadioButton
	{
		public override string UniqueID
		{
			get 
			{
				// Worked example: "grid:_ctl2:Button_g_0" is cut to "grid:_ctl2", then to "grid",
				// and returned as "grid:Button_g_0". The base ID must contain at least two ':'
				// separators, or LastIndexOf returns -1 and Substring throws.
				string uid = base.UniqueID;
				uid = uid.Substring(0, uid.LastIndexOf(":"));
				uid = uid.Substring(0, uid.LastIndexOf(":"));
				return uid + ":" + this.ID;
			}
		}
	}

	/// <summary>
	/// class newRadioSelectColumn - declare a column from which a radio button is chosen (for a default values)
	/// </summary>
	public class newRadioSelectColumn : BoundColumn
	{
		private string groupname;

		/// <summary>newRadioSelectColumn constructor</summary>
		public newRadioSelectColumn(string groupname, string field, string title, bool mandatory) : base()
		{
			this.HeaderText = title;
			this.DataField = field;
			
			this.groupname = groupname;

			this.ItemStyle.Width = new Unit(50, UnitType.Pixel);
			this.ItemStyle.Wrap = false;
			this.ItemStyle.HorizontalAlign = HorizontalAlign.Center;

			m_buttons = new Hashtable();
		}
		

		/// <summary>Property GroupName</summary>
		public string GroupName
		{
			get
			{
				return groupname;
			}
		}


		/// <summary>Property SelectedValue</summary>
		public string SelectedValue
		{
			get
			{
				return "TODO"; 
			}
			set
			{
			}
		}

		private Hashtable m_buttons;
		/// <summary>InitializeCell function</summary>
		public override void InitializeCell(TableCell cell, int columnIndex, ListItemType itemType) 
		{
			// Header, footer and other non-data rows get the ordinary bound-column cell. Only Item
			// and AlternatingItem rows get a radio button.
			if( itemType != ListItemType.AlternatingItem &&
				itemType != ListItemType.Item ) 
			{
				base.InitializeCell(cell, columnIndex, itemType);
				return;
			}


			RadioButton2 button = new RadioButton2();
			button.GroupName = groupname;
			button.Checked = false;

			button.DataBinding += new EventHandler(this.DataBindingHandler);

			cell.Controls.Add( button );
		}

		/// <summary>DataBindingHandler event</summary>
		private void DataBindingHandler(Object sender, EventArgs e)
		{
			RadioButton2 button = (RadioButton2)sender;
			DataGridItem container = (DataGridItem)button.NamingContainer;
			if( container == null || container.DataItem == null)
			{
				return;
			}
			// The bound field must hold a string, because the cast fails on any other type. The
			// HTML-encoded value becomes the button's ID.
			string value = HttpUtility.HtmlEncode((string)((DataRowView)container.DataItem)[DataField]);

			button.ID = value;
			m_buttons[button.ID] = value;
			
		}
	}


	public class RadioSelectColumn : BoundColumn
	{
		private string groupname;
		private ArrayList radiolist;
		/// <summary>
		/// Counts buttons across every data row of the grid, not per row, so each button ID is
		/// unique within the group.
		/// </summary>
		private int radioindex;
		private TextBox text = null;
		private bool mandatory;

		public RadioSelectColumn (string groupname, string field, string title, bool mandatory) : base()
		{
			this.HeaderText = title;
			this.DataField = field;
			
			this.groupname = groupname;
			radioindex = 0;
			radiolist = new ArrayList();
			this.mandatory = mandatory;

			this.ItemStyle.Width = new Unit(50, UnitType.Pixel);
			this.ItemStyle.Wrap = false;
			this.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
		}

		/// <summary>
		/// Call this before the grid rebuilds its rows. Otherwise numbering continues from the last
		/// count and the list keeps stale buttons.
		/// </summary>
		public void CleanUp()
		{
			radioindex = 0;
			radiolist.Clear();
		}

		public string GroupName
		{
			get
			{
				return groupname;
			}
		}

		public TextBox TextBox
		{
			get
			{
				return text;
			}
			set
			{
				text = value;
			}
		}

		public bool Mandatory
		{
			get
			{
				return mandatory;
			}
			set
			{
				mandatory = value;
			}
		}

		public string SelectedValue
		{
			get
			{
				return text.Text;
			}
			set
			{
				// Checks the first button whose "associated" attribute equals the value, copies
				// the value into the TextBox and stops. If no button matches, nothing changes.
				foreach( Object obj in radiolist )
				{
					RadioButton2 button = (RadioButton2)obj;
					if( button.Attributes["associated"].Equals(value) )
					{
						button.Checked = true;
						text.Text = value;
						break;
					}
				}
			}
		}

		public ArrayList RadioList
		{
			get
			{
				return radiolist;
			}
		}

		public override void InitializeCell(TableCell cell, int columnIndex, ListItemType itemType) 
		{
			if( itemType != ListItemType.AlternatingItem &&
				itemType != ListItemType.Item ) 
			{
				base.InitializeCell(cell, columnIndex, itemType);
				return;
			}


			RadioButton2 button = new RadioButton2();
			button.GroupName = groupname;
			button.Checked = false;
			button.EnableViewState = true;
			// With group "g", the third data row gets "Button_g_2" and attribute index="2".
			button.ID = "Button_" + groupname + "_" + Convert.ToString(radioindex);
			button.Attributes.Add("index", Convert.ToString(radioindex));

			button.DataBinding += new EventHandler(this.DataBindingHandler);

			cell.Controls.Add( button );
			radioindex++;
			radiolist.Add(button);
		}

		private void DataBindingHandler(Object sender, EventArgs e)
		{
			RadioButton2 button = (RadioButton2)sender;
			DataGridItem container = (DataGridItem)button.NamingContainer;
			if( container == null || container.DataItem == null)
			{
				return;
			}
			string value = HttpUtility.HtmlEncode((string)((DataRowView)container.DataItem)[DataField]);
			// The encoded value stored here is what SelectedValue compares against, and it is what
			// the script writes into the TextBox.
			button.Attributes.Add("associated", value);
			button.Attributes.Add("language", "javascript");
			StringBuilder buttonsb = new StringBuilder(button.UniqueID);
			// The TextBox property must be set before data binding, because its UniqueID is read
			// here.
			StringBuilder textsb = new StringBuilder(text.UniqueID);
			// Client element IDs are formed by replacing ':' with '_' in the server unique IDs, so
			// "grid:Button_g_0" is looked up as "grid_Button_g_0".
			buttonsb.Replace( Convert.ToChar( ":" ), Convert.ToChar( "_" ) );
			textsb.Replace( Convert.ToChar( ":" ), Convert.ToChar( "_" ) );
			string buttonid = buttonsb.ToString();
			string textid = textsb.ToString();
			
			button.Attributes.Add("onclick", "btnelem=document.getElementById(\"" + buttonid + "\"); textelem=document.getElementById(\"" + textid + "\"); textelem.value=\"" + value + "\";");
		}
	}
}
