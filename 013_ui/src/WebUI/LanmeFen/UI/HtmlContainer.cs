/*
 * Base for types that produce their markup as an Html value.
 */
using System.Web;
using System.Web.Caching;

namespace LanmeFen.UI {
	public abstract class HtmlContainer {
		public abstract Html RenderHtml();
	}
}
