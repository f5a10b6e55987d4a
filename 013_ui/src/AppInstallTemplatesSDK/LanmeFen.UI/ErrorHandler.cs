/*
 * Turns a severity, a short message and an optional exception into an HTML status line made of a
 * severity ball image, the encoded message and the exception details. The four-argument
 * constructor logs the exception unless told to skip, wraps it as an SDPException and snapshots
 * its surroundings into ExcDetails. The shorter constructors either chain into it or only set
 * severity, message and image paths, which needs an active HTTP context. getMessage joins the
 * rendered parts. RenderDetails takes nested details from the SDPException or from a SOAP fault's
 * detail XML, and otherwise falls back to the plain message and stack trace.
 */
using System;
using System.Text;
using System.Reflection;
using Microsoft.Web.UI.WebControls;

using Microsoft.Win32;
using Minonex.WVH;
using LanmeFen.UI.I18N;
using LanmeFen.Backend;
using LanmeFen.WVH;
using System.Web;

namespace LanmeFen.UI
{
	public class ErrorHandler : IGlobalization
	{
		private Exception innerException;
		private Severity severity;
		private string shortMsg;

		public string SuccessImagePath;
		public string WarningImagePath;
		public string FailureImagePath;
		public ExceptionDetails ExcDetails;

		public ErrorHandler(Severity sev, string msg, Exception exc, bool skipLogging)
			: this(sev, msg)
		{
			// a redirect's end (Response.Redirect aborts the request), caught with a page's errors, is no error: it
			// goes on at once (on Mono, an abort that a page's handler held and logged at times was lost or reached
			// the next request)
			if (exc is System.Threading.ThreadAbortException)
				throw exc;
			// A null exception leaves innerException and ExcDetails null, so only the severity
			// image and the message render.
			if (exc != null)
			{
				if (!skipLogging)
				{
					// Logging failures are swallowed so they cannot stop the error from being
					// shown.
					try
					{
						LocalLog.Error(msg, exc);
					}
					catch
					{
					}
				}

				// ExcDetails is taken from the wrapped exception, not the one passed in.
				SDPException sdpEx = SDPException.Wrap(exc);
				innerException = sdpEx;
				SetExceptionDetails(innerException);
			}
		}

		public ErrorHandler(Severity sev, string msg)
		{
			severity = sev;
			shortMsg = msg;

			SetImagesPath();
		}

		public ErrorHandler(Severity sev, string msg, Exception exc)
		:this(sev, msg, exc, false)
		{
		}

		public ErrorHandler(string msg, Exception exc)
			: this(Severity.Failed, msg, exc)
		{
 		}

		/// <summary>
		/// Constructs the error message with the error type and other details.
		/// Used where we can send in the message as tag.
		/// </summary>
		/// <returns>Formatted Error Message</returns>
		public string getMessage()
		{
			// Parts are separated by two non-breaking spaces; string arguments ignore the "#"
			// format specifier.
			return string.Format("{0:#}&nbsp;&nbsp;{1:#}&nbsp;&nbsp;{2:#}",
									RenderSeverity(),
									RenderResult(),
									RenderDetails());
		}

		/// <summary>
		/// Logs the message into the event log.
		/// </summary>
		private void WriteToEventLog()
		{
			int eventid;
			string logmsg = string.Format("{0:#}\n", shortMsg);

			// Exception details are appended only when an exception was given.
			if (innerException != null)
			{
				logmsg = string.Format("{0:#}{1:#}", logmsg, RenderExceptionDetails());
			}

			// Maps severity to an event id: 0 for success, 2 for warning, and 1 for failed or any
			// other value.
			switch (severity)
			{
				case Severity.Success:
					eventid = 0;
					break;

				case Severity.Warning:
					eventid = 2;
					break;
				case Severity.Failed:
				default:
					eventid = 1;
					break;
			}

			EventLogManager.LogEvent("", EventLogManager.WVHLOG, eventid, logmsg);
		}

