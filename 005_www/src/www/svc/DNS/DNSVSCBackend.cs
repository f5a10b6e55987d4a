using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Minonex.CP;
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
	public class DNSVSCBackend : VirtualServiceComponentBackendWrapper
	{
		public DNSVSCConfig Config = null;
		
		public DNSVSCBackend() : base("svc.dns.DNSBackend")
		{
		}

		// Client wrapper for the GetAllDNSRecords method
		public string[] GetAllDNSRecords(string sitename)
		{
			object[] Params = new object[]{sitename};
			// A reference-type cast lets a null result through as null, so callers must handle a
			// null array.
			return (string[])Invoke("GetAllDNSRecords",Params);
		}

		// Client wrapper for the ModifyDNSRecord method
		public void ModifyDNSRecord(string SiteName,EDictionary OldRecData,EDictionary NewRecData)
		{
			object[] Params = new object[]{SiteName,OldRecData,NewRecData};
			Invoke("ModifyDNSRecord",Params);
		}

		// Client wrapper for the AddDNSRecord method
		public void AddDNSRecord(string SiteName,EDictionary RecData)
		{
			object[] Params = new object[]{SiteName,RecData};
			Invoke("AddDNSRecord",Params);
		}

		// Client wrapper for the DeleteDNSRecord method
		public void DeleteDNSRecord(string Host, string Type, string Data, string SiteName)
		{
			// Invoke passes arguments by position, so this order must match the remote method's
			// own parameters. Here the site name comes last, unlike the other calls.
			object[] Params = new object[] { Host, Type, Data, SiteName };
			Invoke("DeleteDNSRecord", Params);
		}

		// Client wrapper for the GetDNSRecord method
		public EDictionary GetDNSRecord(string dnsHost, string dnsType, string dnsData, string siteName)
		{
			object[] Params = new object[] { dnsHost , dnsType, dnsData, siteName };
			return (EDictionary) Invoke("GetDNSRecord", Params);
		}

		// Client wrapper for the GetSOARecord method
		public EDictionary GetSOARecord(string siteName)
		{
			object[] Params = new object[]{siteName};
			return (EDictionary)Invoke("GetSOARecord",Params);
		}

		// Client wrapper for SetSOARecord
		public int SetSOARecord(string siteName, EDictionary NewSOARecData)
		{
			object[] Params = new object[]{siteName, NewSOARecData};
			// Unboxing needs an exact boxed int. A null result throws NullReferenceException, and
			// any other type (such as a long) throws InvalidCastException.
			return (int)Invoke("SetSOARecord",Params);
		}

		// Client wrapper for the GetZones method
		public string[] GetZones(string siteName)
		{
			return (string[])Invoke("GetZones", null);
		}

		// Client wrapper for the AddZone method
		public int AddZone(EDictionary ZoneDict,bool Reverse)
		{
			// Reverse is sent as a boxed bool next to the zone data.
			object[] Params = new object[]{ZoneDict,Reverse};
			return (int)Invoke("AddZone",Params);
		}

		// Client wrapper for the DeleteZone method
		public int DeleteZone(string ZoneName)
		{
			object[] Params = new object[]{ZoneName};
			return (int)Invoke("DeleteZone",Params);
		}
	}
}
