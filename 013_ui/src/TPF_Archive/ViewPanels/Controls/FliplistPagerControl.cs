/*
 * Renders a previous/next pager with numbered page links for a Fliplist as a one-row table and
 * turns clicks into page-change events. Positions come from the owning Fliplist's zero-based
 * CurrentPageIndex and its PageCount; shown numbers are one-based. Numbers appear in blocks of
 * ten, with ellipsis links to the neighbouring blocks. Each link posts back to this control with
 * the target zero-based index, and RaisePostBackEvent bubbles it as a DataGridPageChangedEventArgs
 * for the parent to handle.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

using LanmeFen.UI;

namespace LanmeFen.UI.Fliplist
{
	class FliplistPagerControl : WebControl, IPostBackEventHandler
	{
		private Fliplist _fliplist;

		public FliplistPagerControl( Fliplist fliplist ) 
		{
			_fliplist = fliplist;
			ID = "pagerCtrl";
		}

		protected override HtmlTextWriterTag TagKey 
		{
			get { return HtmlTextWriterTag.Table; }
		}

		protected override void AddAttributesToRender( HtmlTextWriter writer )
		{
			base.AddAttributesToRender( writer );
			writer.AddAttribute( HtmlTextWriterAttribute.Name, UniqueID );
			writer.AddAttribute( HtmlTextWriterAttribute.Border, "0" );
			writer.AddAttribute( HtmlTextWriterAttribute.Cellpadding, "0" );
			writer.AddAttribute( HtmlTextWriterAttribute.Cellspacing, "0" );
		}

		protected override void RenderContents( HtmlTextWriter writer ) 
		{
			writer.RenderBeginTag( HtmlTextWriterTag.Tr );

			// prev nav
			int prevPageNumber = CurrentPageIndex - 1;
			// The link is built even on the first page, where the index is -1, but
			// RenderFlipButton attaches it only when the button is enabled.
			string prevPageClick = Page.ClientScript.GetPostBackClientHyperlink(this,prevPageNumber.ToString());
			RenderFlipButton( writer, PrevEnabled, "button-prev", "button-prev-disabled", prevPageClick );

			// page numbers
			RenderPageNumbers( writer );

			// next nav
			int nextPageNumber = CurrentPageIndex + 1;
			string nextPageClick = Page.ClientScript.GetPostBackClientHyperlink(this,nextPageNumber.ToString());
			RenderFlipButton( writer, NextEnabled, "button-next", "button-next-disabled", nextPageClick );

			writer.RenderEndTag();
		}

		protected void RenderFlipButton( HtmlTextWriter writer, bool enabled, 
				string onClass, string offClass, string link ) 
		{
			writer.RenderBeginTag( HtmlTextWriterTag.Td );
			// The attributes are added after the td is opened, so they land on the following div,
			// not the cell.
			if( enabled ) 
			{
				writer.AddAttribute( HtmlTextWriterAttribute.Class, onClass );
				writer.AddAttribute( HtmlTextWriterAttribute.Onclick, link );
			}
			else
			{
				writer.AddAttribute( HtmlTextWriterAttribute.Class, offClass );
			}
			writer.RenderBeginTag( HtmlTextWriterTag.Div );
			writer.RenderEndTag();
			writer.RenderEndTag();
		}
		
		protected void RenderJumpToPageString( HtmlTextWriter writer, string text, int pageNumber ) 
		{
			// Converts the one-based page number to the zero-based index carried by the postback.
			int pi = pageNumber - 1;
			string link = Page.ClientScript.GetPostBackClientHyperlink(this,pi.ToString());
			writer.AddAttribute( HtmlTextWriterAttribute.Href, link );
			writer.RenderBeginTag( HtmlTextWriterTag.A );
			writer.Write( HtmlUtil.Encode( text ) );
			writer.RenderEndTag();
		}

		protected void RenderPageNumbers( HtmlTextWriter writer ) 
		{
			writer.RenderBeginTag( HtmlTextWriterTag.Td );
			writer.Write( "&nbsp;&nbsp;" );
			
			writer.AddAttribute( HtmlTextWriterAttribute.Nowrap, "nowrap" );
			writer.AddAttribute( HtmlTextWriterAttribute.Class, "subhead-middle" );
			writer.RenderBeginTag( HtmlTextWriterTag.Span );

			// page number string, e.g. 1 [ 2 ] 3 
			if( HasElipsesBefore ) 
			{
				RenderJumpToPageString( writer, "...", FirstPageNumberToRender - 1 );
			}
			// The localized label follows any leading ellipsis and precedes the numbers.
			writer.Write( _( "MSGID_336C3E9D" ) );
			writer.Write( "&nbsp;" );
			for( int i = FirstPageNumberToRender; i <= LastPageNumberToRender; i++ ) 
			{
				// The current page is shown in brackets as plain text, not a link.
				if( i == CurrentPageNumber ) 
				{
					writer.Write( "[&nbsp;" + i + "&nbsp;]" );
				} 
				else 
				{
					RenderJumpToPageString( writer, "" + i, i );
				}
				writer.Write( "&nbsp;&nbsp;" );
			}
			if( HasElipsesAfter ) 
			{
				RenderJumpToPageString( writer, "...", LastPageNumberToRender + 1 );
				writer.Write( "&nbsp;&nbsp;" );
			}				
			writer.RenderEndTag();
			writer.RenderEndTag();
		}
		
		protected bool PrevEnabled 
		{
			get { return CurrentPageIndex > 0; }
		}

		protected bool NextEnabled 
		{
			// With 5 pages, index 4 gives 5 < 5, so Next is disabled.
			get { return CurrentPageIndex + 1 < PageCount; }
		}
		
		protected int CurrentPageIndex 
		{
			get { return _fliplist.CurrentPageIndex; }
		}

		protected int CurrentPageNumber 
		{
			get { return CurrentPageIndex + 1; }
		}

		protected int PageCount 
		{
			get { return _fliplist.PageCount; }
		}

		protected int FirstPageNumberToRender 
		{
			// Start of the block of ten holding the current page: index 23 gives 23 - 3 + 1 = 21,
			// so pages 21 to 30 are shown.
			get { return CurrentPageIndex - ( CurrentPageIndex % 10 ) + 1; }
		}

		protected int LastPageNumberToRender 
		{
			get 
			{
				// Capped at PageCount: with 25 pages and first 21, the last is 25 and no trailing
				// ellipsis appears.
				int last = FirstPageNumberToRender + 10 - 1;
				if( last > PageCount ) 
				{
					return PageCount;
				}
				return last;
			}
		}

		protected bool HasElipsesBefore 
		{
			// The leading ellipsis links to the last page of the previous block, e.g. 20 when the
			// block starts at 21.
			get { return FirstPageNumberToRender != 1; }
		}

		protected bool HasElipsesAfter 
		{
			get { return LastPageNumberToRender < PageCount; }
		}

		public void RaisePostBackEvent( string eventArgument ) 
		{
			// The argument is the zero-based index written by the links above; Int32.Parse throws
			// on a non-numeric value.
			int newPageIndex = Int32.Parse( eventArgument );
			RaiseBubbleEvent( this, new DataGridPageChangedEventArgs( this, newPageIndex ) );
		}
		public string _(string str)
		{ return LanmeFen.UI.I18N.GlobalStrings.GetString(str); }
	}
}
