using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections;

namespace LanmeFen.UI
{
	public class Html : ArrayList
	{
		public Html () : base ()
		{
		}

		public Html (object o) : base ()
		{
			Add (o);
		}

		public void Prepend (object obj)
		{
			base.Insert (0, obj);
		}

		private void AddObjectToList (object obj, ArrayList list)
		{
			if (obj is Control)
				list.Add ((Control) obj);
			else if (obj is Html)
				((Html) obj).AddToList (list);
			else if (obj is HtmlContainer) {
				Html retHtml = ((HtmlContainer) obj).RenderHtml ();
				retHtml.AddToList (list);
			}
			else if (obj is String) {
				Literal l = new Literal ();
				l.Text = (string) obj;
				list.Add (l);
			}
			else if (obj is ICollection) {
				foreach (object childObj in (ICollection) obj)
					AddObjectToList (childObj, list);
			}
		}

		// Describes how to convert an Html into a collection of ASP.NET controls.
		// This will descend into any constituent Html objects and HtmlContainers
		// and call AddToList() on them
		// In any basic Html object, this just goes through each object ...
		public void AddToList (ArrayList list)
		{
			foreach (object obj in this)
				AddObjectToList (obj, list);
		}

		public ICollection RenderToControls ()
		{
			ArrayList ret = new ArrayList ();
			AddToList (ret);
			return ret;
		}

		/// <summary>
		/// Describes how to render and Html into raw HTML text; this will descend into
		/// constituent parts for the most part
		/// </summary>
		/// <param name="output">The HtmlTextWriter where you want the content to go</param>
		public void Render (HtmlTextWriter output)
		{
			foreach (object obj in this) {
				Render (obj, output);
			}
		}

		private void Render (object obj, HtmlTextWriter output)
		{
			if (obj is Control)
				((Control) obj).RenderControl (output);
			else if (obj is Html) 
				((Html)obj).Render(output);
			else if (obj is HtmlContainer) {
				Html retHtml = ((HtmlContainer)obj).RenderHtml();
				retHtml.Render(output);
			}
			else if (obj is String) {
				Literal l = new Literal ();
				l.Text = (string)obj;
				l.RenderControl (output);
			}
			else {
				Literal l = new Literal ();
				l.Text = obj.ToString ();
				l.RenderControl (output);
			}
		}
		/**
		 * This (when used with the usual C# sugar of Html h = src + new Html ())
		 * allows us to add more things to the end of an HTML block
		 *
		 * One would be advised to not use this method because it is not 
		 * very space-efficient, but it has its uses.
		 */
		public static Html operator + (Html src, object e)
		{
			Html retval = new Html ((object) src);
			retval.Add (e);
			return retval;
		}
	}
}
