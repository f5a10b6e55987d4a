using System;
using System.Web;

namespace Minonex.CP.Lib
{
	/// <summary>
	/// Helpers of the administrators' pages.
	/// </summary>
	public class ISPAdminGlobals
	{
		/// <summary>
		/// Ends the request with a redirect to the task status page of the current area
		/// (ispadmin or siteadmin), which polls the queued operation by its id
		/// "queue:TransactionID" and then offers the way back: the return address when it
		/// succeeds, the error address (if given) when it fails. Both are taken relative
		/// to the calling page.
		/// </summary>
		public static void RedirectToAsyncStatusPage(string operationId, string returnUrl)
		{
			RedirectToAsyncStatusPage(operationId, returnUrl, null);
		}

		public static void RedirectToAsyncStatusPage(string operationId, string returnUrl, string onErrorUrl)
		{
			HttpContext context = HttpContext.Current;
			Uri page = context.Request.Url;
			string area = Globals.ISPAdminPath;
			if (page.AbsolutePath.StartsWith(Globals.OrgAdminPath + "/"))
				area = Globals.OrgAdminPath;

			string url = area + "/logs/async_status.aspx?QueueID=" + HttpUtility.UrlEncode(operationId)
				+ "&ReturnURL=" + HttpUtility.UrlEncode(new Uri(page, returnUrl).PathAndQuery);
			if (onErrorUrl != null)
				url += "&OnErrorURL=" + HttpUtility.UrlEncode(new Uri(page, onErrorUrl).PathAndQuery);
			context.Response.Redirect(url, true);
		}
	}
}
