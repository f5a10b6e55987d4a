/*
 * Plain serializable field holders for DNS record data: the A, CNAME, MX and NS classes share the
 * Host field through a common base, while the SOA class derives from EDictionary instead and has
 * no Host.
 */
using System;
namespace Networkconfiguration
{
	#region Type: A Record
	[Serializable()]
	public class DNS_Type_Record
	{
		public string Host;
	}
	[Serializable()]
	public class DNS_CNAME_Record: DNS_Type_Record
	{		
		#region CNAME Record specific fields.
		public string Alias;
		#endregion
	}
	[Serializable()]
	public class DNS_MX_Record: DNS_Type_Record
	{
		#region MX Record specific fields.
		public string MailDomain;
		/// <summary>
		/// No range check is made here, so any int value is accepted.
		/// </summary>
		public int DeliveryPrecedence;
		#endregion
	}
	[Serializable()]
	public class DNS_NS_Record: DNS_Type_Record
	{		
		#region NS Record specific fields.
		public string NameServerZone;
		#endregion
	}
	/// <summary>
	/// Not derived from DNS_Type_Record, so code typed against that base cannot take an SOARecord.
	/// </summary>
	[Serializable()]
	public class SOARecord : LanmeFen.WVH.EDictionary
	{
		#region SOA Record specific fields.
		public string Server;
		public int SerialNumber;
		public string AdminEmail;
		public int RefreshInterval;
		public int RetryInterval;
		public int ExpireInterval;
		public int MinimumTTL;
		
		#endregion		
	}
	[Serializable()]
	public class DNS_A_Record:DNS_Type_Record
	{		
		#region A Record specific fields.
		public string IPAddr;
		public bool UpdateReverse;
		#endregion
	}
	#endregion
}
