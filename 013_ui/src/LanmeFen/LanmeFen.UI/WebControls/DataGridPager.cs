/*
 * Renders a one-row pager bar holding an items-per-page drop-down, a localized label and a
 * FliplistPagerControl built for the same Fliplist. A change in the drop-down posts back and is
 * re-raised as ItemsPerPageChanged. Page-change events bubbled up from child controls are caught
 * in OnBubbleEvent and re-raised as PageIndexChanged, so a parent subscribes to this box rather
 * than to its children.
 */
using System;
using System.Web;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI;
using System.Web.UI.WebControls;
using LanmeFen.UI.Controls;
using LanmeFen.UI.I18N;

namespace LanmeFen.UI.Fliplist
{
	/// <summary>
	/// Pager bar for a Fliplist with an items-per-page selector and the page flippers.
	/// </summary>
	public class FliplistPagerBox : WebControl, System.Web.UI.INamingContainer 
	{
		private DropDownList _itemsPerPageControl = null; 
		public event EventHandler ItemsPerPageChanged;
		private FliplistPagerControl _pagerControl = null; 
		public event DataGridPageChangedEventHandler PageIndexChanged;

		private Fliplist _fliplist;

		public FliplistPagerBox(Fliplist fliplist)
		{
			_fliplist = fliplist;
			// A fixed ID keeps the IDs of the child controls, which this naming container scopes,
			// the same on every request, so posted values and events reach the same drop-down.
			this.ID = "pagerBox";
		}

		/// <summary>CreateChildControls - Called by the framework to have child controls added
		/// </summary>
		protected override void CreateChildControls() 
		{
			Table table = new Table();
			table.Width = Unit.Percentage(100);
			table.CssClass = "windowBorder-dashbardContent";
			this.Controls.Add( table );
			
			TableRow topRow = new TableRow();
			table.Controls.Add( topRow );
			topRow.CssClass = "pagination";
					  
			TableCell itemsPerPage = new TableCell();
			topRow.Controls.Add( itemsPerPage );
			itemsPerPage.CssClass = "flipper";
			itemsPerPage.Width = Unit.Pixel( 40 );                           
			_itemsPerPageControl = new DropDownList();
			_itemsPerPageControl.ID = "itemsPerPage";
			_itemsPerPageControl.SelectedIndexChanged += new EventHandler(_itemsPerPageControl_SelectedIndexChanged);
			// Posting back on every selection is what makes SelectedIndexChanged, and in turn
			// ItemsPerPageChanged, fire as soon as the user picks a size.
			_itemsPerPageControl.AutoPostBack = true;
			PrepareItemsPerPageControl();
			itemsPerPage.Controls.Add(_itemsPerPageControl);                                           
			
			TableCell position = new TableCell();
			topRow.Controls.Add( position );

			LanmeFen.UI.Controls.EncLabel perPageLabel = new LanmeFen.UI.Controls.EncLabel(_("MSGID_C47ADE9"));
			perPageLabel.CssClass = "subhead-middle";
			position.Controls.Add( perPageLabel );                       
			
			TableCell flippers = new TableCell();
			topRow.Controls.Add( flippers );
			flippers.CssClass = "flipper";
			flippers.HorizontalAlign = HorizontalAlign.Right;

			_pagerControl = new FliplistPagerControl( _fliplist );
			flippers.Controls.Add( _pagerControl );			
		}

		public string ItemsPerPage
		{
			get
			{
				// Builds the children on demand, so the property can be read or set before the
				// framework has called CreateChildControls.
				EnsureChildControls();
				return _itemsPerPageControl.SelectedValue;
			}
			set
			{
				EnsureChildControls();
				// The value must be one of the item values: "5", "10", "25", "50" or "all".
				_itemsPerPageControl.SelectedValue = value;
			}
		}

		protected void PrepareItemsPerPageControl()
		{
			_itemsPerPageControl.Items.Add("5");
			_itemsPerPageControl.Items.Add("10");
			_itemsPerPageControl.Items.Add("25");
			_itemsPerPageControl.Items.Add("50");
			// Only this item has a value that differs from its text: its text is localized, while
			// its value stays "all" for whoever reads ItemsPerPage.
			_itemsPerPageControl.Items.Add(new ListItem(_("MSGID_276"), "all"));
		}

		protected void _itemsPerPageControl_SelectedIndexChanged( object sender, EventArgs args )
		{
			OnItemsPerPageChanged( args );
		}

		protected void OnItemsPerPageChanged(EventArgs args)
		{
			if ( ItemsPerPageChanged != null ) 
			{
				ItemsPerPageChanged(this, args);
			}
		}

		protected virtual void OnPageIndexChanged( DataGridPageChangedEventArgs e )
		{
			if ( PageIndexChanged != null ) 
			{
				PageIndexChanged(this, e);
			}
		}

		
		/// <summary>
		/// Returning true stops bubbling once page-change arguments are re-raised here; any other
		/// event returns false and keeps rising to the parent.
		/// </summary>
		protected override bool OnBubbleEvent(object source, EventArgs args)
		{
			if (args is DataGridPageChangedEventArgs)
			{
				OnPageIndexChanged(args as DataGridPageChangedEventArgs);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Maps a message ID to its localized text through GlobalStrings.
		/// </summary>
		public string _( string str )
		{
			return GlobalStrings.GetString(str);
		}
	}

}