		/// <summary>
		/// Snapshots the exception together with the current machine, thread, principal and
		/// assembly. Format holds the exception message and Args is empty.
		/// </summary>
		private void SetExceptionDetails(Exception exc)
		{
			if (exc != null)
			{
				ExcDetails = new ExceptionDetails();

				ExcDetails.DateTime = DateTime.Now;
				ExcDetails.Machine = Environment.MachineName;
				ExcDetails.Source = exc.Source;
				ExcDetails.Type = exc.GetType().FullName;
				ExcDetails.Format = exc.Message;
				ExcDetails.Args = new string[0];
				ExcDetails.StackTrace = exc.StackTrace;
				ExcDetails.CallStack = Environment.StackTrace;
				ExcDetails.AppDomain = AppDomain.CurrentDomain.FriendlyName;
				ExcDetails.ThreadID = System.Threading.Thread.CurrentThread.ManagedThreadId;
				ExcDetails.Assembly = Assembly.GetExecutingAssembly().FullName;
				ExcDetails.ThreadUser = System.Threading.Thread.CurrentPrincipal.ToString();
			}
		}

		private void SetImagesPath()
		{
			SuccessImagePath = GetImagesDirPath() + "greenball_small.gif";
			FailureImagePath = GetImagesDirPath() + "redball_small.gif";
			// Warning uses the same green image as success.
			WarningImagePath = GetImagesDirPath() + "greenball_small.gif";
		}

		private string GetImagesDirPath()
		{
			return HttpContext.Current.Request.ApplicationPath + "/images/";
		}
		//-------------------------- PRIVATE UI RENDERING

		public static bool ShowStraceTrace()
		{
			// Reads a numeric registry flag. Any read or conversion failure counts as 0, and only
			// a nonzero value enables stack traces.
			string keyname = @"SOFTWARE\Minonex\WEBppliance", value = "ShowStackTrace";
			int ret;

			try
			{
				ret = Convert.ToInt32(RegistryManager.GetValue(Registry.LocalMachine, keyname, value));
			}
			catch
			{
				ret = 0;
			}

			return ret != 0 ? true : false;
		}

		private string RenderSeverity()
		{
			string img = "";
			// An unlisted severity leaves img empty, which gives an image tag with an empty src.
			switch (severity)
			{
				case Severity.Failed:
					img = FailureImagePath;
					break;
				case Severity.Success:
					img = SuccessImagePath;
					break;
				case Severity.Warning:
					img = WarningImagePath;
					break;
			}
			return "<img src=\"" + img + "\" valign=bottom>";
		}

		private string RenderResult()
		{
			return HtmlUtil.Encode(shortMsg);
		}

		/// <summary>
		/// Renders one ExceptionDetails entry as a list item and recurses into its suberrors and
		/// warnings. The shared id counter gives each entry unique element ids. Wrapper entries
		/// render nothing themselves but still take an id and render their children.
		/// </summary>
		private string RenderException(ExceptionDetails d, ref int id)
		{
			string ret = "";
			try
			{
				if (!d.wrapper)
				{

					bool haveTrace = ShowStraceTrace() && d.StackTrace != null && d.StackTrace != "";
					bool haveDescription = d.Description != null && d.Description != "";
					string format = @_(d.Format);
					string description = haveDescription ? @_(d.Description) : d.Description;

					// The first entry (id 1) gets no separator; each later one is preceded by a
					// horizontal rule.
					ret += (id == 1 ? "" : "<hr>") + "<li>";

					try
					{
						// Arguments that are message ids are localized in place before formatting.
						for (int i = 0; i < d.Args.Length; i++)
						{
							if (d.Args[i].StartsWith("MSGID_"))
							{
								d.Args[i] = @_(d.Args[i]);
							}
						}

						ret += "<b>" + HtmlUtil.Encode(String.Format(format, d.Args)) + "</b>\n";
					}
					catch
					{
						// A bad format string or arguments, including null Args, falls back to
						// showing the raw format and the stringified arguments.
						string[] args;
						if (d.Args == null)
						{
							args = new String[0];
						}
						else
						{
							args = new string[d.Args.Length];
							for (int j = 0; j < d.Args.Length; j++)
							{
								args[j] = Convert.ToString(d.Args[j]);
							}
						}

						if (args == null)
							args = new String[0];

						ret +=
							String.Format
							("<b>Invalid format string/arguments: {0}[{1}]</b>",
								HtmlUtil.Encode(format),
								HtmlUtil.Encode(String.Join(", ", args))
							);
					}
					// With tracing on, an info icon reveals the hidden stack trace paragraph.
					// Example: id 2 pairs the icon with the element StackTrace2.
					if (haveTrace)
					{
						ret += String.Format(
							"<img src=\"" +
							GetImagesDirPath() +
							"info.gif\" onClick=\"document.getElementById('StackTrace{0}').style.display='block'; return false;\">\n",
							id
							);
					}
					if (haveTrace)
					{
						ret += String.Format(
							"<p style=\"display: none\" id=\"StackTrace{0}\">{1}</p>\n",
							id,
							HtmlUtil.Encode(d.StackTrace).Replace("\n", "<br>")
							);
					}
					if (haveDescription)
					{
						ret += String.Format(
							"<p style=\"display: block\" id=\"Description{0}\">{1}</p>\n",
							id,
							HtmlUtil.Encode(description));
					}
				}

				id++;
				
				if (d.suberrors != null)
				{
					foreach (ExceptionDetails subd in d.suberrors)
					{
						ret += RenderException(subd, ref id);
					}
				}

				foreach (ExceptionDetails subd in d.warnings)
				{
					ret += RenderException(subd, ref id);
				}
			}
			catch (Exception e)
			{
				// Any failure while rendering this entry or its children replaces all of its
				// output with a single error line.
				ret = String.Format("<b>Error [{0}] encountered while rendering error [{1}]</b>",
					HtmlUtil.Encode(Convert.ToString(e)),
					HtmlUtil.Encode(d.Format));
			}
			return ret;
		}

