/*
 * Trace listener that, during an HTTP request, prefixes each WriteLine message with the request
 * ID, session ID, URL path and HTTP method before writing it.
 */
namespace Minonex.CP.common
{
	using System;
	using System.IO;
	using System.Diagnostics;
	using System.Web;
	using LanmeFen.UI;

	public class CPTraceListener : TextWriterTraceListener
	{
		public CPTraceListener(Stream stream, string name) : base(stream, name)
		{

			
		}

		public override void WriteLine(string message)
		{
			HttpContext context = System.Web.HttpContext.Current;
			if (context != null)
			{
				int sessionID = 0;
				int requestID = 0;
				// Handlers that are not a BaseWebForm leave both IDs at 0.
				if (context.Handler is BaseWebForm)
				{
					BaseWebForm page = (BaseWebForm)context.Handler;
					requestID = page.RequestID;
					sessionID = page.SessionID;
				}
				
				// The d5 format zero-pads to five digits. Request 42 and session 7 on
				// /default.aspx with GET give "00042 00007 /default.aspx GET message". Outside a
				// request the message is written unchanged.
				message = String.Format("{0:d5} {1:d5} {2} {3} {4}", requestID, sessionID, context.Request.Url.AbsolutePath, context.Request.RequestType, message);
			}
			base.WriteLine(message);
		}
	}
}
