using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using LanmeFen;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using Minonex.WVH;
using ErrorHandler = LanmeFen.UI.ErrorHandler;
using Minonex.WVH.ServiceFrontendPlugin;
using LanmeFen.WVH;
using LanmeFen.UI.I18N;

namespace Minonex.Services.DNS
{
	public class DNSSCIBackend : ServiceComponentInstanceBackendWrapper
	{
		public DNSSCIConfig Config = null;

		public DNSSCIBackend()
			 : base("svc.dns.DNSBackend")
		{
		}

		// Client wrapper for the DeleteDNSPtr method
		public void DeleteDNSPtr(string Host, string Type, string Data, string SiteName)
		{
			object[] Params = new object[] { Host, Type, Data, SiteName };
			Invoke("DeleteDNSPtr", Params);
		}

		// Client wrapper for the GetZones method
		public string[] GetZones()
		{
			return (string[])Invoke("GetZones", null);
		}

		// Client wrapper for the AddDNSRevZone method
		public void AddDNSRevZone(string Host)
		{
			object[] Params = new object[] { Host };
			Invoke("AddDNSRevZone", Params);
		}

		// Client wrapper for the ListDNSRevZones method
		public string[] ListDNSRevZones(string Host)
		{
			object[] Params = new object[] { Host };
			return (string[])Invoke("ListDNSRevZones", Params);
		}

		// Client wrapper for the DeleteDNSRecord method
		public void DeleteDNSRecord(string Host, string Type, string Data, string SiteName)
		{
			object[] Params = new object[] { Host, Type, Data, SiteName };
			Invoke("DeleteDNSRecord", Params);
		}

		// Client wrapper for the GetAllDNSRecords method
		public string[] GetAllDNSRecords(string sitename)
		{
			object[] Params = new object[] { sitename };
			return (string[])Invoke("GetAllDNSRecords", Params);
		}

		// Client wrapper for the DeleteZone method
		public int DeleteZone(string ZoneName)
		{
			object[] Params = new object[] { ZoneName };
			return (int)Invoke("DeleteZone", Params);
		}

		// Client wrapper for the AddDNSPtr method
		public void AddDNSPtr(string SiteName, EDictionary PtrData)
		{
			object[] Params = new object[] { SiteName, PtrData };
			Invoke("AddDNSPtr", Params);
		}
	}
}
