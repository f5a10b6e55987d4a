/*
 * Supplies the main-frame address from the DestUrl request value.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Minonex.CP.Lib;

namespace Minonex.CP.siteadmin
{
	public class frame : System.Web.UI.Page
	{
		public string MainURL
		{
			get
			{
				string u = Request["DestUrl"];
				if (null != u && u != "")
				{
					Uri target;
					// A value like "users/list.aspx" resolves against the current URL; a different
					// scheme, host or port, or a value that cannot be parsed, gives an empty
					// string.
					if (Uri.TryCreate(Request.Url, u, out target)
						&& Uri.Compare(target, Request.Url, UriComponents.SchemeAndServer,
							UriFormat.SafeUnescaped, StringComparison.OrdinalIgnoreCase) == 0)
					{
						return target.AbsoluteUri;
					}
				}
				return "";
			}
		}
	}
}
