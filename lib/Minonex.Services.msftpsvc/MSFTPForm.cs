using System;
using System.Collections;

namespace Minonex.Services.msftpsvc
{
	/// <summary>
	/// The other half of the FTP site form: the form's fields filled from the site's FTP
	/// configuration (the names are the rows' ids, as mapTomsftpsvcMetaProperties reads them back).
	/// </summary>
	public partial class MSFTPForm
	{
		public SortedList mapFrommsftpsvcMetaProperties(MSFTPVSCConfig info)
		{
			SortedList prop = new SortedList();
			string url = info.URL == null ? "" : info.URL;
			prop.Add("URL", "<a href=\"" + System.Web.HttpUtility.HtmlAttributeEncode(url) + "\" target=new><u>"
				+ System.Web.HttpUtility.HtmlEncode(url) + "</u></a>");
			prop.Add("AllowAnonymous", info.AnonymousConnections);
			prop.Add("MaxConnections", info.MaxConnections);
			prop.Add("ConnectionTimeout", info.Timeout);
			prop.Add("SiteLogs", info.SiteLogs);
			prop.Add("LogType", info.LogType);
			prop.Add("FTPPort", info.FtpPort);
			prop.Add("Read", info.IISPermRead);
			prop.Add("Write", info.IISPermWrite);
			prop.Add("MessageWelcome", info.MessageWelcome);
			prop.Add("MessageExit", info.MessageExit);
			prop.Add("MessageMaxClients", info.MessageMaxClients);
			return prop;
		}
	}
}
