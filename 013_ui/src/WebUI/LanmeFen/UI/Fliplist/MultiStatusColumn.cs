/*
 * Picks one of four two-character status keys for each row from two boolean data fields, and ties
 * each key to an icon and a tooltip. The constructor registers the four keys through AddItem, with
 * icon files under PathToIcons, and makes NONE the default key. The Image and ToolTip properties
 * read and write the Images and Labels entries under the same keys, and getDataKey gives the key
 * for a row.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace LanmeFen.UI.Fliplist {
	public class MultiStatusColumn : GenericStatusColumn {
		public string ImageStatusOne;
		public string DataField2;

		/// <summary>
		/// Set when the column is built, from the current request's application path with any
		/// trailing slash removed: "/" gives "/images/" and "/app" gives "/app/images/". It needs
		/// HttpContext.Current at construction time.
		/// </summary>
		public string PathToIcons = HttpContext.Current.Request.ApplicationPath.TrimEnd('/') +"/images/";
		/// <summary>
		/// In each key the first digit is DataField1's value and the second is DataField2's, so
		/// "10" means only the first field is true.
		/// </summary>
		private const string NONE = "00";
		private const string DOWNUP = "01";
		private const string UPDOWN = "10";
		private const string BOTH = "11";

		public string ImageStatusBoth {
			get {
				return Images[BOTH] as string;
			}
			set {
				Images[BOTH] = value;
			}
		}

		public string ImageStatusUpDown {
			get {
				return Images[UPDOWN] as string;
			}
			set {
				Images[UPDOWN] = value;
			}
		}

		public string ImageStatusDownUp {
			get {
				return Images[DOWNUP] as string;
			}
			set {
				Images[DOWNUP] = value;
			}
		}

		public string ImageStatusNone {
			get {
				return Images[NONE] as string;
			}
			set {
				Images[NONE] = value;
			}
		}

		public string StatusBothToolTip {
			get {
				return Labels[BOTH] as string;
			}
			set {
				Labels[BOTH] = value;
			}
		}

		public string StatusOneFirstToolTip {
			get {
				return Labels[UPDOWN] as string;
			}
			set {
				Labels[UPDOWN] = value;
			}
		}

		public string StatusOneSecondToolTip {
			get {
				return Labels[DOWNUP] as string;
			}
			set {
				Labels[DOWNUP] = value;
			}
		}

		public string StatusNoneToolTip {
			get {
				return Labels[NONE] as string;
			}
			set {
				Labels[NONE] = value;
			}
		}

		public string DataField1 {
			get {
				return DataField;
			}
			set {
				DataField = value;
			}
		}

		public MultiStatusColumn(string field1, string field2, string title) :
			this(field1, field2, title, null) {
		}

		public MultiStatusColumn(string field1, string field2, string title, string path) :
			base(field1, title) {
			DataField2 = field2;

			// A given path replaces the default before the icon URLs are built, so it must end
			// with its own separator.
			if (path != null) {
				PathToIcons = path;
			}

			AddItem(NONE, "None", PathToIcons + "status_dn_dn.gif");
			AddItem(DOWNUP, "OneSecond", PathToIcons + "status_dn_up.gif");
			AddItem(UPDOWN, "OneFirst", PathToIcons + "status_up_dn.gif");
			AddItem(BOTH, "Both", PathToIcons + "status_up_up.gif");

			DefaultKey = NONE;
		}

		protected override object getDataKey(Control control) {
			bool b1, b2;

			// Both casts throw if a field value isn't a bool, for example DBNull.
			b1 = (bool) getDataFieldValue(control, DataField1);
			b2 = (bool) getDataFieldValue(control, DataField2);

			if (b1 && b2) {
				return BOTH;
			}

			if (!b1 && !b2) {
				return NONE;
			}

			if (b1 && !b2) {
				return UPDOWN;
			}

			if (!b1 && b2) {
				return DOWNUP;
			}

			return null;
		}
	}
}
