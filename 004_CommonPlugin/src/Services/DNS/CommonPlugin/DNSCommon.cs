using System; 
using System.Collections;
using System.Runtime;
using LanmeFen.WVH;
using Minonex.WVH;
using Minonex.WVH.ServicePlugin;


namespace Minonex.Services.DNS {
	public struct GUIDs
	{
		public const string Instance = @"9A9F0D77-7ADC-405e-B673-69442084855B";
	}


	[InstanceQuota(GUIDs.Instance)]
	[QuotaGroup( QuotaGroupID.DNSService )]
	public interface DNSVSCConfig: IPluginConfig
    {
        /**
		 * @name NumDNSZones 
		 * @dfn Default number of DNS zones
         * @ibnote Can be increased by site administrator
		 */
        [Quota(QuotaTypeID.NumDNSZones), ParentModifiable, Default(5)]
        Int32 NumDNSZones { get; set; }

        [Export, ParentModifiable, Default(true)]
        Boolean AllowSubdomainsOnly { get; set; }

        [SystemGenerated, Default("")]
        String ParentDomain { get; set; }

        [ParentModifiable, Default(false)]
        Boolean AllowReverseZone { get; set; }
        /**
         * @name ZoneList 
         * @dfn Display Zone List string
         */
        [SystemGenerated]
        System.Collections.ArrayList ZoneList { get; set; }

        /**
        * @name UsedNumDNSZones
        * @dfn Display Used Number of DNS Zones
        */
        [SystemGenerated, Default(1)]
        Int32 UsedNumDNSZones { get; set; }

        [Default("")]
        String AutoCreatedZones { get; set; }
    }


	public interface DNSSCIConfig: IPluginConfig
    {
        [ParentModifiable]
        Int32 ZoneType { get; set; }

        [ParentModifiable]
        Int32 AllowUpdate { get; set; }
    }

    public class QuotaTypeID
    {
        public const string NumDNSZones = "A82EFDB9-B9B2-4cd0-80CC-5B53C098B4C3";
    }

    public class QuotaGroupID
    {
        public const string DNSService = "A053B184-325C-4f0b-9F45-0A3E095667CE";
    }


	/// <summary>
	/// One of the handles used to access DNS
	/// </summary>
		[Serializable]
		public class DNSRecord
		{
			/// <summary>
			/// The host associated with this record. All records must have a host. It is either a simple name, "@" which represents self, 
			/// or a URL.
			/// </summary>
			public string Host;

			/// <summary>
			/// This is the type of the record.
			/// </summary>
			public string Type;

			/// <summary>
			/// This is the data associated with the record. The content of this property is specific to its record 
			/// type. So for instance, for and A-record it represents an IP address. For an MX record, 
			/// it represents a mail domain or IP address.
			/// </summary>
            public string Data;
        }



		[Serializable]
		public class DNS_Type_Record
		{	
			public string Host;
		}
		
		/// <summary>
		/// A type record. It requires a Host and an IPAddr. It specifies a static mapping from an named host
		/// to an IP address.
		/// </summary>
		[Serializable]	
		public class DNS_A_Record : DNS_Type_Record
		{		
			public string IPAddr;
            public bool UpdateReverse;
	    }
		
		/// <summary>
		/// A CNAME type record. It requires a Host name and an Alias to create an alias for the Host name.
		/// </summary>
        [Serializable]
        public class DNS_CNAME_Record : DNS_Type_Record
        {
            public string Alias;
		}

		/// <summary>
		/// MX type recoed. Creates a mapping from a host name to a mail domain (or multiple domains through
		/// and aggregation of these records). The required properties are Host, MailDomain and DeliveryPrecedence.
		/// </summary>
		[Serializable]
		public class DNS_MX_Record : DNS_Type_Record
		{
			public string MailDomain;
			public Int32 DeliveryPrecedence;
		}

		/// <summary>
		/// NS type record. Creates a link to a name server zone (not a server) when the old record exists in the
		/// server's own parent domain.
		/// </summary>
		[Serializable]
		public class DNS_NS_Record : DNS_Type_Record
		{	
			public string NameServerZone;
		}

		/// <summary>
		/// This is a reverse mapping of IP to host name.
		/// </summary>
		[Serializable]
		public class DNS_PTR_Record : DNS_Type_Record
        {
            public string IPAddr;
        }

		/// <summary>
		/// This is the SOA (Start of Authority record). It is required that all Zone files have an SOA 
		/// record. This struct mirrors that record and the EProp includes all the options.
		/// </summary>
		[Serializable]
		public class SOARecord : EDictionary
		{
			public Int32 SerialNumber;
			public string AdminEmail;
			public Int64 RefreshInterval;
			public Int64 RetryInterval;
			public Int64 ExpireInterval;
			public Int64 MinimumTTL;
		}

    }
