/*
 * Draws a row of tabs above a bordered content panel and renders the panel's child controls inside
 * it. Tabs are kept in insertion order in a ListDictionary keyed by their text, and the selected
 * tab is remembered by text. Render writes three tables in turn: the tab strip with a border row
 * whose cells line up under each tab, the content table holding the children, and the bottom
 * border. Unselected tabs navigate by setting location.href to their URL on click.
 */
using System.Collections;
using System.Collections.Specialized;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace LanmeFen.UI.Navigation
{
	public class TabNavigation : Panel
	{
		public void AddTab( string text, string url )
		{
			AddTab( text, url, false );
		}

		public void AddTab( string text, string url, bool selected )
		{
			// ListDictionary.Add throws ArgumentException on a duplicate key, so two tabs cannot
			// share the same text. If several tabs are marked selected, the last one wins.
			_items.Add( text, url );
			if( selected )
			{
				_selected_item = text;
			}
		}

		protected override void Render( HtmlTextWriter writer )
		{
			writer.AddAttribute( HtmlTextWriterAttribute.Width, "100%" );
			writer.AddAttribute( HtmlTextWriterAttribute.Border, "0" );
			writer.AddAttribute( HtmlTextWriterAttribute.Cellpadding, "0" );
			writer.AddAttribute( HtmlTextWriterAttribute.Cellspacing, "0" );
			writer.AddAttribute( HtmlTextWriterAttribute.Class, "tabsTable" );
			writer.RenderBeginTag( HtmlTextWriterTag.Table );
			writer.RenderBeginTag( HtmlTextWriterTag.Tr );

			RenderTd( writer, "&nbsp;", "contentWindow-aboveCorners" );
			IDictionaryEnumerator e = _items.GetEnumerator();

			while( e.MoveNext() )
			{
				string text = HtmlUtil.Encode( e.Key as string );
				string url = HtmlUtil.Encode( e.Value as string );
				// Selection is by text; the default empty string matches no tab unless a tab has
				// empty text.
				bool selected = _selected_item == (string)e.Key;
				RenderTab( writer, text, url, selected );			
			}

			writer.AddAttribute( HtmlTextWriterAttribute.Width, "100%" );
			writer.AddAttribute( HtmlTextWriterAttribute.Class, "tab-bspacer" );
			writer.RenderBeginTag( HtmlTextWriterTag.Td );
			writer.Write( "&nbsp;" );
			writer.RenderEndTag();

			writer.AddAttribute( HtmlTextWriterAttribute.Class, "contentWindow-aboveCorners" );
			writer.RenderBeginTag( HtmlTextWriterTag.Td );
			writer.Write( "&nbsp;" );
			writer.RenderEndTag();			

			writer.RenderEndTag();


			writer.RenderBeginTag( HtmlTextWriterTag.Tr );
			RenderTd( writer, "&nbsp;", "contentWindow-topLeft" );
		
			// Rewinds the enumerator to walk the tabs again for the border row.
			e.Reset();
			while( e.MoveNext() )
			{
				// Each border cell spans the three cells of one tab (left cap, body, right cap);
				// the attribute is picked up by the td that RenderTd opens next.
				writer.AddAttribute( HtmlTextWriterAttribute.Colspan, "3" );
				bool selected = _selected_item == (string)e.Key;
				if( selected )
				{
					RenderTd( writer, "&nbsp;", "contentWindow-tabOn" );
				}
				else
				{
					RenderTd( writer, "&nbsp;", "contentWindow-top" );
				}
			}

			// These two cells sit under the spacer and the right corner cell of the tab row.
			RenderTd( writer, "&nbsp;", "contentWindow-top" );
			RenderTd( writer, "&nbsp;", "contentWindow-topRight" );

			writer.RenderEndTag();

			// close tabs layout tabel
			writer.RenderEndTag();

			// begin content layout table
			writer.AddAttribute( HtmlTextWriterAttribute.Width, "100%" );
			writer.AddAttribute( HtmlTextWriterAttribute.Border, "0" );
			writer.AddAttribute( HtmlTextWriterAttribute.Cellpadding, "0" );
			writer.AddAttribute( HtmlTextWriterAttribute.Cellspacing, "0" );
			writer.RenderBeginTag( HtmlTextWriterTag.Table );

			// top borders
			writer.RenderBeginTag( HtmlTextWriterTag.Tr );
			RenderTd( writer, "&nbsp;", "contentWindow-left" );
			writer.AddAttribute( HtmlTextWriterAttribute.Class, "contentWindow-inside" );
			writer.AddAttribute( HtmlTextWriterAttribute.Width, "100%" );
			writer.RenderBeginTag( HtmlTextWriterTag.Td );

			// Render is fully overridden without calling the base, so the Panel's own tag isn't
			// written and children appear only inside this cell.
			RenderChildren( writer );

			writer.RenderEndTag();
			RenderTd( writer, "&nbsp;", "contentWindow-Right" );
			writer.RenderEndTag();

			// close contents table
			writer.RenderEndTag();

			writer.AddAttribute( HtmlTextWriterAttribute.Width, "100%" );
			writer.AddAttribute( HtmlTextWriterAttribute.Border, "0" );
			writer.AddAttribute( HtmlTextWriterAttribute.Cellpadding, "0" );
			writer.AddAttribute( HtmlTextWriterAttribute.Cellspacing, "0" );
			writer.RenderBeginTag( HtmlTextWriterTag.Table );

			writer.RenderBeginTag( HtmlTextWriterTag.Tr );
			RenderTd( writer, "&nbsp;", "contentWindow-botmLeft" );

			// The width is consumed by the next td, the bottom middle border cell.
			writer.AddAttribute( HtmlTextWriterAttribute.Width, "100%" );
			RenderTd( writer, "&nbsp;", "contentWindow-botm" );
			RenderTd( writer, "&nbsp;", "contentWindow-botmRight" );

			writer.RenderEndTag();

			writer.RenderEndTag();
		}
		
		/// <summary>
		/// Writes three cells per tab, a left cap, the body and a right cap, with classes prefixed
		/// tab-on or tab-off.
		/// </summary>
		protected virtual void RenderTab( HtmlTextWriter writer, string text, string url, bool isSelected )
		{
			string base_class = isSelected ? "tab-on" : "tab-off";
			RenderTd( writer, "", base_class + "-capLeft" );
			writer.AddAttribute( HtmlTextWriterAttribute.Class, base_class );
			if( !isSelected )
			{
				// For a URL of list.aspx this gives javascript:location.href='list.aspx'; the
				// selected tab gets no onclick.
				string js = string.Format( "javascript:location.href='{0}'", url );
				writer.AddAttribute( HtmlTextWriterAttribute.Onclick, js );
			}
			writer.RenderBeginTag( HtmlTextWriterTag.Td );
			writer.Write( HtmlUtil.Encode( text ) );
			writer.RenderEndTag();			
			RenderTd( writer, "", base_class + "-capRight" );
		}

		/// <summary>
		/// Attributes the caller adds just before this call also attach to this td.
		/// </summary>
		protected virtual void RenderTd( HtmlTextWriter writer, string text, string classname )
		{
			writer.AddAttribute( System.Web.UI.HtmlTextWriterAttribute.Class, classname );
			writer.RenderBeginTag( HtmlTextWriterTag.Td );
			writer.Write( text );
			writer.RenderEndTag();
		}

		ListDictionary _items = new ListDictionary();
		string _selected_item = "";
	}
}