		private string RenderDetails()
		{
			if (innerException != null)
			{
				string ret = "";

				ExceptionDetails e = null;
				SDPException excep = innerException as SDPException;
				if (excep != null)
				{
					e = excep.ExcDetails;
				}
				else
				{
					// For a SOAP fault, the details arrive serialized in the fault's detail XML
					// and are rebuilt here.
					System.Web.Services.Protocols.SoapException excep2 =
						innerException as System.Web.Services.Protocols.SoapException;
					if (excep2 != null)
					{
						System.Xml.XmlNode detail = excep2.Detail;
						if (detail != null && detail.InnerXml != null && detail.InnerXml != "")
						{
							e = (ExceptionDetails)MinonexFormatter.Deserialize(detail.InnerXml);
						}
					}
				}

				if (e != null)
				{
					ret += "<ul>";

					int id = 1;

					ret += RenderException(e, ref id);

					ret += "</ul>";

					return ret;
				}
				else
				{
					// Without structured details, the output is the message, then the inner
					// exception's message or a localized fallback text, then the stack trace, with
					// newlines turned into <br>.
					ret = HtmlUtil.Encode(innerException.Message);

					if (innerException.InnerException != null)
					{
						ret += "\n" + HtmlUtil.Encode(innerException.InnerException.Message);
					}
					else
					{
						ret += @_("MSGID_505");
					}
					ret = (ret + "\n" + HtmlUtil.Encode(innerException.StackTrace)).Replace("\n", "<br>");
					return ret;
				}
			}
			else
			{
				return "";
			}
		}

		/// <summary>
		/// Plain-text report for the event log. It relies on ExcDetails, which is set only when an
		/// exception was given.
		/// </summary>
		private string RenderExceptionDetails()
		{
			string ret = "Exception Details\n";

			ret = String.Format("{0:#}Time : {1:#}\n", ret, ExcDetails.DateTime.ToLocalTime().ToString());
			ret = String.Format("{0:#}Machine : {1:#}\n", ret, ExcDetails.Machine);
			ret = String.Format("{0:#}Source : {1:#}\n", ret, ExcDetails.Source);
			ret = String.Format("{0:#}Type : {1:#}\n", ret, ExcDetails.Type);
			ret =
				String.Format("{0:#}Message : {1:#}\n",
				ret,
				String.Format(ExcDetails.Format, ExcDetails.Args)
				);
			ret = String.Format("{0:#}Assembly : {1:#}\n", ret, ExcDetails.Assembly);
			ret = String.Format("{0:#}Thread ID : {1:#}\n", ret, ExcDetails.ThreadID);
			ret = String.Format("{0:#}StackTrace : {1:#}\n", ret, ExcDetails.StackTrace);
			ret = String.Format("{0:#}CallStack : {1:#}\n", ret, ExcDetails.CallStack);

			return ret;
		}

		public string _(string str)
		{
			return GlobalStrings.GetString(str);
		}
	}
}
