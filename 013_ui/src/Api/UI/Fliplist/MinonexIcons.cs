/*
 * Represents icon lists as comma-separated "src=... alt=..." strings and displays such strings as
 * images in a DataGrid column. MinonexIconsList.ToString builds the string from MinonexIcon
 * entries. IconsColumn parses a string in the same format, read from its data field as each item
 * row binds, into Image controls.
 */
using System;
using System.Collections;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace LanmeFen.UI.Fliplist
{
   public class MinonexIconsList : ArrayList
   {
       /// <summary>
       /// The operator adds to the left-hand list and returns that same list rather than a new one,
       /// so list + icon changes list.
       /// </summary>
       public static MinonexIconsList operator + (MinonexIconsList iconsLst, MinonexIcon img) 
      {
         iconsLst.Add(img);
         return iconsLst;
      }

      /// <summary>
      /// Example: icons a.gif/Open and b.gif/Close give "src=a.gif alt=Open,src=b.gif alt=Close",
      /// the format IconsColumn parses.
      /// </summary>
      public override string ToString()
      {
         if( this.Count == 0 )
            return "";
         string ret = "";
         MinonexIcon icon;
         bool first = true;
         for( int i = 0; i < this.Count; i++ )
         {
            if( !first ) ret += ",";
            icon = this[i] as MinonexIcon;
            ret += icon.ToString();
            first = false;
         }
         return ret;
      }
   }

   public class MinonexIcon
   {
      string icon_url;
      string alt_text;
      public MinonexIcon( string iconurl, string alternatetext )
      {
         icon_url = iconurl;
         alt_text = alternatetext;
      }

      public string IconURL
      {
         get
         {
            return icon_url;
         }
      }
      public string AlternateText
      {
         get
         {
            return alt_text;
         }
      }

      /// <summary>
      /// Null fields are written as empty text, so the output always contains the src= and alt=
      /// markers.
      /// </summary>
      public override string ToString()
      {
         return string.Format( "src={0} alt={1}", icon_url == null ? "" : icon_url, alt_text == null ? "" : alt_text );
      }

   }

   public class IconsColumn : BoundColumn
   {

      public IconsColumn() : base()
      {
      }

      public IconsColumn (String field, String title)
         : this()
      {
         DataField = field;
         HeaderText = title;
      }

      #region Functions

      /// <summary>
      /// Only item and alternating rows get icons through the binding handler; header, footer and
      /// other rows keep the BoundColumn behavior.
      /// </summary>
      public override void InitializeCell( TableCell cell, int columnIndex,
                                           ListItemType itemType)
      {
         if ((itemType == ListItemType.AlternatingItem) ||
             (itemType == ListItemType.Item))
         {
            // This is a regular item or alternating item, so
            // register the event handler for the DataBinding
            // event. This is set to call
            // the method below.
            cell.DataBinding
               += new EventHandler(this.DataBindingHandler);
         }
         else
         {
            // Not a regular item or alternating item, so render as
            // you would for any other cell.
            base.InitializeCell(cell, columnIndex, itemType);
         }
      }

      protected void DataBindingHandler(Object sender, EventArgs e)
      {
         // Get the Cell to bind.
         // The sender parameter is of type TableCell.
         TableCell target = (TableCell)sender;
         
         // Get the containing DataGridItem.
         DataGridItem container = (DataGridItem)target.NamingContainer;

         // Rows with no data item, or with an empty or missing field value, leave the cell empty;
         // the cast below requires the grid to be bound to DataRowView items.
         if((null == container) ||
            (null == container.DataItem))
         {
            return;
         }
         // Get the data item to display in the cell.
         System.Data.DataRowView rowdata =
            (System.Data.DataRowView)container.DataItem;

         String strValue;
         
         strValue = rowdata[this.DataField] as String;

         if( null == strValue || "" == strValue )
            return;
         
         String[] iconInfoLst;

         if( -1 == strValue.IndexOf(",") )
         {
            iconInfoLst = new String[]{strValue};
         }
         else
         {
            iconInfoLst = strValue.Split(',');
         }

         String iconUrl, altText;
         String iconInfo;  // One item - <imgsrc> alt=<alttext>;
         Image img;
         int iAltTextStarting;
         

         for( int i = 0; i < iconInfoLst.Length; i++ )
         {            
            iconInfo = (String)iconInfoLst[i];
            iconInfo = iconInfo.Trim();
            
            // Entries whose alt= is missing or starts before index 4 are skipped, because the
            // first four characters are taken as the src= prefix. Example: in "src=a.gif
            // alt=Open", alt= is at index 10, so characters 4 to 9, trimmed, give a.gif and the
            // text after alt= gives Open.
            iAltTextStarting = iconInfo.IndexOf("alt=");
            if( iAltTextStarting < 4 )
               continue;

            iconUrl = iconInfo.Substring( 0, iAltTextStarting );
            // The first four characters are dropped without checking that they are actually src=.
            iconUrl = iconUrl.Substring(4);
            iconUrl = iconUrl.Trim();
            altText = iconInfo.Substring( iAltTextStarting + 4 );
            altText = altText.Trim();

            img = new Image();
            img.ImageUrl  = iconUrl;
            img.AlternateText = altText;
            target.Controls.Add(img);
            // HtmlUtil.nbsp(2) follows each image as a spacer between icons.
            target.Controls.Add( HtmlUtil.nbsp(2) );
         }
      }
   }
   #endregion
}
