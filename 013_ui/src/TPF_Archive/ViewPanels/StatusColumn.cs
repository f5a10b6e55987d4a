/*
 * Builds a two-state status column whose true and false states each get a label and an icon under
 * an icon folder, and exposes each state's icon and label as string properties.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using LanmeFen.UI;

namespace LanmeFen.UI.Fliplist 
{
	public class StatusColumn : GenericStatusColumn 
	{
		public StatusColumn( string field, string title ) : this( field, title, null )
		{
		}
		
		public StatusColumn( string field, string title, string path ) : base( field, title )
		{
			if( path != null )
			{
			 	PathToIcons = path;
			}
						
			// Icon URLs are built here, so later changes to PathToIcons leave them as they are;
			// use ImageStatusOn or ImageStatusOff instead.
			AddItem( true, "Enabled", PathToIcons + "status_up.gif" );
			AddItem( false, "Disabled", PathToIcons + "status_down.gif" );
		}
		
		public string ImageStatusOn 
		{
			get { return Images[true] as string; }
			set { Images[true] = value; }
		}

		public string ImageStatusOff 
		{
			get { return Images[false] as string; }
			set { Images[false] = value; }
		}
		
		public string StatusOnToolTip 
		{
			get { return Labels[true] as string; }
			set { Labels[true] = value; }
		}
		
		public string StatusOffToolTip 
		{
			get { return Labels[false] as string; }
			set { Labels[false] = value; }
		}

		/// <summary>
		/// Needs an active HTTP request; an application path of "/app/" gives "/app/images/". This
		/// initializer runs before the constructor body, so a non-null path argument replaces it.
		/// </summary>
		public string PathToIcons = HttpContext.Current.Request.ApplicationPath.TrimEnd('/') + "/images/";
	}
}
