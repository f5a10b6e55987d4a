/*
 * Static helpers for building page markup. They return literal controls of repeated non-breaking
 * spaces or line breaks, tag wrappers that produce Html lists, and pass-throughs to HttpUtility
 * encoding and decoding.
 */
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace LanmeFen.UI
{
	public class HtmlUtil
	{
		/// <summary>
		/// Returns a control holding n non-breaking spaces.
		/// </summary>
		public static Control nbsp ()
		{
			return nbsp (1);
		}

		/// <summary>
		/// Example: n = 3 gives "&amp;nbsp;&amp;nbsp;&amp;nbsp;", and n of zero or less gives an
		/// empty literal.
		/// </summary>
		public static Control nbsp (int n)
		{
			StringBuilder retval = new StringBuilder ();
			for (int i = 0; i < n; i++)
				retval.Append ("&nbsp;");
			return new LiteralControl(retval.ToString());
		}

		public static Control Br ()
		{
			return Br (1);
		}

		public static Control Br (int n)
		{
			StringBuilder retval = new StringBuilder ();
			for (int i = 0; i < n; i++)
				retval.Append ("<br>");
			return new LiteralControl(retval.ToString());
		}
		
		/// <summary>
		/// The following tag helpers return an Html object.
		/// </summary>
		
		public static Html Bold (object o)
		{
			Html retval = SurroundWithTag (o, "b");
			return retval;
		}
	
		public static Html Italic (object o)
		{
			return SurroundWithTag (o, "i");
		}

		public static Html Center (object o)
		{
			return SurroundWithTag (o, "Center");
		}

		public static Html Td (object o)
		{
			return SurroundWithTag (o, "td");
		}

		public static Html Td (object o, string attr_str)
		{
			return SurroundWithTag (o, "td", attr_str);
		}

		public static Html Tr (object o)
		{
			return SurroundWithTag (o, "tr");
		}

		public static Html Tr (object o, string attr_str)
		{
			return SurroundWithTag (o, "tr", attr_str);
		}

		public static Html Table (object o)
		{
			return SurroundWithTag (o, "table");
		}

		public static Html Table (object o, string attr_str)
		{
			return SurroundWithTag (o, "table", attr_str);
		}

		/*
		 * This is a generic purpose method that puts < and > tags around object O
		 */ 
		public static Html SurroundWithTag (object o, string tag)
		{
			// The result is a three-item list: the opening tag, the wrapped object and the closing
			// tag, each tag followed by a newline. The object itself is turned into markup only
			// later, when the Html is rendered.
			Html retval = new Html(o);
	
			retval.Prepend ("<" + tag + ">\n");
			retval.Add ("</" + tag + ">\n");

			return retval;
		}
		
		public static Html SurroundWithTag (object o, string tag, string classstr)
		{
			Html retval = new Html (o);
				
			// classstr is written into the opening tag as is, so it can hold any attribute text.
			retval.Prepend ("<" + tag + " " + classstr + " >\n");
			retval.Add ("</" + tag + ">\n");

			return retval;
		}

		public static Html SingleTR (object o)
		{
			// Nests the object in a single cell of a single row; SingleTable then wraps that row
			// in a table.
			return Tr(Td(new Html (o)));
		}

		public static Html SingleTable (object o)
		{
			return Table (SingleTR (o));
		}

		// Takes two arguments: the <a>hreffed item and the reference
		public static Html Link (object o, string url)
		{
			// The url is placed into the href attribute without encoding.
			return SurroundWithTag (o, "a", "href=\"" + url + "\"");
		}
	
		public static string Encode(string str)
		{
			return HttpUtility.HtmlEncode(str);
		}
		public static string Decode(string str)
		{
			return HttpUtility.HtmlDecode(str);
		}

		public static string UrlEncode(string str)
		{
			return HttpUtility.UrlEncode(str);
		}
		public static string UrlDecode(string str)
		{
			return HttpUtility.UrlDecode(str);
		}
		
	}
}
