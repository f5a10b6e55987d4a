/*
 * Manages one site's DNS zones and records on a Windows DNS server through the WMI
 * root\MicrosoftDNS namespace, serving as the virtual service component that provisions, pauses,
 * resumes, destroys, exports and imports them. The config object carries the zones owned by the
 * org (ZoneList), the used-zone count, the parent domain and the auto-created zones, and the zone
 * methods keep the list and count in step with the server. Each WMI method opens a fresh scope
 * through ConnectToDNS, enumerates every instance of one MicrosoftDNS class and filters by
 * ContainerName, OwnerName and RecordData in code. Records travel as "owner|type|data" strings
 * between GetAllDNSRecords, the export/import path and the IP-change handler. The destroy and
 * EditCNAME flags are instance state that change how DeleteZone and AddDNSRecord behave during a
 * call sequence.
 */
using System;
using System.Collections;
using System.Net;
using System.Management;
using LanmeFen.Backend;
using LanmeFen.WVH;
using Minonex.ResourceManager;
using Minonex.Services.GenericService.IService;
using Minonex.WVH;
using Minonex.WVH.ServicePlugin;
using Minonex.WVH.ServiceBackendPlugin;
using SyteFen;
using Microsoft.Win32;
using System.ServiceProcess;
using RegistryManager = LanmeFen.Backend.RegistryManager;

namespace Minonex.Services.DNS.Backend
{
	public partial class DNSVirtualServiceComponent : VirtualServiceComponent
	{

		#region Member Variables

		/// <summary>
		/// Shared state read and updated by almost every method: ParentDomain, ZoneList,
		/// UsedNumDNSZones, AutoCreatedZones and AllowReverseZone.
		/// </summary>
		internal DNSVSCConfig config = null;
		SiteData Site = null;
		VirtualServiceComponentData	vscData = null;
		VirtualServiceData vsData = null;
		bool isProvisioning = false;
		/// <summary>
		/// True only while Destroy runs, so DeleteZone lets the parent-domain zone go; Destroy
		/// clears it on success and on failure.
		/// </summary>
		bool destroy = false;
		/// <summary>
		/// Set by ModifyDNSRecord when a CNAME is edited so AddDNSRecord skips its duplicate-CNAME
		/// check; it is reset only at the start of the next ModifyDNSRecord.
		/// </summary>
		bool EditCNAME = false;
		/// <summary>
		/// File name joined to the data folder by Export and Import.
		/// </summary>
		const string 				c_zone_xml		= "zonelist.xml";
		/// <summary>
		/// Rebuilt by each ExportZones call and read by ZoneToInclude, so ZoneToInclude relies on
		/// ExportZones having filled it first.
		/// </summary>
		private ArrayList m_zoneexclusionlist = null;
		/// <summary>
		/// Used here only to serialize and deserialize the zone export file.
		/// </summary>
		MinonexServiceBackend m_eblib_RemoteObject	= null;
		#endregion

		#region  Constructors

		/// <summary>
		/// Keeps the site and component data for later WMI calls and picks where the backend object
		/// lives.
		/// </summary>
		public DNSVirtualServiceComponent( VirtualServiceComponentData	Data, IVirtualService vs, SiteData Site ):base(Data,vs,Site)
		{

			this.Site = Site;
			vscData=Data;
			vsData=vs.Data;

			// Since the name of the Zone is generally the same as parent domain's name, so store the parent domain
			// and don't change it during the lifetime of the plugin
			config.ParentDomain = Data.SiteName;
			isProvisioning = false;
			destroy = false;

			// In appliance mode the backend object is created in-process; otherwise a .NET
			// remoting proxy is obtained for the server named in vscData, and the URL is built
			// from that name.
			if ( Constants.APPLIANCE_MODE )
			{
				m_eblib_RemoteObject = new MinonexServiceBackend();
			}
			else
			{
				m_eblib_RemoteObject	= (MinonexServiceBackend) Activator.GetObject(typeof(ServiceBackendInterface), "tcp://"+vscData.ServerName+":19638/"+"MinonexServiceBackend");
			}
		}
		#endregion

		/// <summary>
		/// Rejects a change to NumDNSZones that would drop the limit below the zones already in
		/// use; for limit 3 and 5 zones used, it throws with "5" formatted into the message. A null
		/// or empty item list is accepted without checks.
		/// </summary>
		protected override void UpdateItems(string[] items)
		{
			if (items==null || items.Length==0)
				return;
			bool badZoneLimit = false;

			foreach(string name in items)
			{
				// Only the NumDNSZones item is checked; all other item names pass.
				if(name == "NumDNSZones" && config.NumDNSZones < this.config.UsedNumDNSZones)
					badZoneLimit = true;
			}

			if(badZoneLimit == true)
			{
				string errMsg = _("MSGID_DNS_12DDD6C0");
				int resourceValue = this.config.UsedNumDNSZones;
				throw new DNSGenericException(String.Format(errMsg, resourceValue.ToString()));
			}
		}

		/// <summary>
		/// Returns its argument unchanged, so the message ids used throughout pass through as-is as
		/// exception text and format strings.
		/// </summary>
		public static string _(string str)
		{
			return str;
		}

			
		#region VirtualService Implementation Methods

		/// <summary>
		/// Pauses every zone in ZoneList; a null list means nothing to pause.
		/// </summary>
		public override void Stop()
		{
			try
			{
					// ignore return value, so that failure in one should not
					// result in failure in all
					String [] zones;
					zones = GetZonesForOrgFromConfig();
					if ( zones == null )
						 return;

					foreach ( string zone in zones )
					{
						// An exception from PauseZone leaves the loop, so zones after the failing
						// one stay unpaused.
						this.PauseZone( zone );
					}
					return;
			}
			catch( Exception e )
			{
				throw e;
			}
		}

		/// <summary>
		/// Resumes every zone in ZoneList in order; a null list returns at once.
		/// </summary>
		public override void Start()
		{
			try
			{
						string [] zones;
						zones = GetZonesForOrgFromConfig();
						if ( zones != null )
						{
							foreach ( string zone in zones )
							{
									this.ResumeZone( zone );
							}
						}
						return;
			}
			catch( Exception e )
			{
					// The original exception is replaced by a plain Exception that carries only
					// its message.
					throw new Exception( e.Message );
			}
		}

		[ExecutionTimeoutAttribute((ExecutionTimeoutType)60000)]
		public override void Provision()
		{
			// initialize with 0, in case reprovisioning
			config.ZoneList = null;
			// Counts are reset so a reprovision starts from zero before AddZone adds the site's
			// zone again.
			config.UsedNumDNSZones = 0;

			// The zone is named after the site, with the site's contact email as the SOA admin.
			EDictionary Data = new EDictionary();
			Data.Add("ZoneName", vscData.SiteName);
			Data.Add("AdminEmail", Site.ContactEmail);

			try
			{
				isProvisioning = true;
				// A non-zero AddZone result is turned into an exception.
				if ( AddZone(Data, false) != 0 )
				{
					isProvisioning = false;
					Exception e = new Exception( _("MSGID_DNS_1897BD9") );
					throw e;
				}

				// An IP-based site gets its apex A record without a reverse entry; any other site
				// asks AddDNSRecord for a PTR as well. The empty host makes the owner the zone
				// name itself.
				bool ip_based = (bool)vsData.config["IsIpbased"];
				string ip = (string)vsData.config["ip"];
				if(ip_based == true)
				{
					AddHostRecord(Site.Name,"",ip,false);
				}
				else
				{
					AddHostRecord(Site.Name,"",ip,true);
				}
			}
			catch( Exception e )
			{
				// The flag is cleared on both the failure and the success path.
				isProvisioning = false;
				throw e;
			}
			isProvisioning = false;
		}

		/// <summary>
		/// Deletes every configured zone, including the parent domain because destroy is set; a
		/// failure is only logged, and zones after the failing one remain.
		/// </summary>
		[ExecutionTimeoutAttribute((ExecutionTimeoutType)60000)]
		public override void Destroy()
		{
			try
			{
				destroy = true;
				string [] zones;
				zones = GetZonesForOrgFromConfig();
				if ( zones != null )
				{
					foreach ( string zone in zones )
					{
						DeleteZone(zone);
					}
				}
				destroy = false;
			}
			catch( Exception e )
			{
				destroy = false;
				ActionLog.Warn("DNS destroy failed : "+e.Message);
			}
		}

		/// <summary>
		/// Reports the used zone count as the usage of the first quota; an empty array makes the
		/// index throw, which is rethrown.
		/// </summary>
		public override void GetUsageAndAllocations(QuotaData[] quotas)
		{
			try
			{
				quotas[0].usage=config.UsedNumDNSZones;
			}
			catch ( Exception )
			{
				throw;
			}
		}

		[ExecutionTimeoutAttribute((ExecutionTimeoutType)300000)]
		public override void Export(string datafolderpath)
		{
			ActionLog.Info("DNSVirtualServiceComponent :: Export called");
            
			try
			{
				// With datafolderpath "D:\data" this yields "D:\data\zonelist.xml".
				string xmlzonefilepath = string.Format("{0}\\{1}",datafolderpath,c_zone_xml);
				ExportZones(xmlzonefilepath);
			}
			catch (Exception e)
			{
				ActionLog.Warn("Unable to export zones. Error: ", e.Message );
			}
		}

		/// <summary>
		/// Reads the same file name that Export writes; failures are logged and not rethrown.
		/// </summary>
		[ExecutionTimeoutAttribute((ExecutionTimeoutType)300000)]
		public override void Import(string datafolderpath)
		{
			ActionLog.Info("DNSVirtualServiceComponent :: Import called");
            
			try
			{
				string xmlzonefilepath = string.Format("{0}\\{1}",datafolderpath,c_zone_xml);
				ImportZones(xmlzonefilepath);
			}
			catch (Exception e)
			{
				ActionLog.Warn("Unable to import zones. Error: ", e.Message );
			}
		}
		
		#endregion

		#region DNS Zone Related Methods
		/// <summary>
		/// Returns the server zones that are also in ZoneList, compared case-insensitively but
		/// spelled as the server has them, then drops from ZoneList any configured zone the server
		/// lacks and lowers the used count. Example: config {a.com, b.com}, server has A.COM only,
		/// returns ["A.COM"], removes b.com and decrements the count once.
		/// </summary>
		[SvcMethod(UpdateMode.READ_ONLY)]
		public string[] GetZones(){

			string[] DNSZones;

			string[] Zones = null;
			Zones = GetZonesForOrgFromConfig();

			try
			{
				ArrayList zonelist = new ArrayList();
				ManagementScope scope =  ConnectToDNS();
				ManagementPath zone = new ManagementPath("\\root\\MicrosoftDNS:MicrosoftDNS_Zone");
				ObjectGetOptions getOptions = new ObjectGetOptions(); 

				ManagementClass mgmtC = new ManagementClass(scope, zone, getOptions);
				foreach (ManagementObject MO in mgmtC.GetInstances()) { 
					if ( Zones != null )
					{
						foreach ( string configZone in Zones )
						{
								if ( MO["ContainerName"].ToString().ToUpper() == configZone.ToUpper() )
								{
									zonelist.Add( MO["ContainerName"].ToString() );
								}
						}
					}
				}
				// When ZoneList is null nothing matches, so an empty array is returned before
				// pruning.
				DNSZones = (string [])zonelist.ToArray( typeof(string) );
			}
			catch( Exception e )
			{
				throw new DNSWMIException( e.Message );
			}

			if ( Zones == null )
			{
				return DNSZones;
			}

			// check
			bool found;
			// Each configured zone missing from the server result is treated as gone and removed
			// from the config.
			foreach( string configZone in Zones )
			{
				found = false;
				foreach ( string actualZone in DNSZones )
				{
					if ( actualZone.ToUpper() == configZone.ToUpper() )
					{
						found = true;
						break;
					}
				}
				if ( !found )
				{
					if ( DeleteFromConfig( configZone ) )
						config.UsedNumDNSZones--;
				}
			}

			return DNSZones;
		}

		/// <summary>
		/// Reads the server FQDN from the registry and strips surrounding double quotes, so
		/// "\"host.example\"" becomes host.example.
		/// </summary>
		private string GetServerFQDN()
		{
			string ServerFQDN = RegistryManager.GetValue(	Registry.LocalMachine,
																@"SOFTWARE\Minonex\WEBppliance\",
																@"ServerFQDN");
			string QUOTE = "\"";
			return ServerFQDN.Trim(QUOTE.ToCharArray()); ;
		}

		/// <summary>
		/// Invokes PauseZone on the first zone whose ContainerName equals ZoneName exactly,
		/// case-sensitive; returns 0 whether or not one matched, and WMI errors come back as a
		/// plain Exception with the message only.
		/// </summary>
		public int PauseZone(string ZoneName)
		{
			try
			{
				//================ Pause the zone ================//
				object[] PauseParams = new object[0];		// empty array - no params for Pause Zone
				
				ManagementScope scope =  ConnectToDNS();
				ManagementPath zone = new ManagementPath("\\root\\MicrosoftDNS:MicrosoftDNS_Zone");
				ObjectGetOptions getOptions = new ObjectGetOptions(); 

				ManagementClass mgmtC = new ManagementClass(scope, zone, getOptions);
				foreach (ManagementObject MO in mgmtC.GetInstances()) { 
					if(MO["ContainerName"].ToString() == ZoneName) {
						MO.InvokeMethod("PauseZone",PauseParams);
						ActionLog.Info("Paused zone "+ZoneName);
						return 0;
					}
				} 
			}
			catch( Exception e )
			{
				throw new Exception( e.Message );
			}
			return 0;
		}

		/// <summary>
		/// Mirror of PauseZone: exact-name match, first match only, 0 in every non-throwing case.
		/// </summary>
		public int ResumeZone(string ZoneName)
		{
			try
			{
				//================ Resume the zone ================//
				object[] ResumeParams = new object[0];		// empty array - no params for Resume Zone
				
				ManagementScope scope =  ConnectToDNS();
				ManagementPath zone = new ManagementPath("\\root\\MicrosoftDNS:MicrosoftDNS_Zone");
				ObjectGetOptions getOptions = new ObjectGetOptions(); 

				ManagementClass mgmtC = new ManagementClass(scope, zone, getOptions);
				foreach (ManagementObject MO in mgmtC.GetInstances()) { 
					if(MO["ContainerName"].ToString() == ZoneName) {
						MO.InvokeMethod("ResumeZone",ResumeParams);
						ActionLog.Info("Resumed zone "+ZoneName);
						return 0;
					}
				} 
			}
			catch( Exception e )
			{
				throw new Exception( e.Message );
			}
			return 0;
		}


		/// <summary>
		/// Deletes a zone after removing its A records and, for a sub-zone, its delegation NS
		/// record in the parent. The parent-domain guard compares case-sensitively and runs outside
		/// the try, so it surfaces as DNSGenericException, while any later failure becomes
		/// DNSWMIException. Returns 0 when no server zone matches.
		/// </summary>
		[SvcMethod(UpdateMode.READ_ONLY)]
		public int DeleteZone(string ZoneName)
		{
			if ( (config.ParentDomain == ZoneName) && !destroy )
			{
				throw new DNSGenericException( String.Format( _("MSGID_DNS_300CE897"), config.ParentDomain ) );
			}

			try
			{
				ManagementScope scope =  ConnectToDNS();
				ManagementPath zone = new ManagementPath("\\root\\MicrosoftDNS:MicrosoftDNS_Zone");
				ObjectGetOptions getOptions = new ObjectGetOptions(); 

				ManagementClass mgmtC = new ManagementClass(scope, zone, getOptions);
				foreach (ManagementObject MO in mgmtC.GetInstances()) { 
					// The server match ignores case, so "A.COM" deletes the zone a.com.
					if(MO["ContainerName"].ToString().ToUpper() == ZoneName.ToUpper()) {
						// first delete the A record
						DeleteARecord(ZoneName);
						if ( config.ParentDomain != ZoneName )
						{
							// remove delegation if any
							// first check whether zone is delegated zone
							DeleteDelegation( ZoneName );
						}
						// Records are removed before the zone object itself is deleted.
						MO.Delete();
						ActionLog.Info("Deleted zone "+ZoneName);
						// we are removing it from ZoneList, so update usage count also
						if ( DeleteFromConfig(ZoneName) )
						{
							// The used count is decremented only after the zone is gone from both
							// server and config.
							config.UsedNumDNSZones--;
							return 0;
						}
						return 1;
					}
				} 
			}
			catch ( Exception e )
			{
				throw new DNSWMIException( e.Message );
			}
			return 0;
		}

		/// <summary>
		/// Gets the zone's records through GetAllDNSRecords, which throws if the zone is not in
		/// ZoneList, and deletes each A record by owner and address.
		/// </summary>
		private void DeleteARecord(string zonename)
		{
			string[] records = GetAllDNSRecords( zonename );
			foreach ( string record in records )
			{
				string[]	elements;
				elements = record.Split('|');
				if ( elements[1] == "A" )
				{
					DeleteDNSPtr( elements[0],"A",elements[2], zonename );
				} 
			}
		}

		/// <summary>
		/// Deletes the first record of class MicrosoftDNS_&lt;Type&gt;Type whose zone, data and
		/// owner all match exactly; returns 0 whether or not one matched, and any failure becomes
		/// DNSRecordDeleteException without the original message.
		/// </summary>
		public int DeleteDNSPtr(string Host, string Type, string Data, string ZoneName)
		{
			try
			{
				ManagementScope scope =  ConnectToDNS();
				ManagementPath zone = new ManagementPath("\\root\\MicrosoftDNS:MicrosoftDNS_" + Type + "Type");
				ObjectGetOptions getOptions = new ObjectGetOptions(); 

				ManagementClass mgmtC = new ManagementClass(scope, zone, getOptions);
				foreach (ManagementObject MO in mgmtC.GetInstances())
				{ 
					if(MO["ContainerName"].ToString() == ZoneName &&
						   MO["RecordData"].ToString() == Data &&
						   MO["OwnerName"].ToString() == Host)
					{
						MO.Delete();
						ActionLog.Info("Deleted record " + Host + " from Reverse Zone " + ZoneName);
						return 0;
					}
				}
			}
			catch ( Exception )
			{
				throw new DNSRecordDeleteException( ZoneName, Type );
			}
			return 0;
		}

		/// <summary>
		/// Finds one record of the given type whose zone, data and owner match ignoring case and
		/// returns it as a typed record converted to an EDictionary. Returns null when nothing
		/// matches or the type is not A, NS, MX or CNAME.
		/// </summary>
		[SvcMethod(UpdateMode.READ_ONLY)]
		public EDictionary GetDNSRecord(string Host, string Type, string Data, string ZoneName)
		{
			EDictionary dict = new EDictionary();
			char[] dots = new char[]{'.'};
			try
			{
				ManagementScope scope =  ConnectToDNS();
				ManagementPath zone = new ManagementPath("\\root\\MicrosoftDNS:MicrosoftDNS_" + Type + "Type");
				ObjectGetOptions getOptions = new ObjectGetOptions(); 

				ManagementClass mgmtC = new ManagementClass(scope, zone, getOptions);
				foreach (ManagementObject MO in mgmtC.GetInstances())
				{ 
					if(MO["ContainerName"].ToString().ToUpper() == ZoneName.ToUpper() &&
							(MO["RecordData"].ToString().ToUpper() == Data.ToUpper() &&
							MO["OwnerName"].ToString().ToUpper() == Host.ToUpper()))
					{
						switch( Type )
						{
							case "A":
							{
								DNS_A_Record record = new DNS_A_Record();
								record.Host = Host;
								record.IPAddr = Data;
								// UpdateReverse reflects the AllowReverseZone setting, not whether
								// a PTR record exists.
								if ( config.AllowReverseZone )
								{
									record.UpdateReverse = true;
								}
								else
								{
									record.UpdateReverse = false;
								}
								dict = EDictionary.Class2EDictionary(record);
								return dict;
							}

							case "NS":
							{
								DNS_NS_Record record = new DNS_NS_Record();
								record.Host = Host;
								record.NameServerZone = Data.Trim(dots);
								dict = EDictionary.Class2EDictionary(record);
								return dict;
							}
							
							// MX data is preference then exchanger: " 10 mail.a.com." is trimmed
							// and split on the space, giving precedence 10 and mail domain
							// mail.a.com with the dots trimmed.
							case "MX":
							{
								DNS_MX_Record record = new DNS_MX_Record();
								record.Host = Host;
								char[] splitter = new char[]{' '}; 
								string[] MXElements = new string[2];
								Data = Data.Trim();
								MXElements = Data.Split(splitter);
								record.MailDomain = MXElements[1].Trim(dots);
								record.DeliveryPrecedence = Convert.ToInt32(MXElements[0]);
								dict = EDictionary.Class2EDictionary(record);
								return dict;
							}

							case "CNAME":
							{
								DNS_CNAME_Record record = new DNS_CNAME_Record( );
								record.Host = Host;
								record.Alias = Data.Trim(dots);
								dict = EDictionary.Class2EDictionary(record);
								return dict;
							}
						}
					}
				}
			}
			catch ( Exception e )
			{
				throw new DNSInternalException( e.Message );
			}
			return null;
		}

		[SvcMethod(UpdateMode.READ_ONLY)]
		public string[] GetAllDNSRecords(string ZoneName)
		{
			// first check whether the Zone belongs to the org
			if ( !config.ZoneList.Contains( ZoneName ) )
			{
				throw new DNSRecordListException();
			}

			ArrayList ReturnVal = new ArrayList();
			// Results come grouped in this type order, all A records first.
			string[]	Types = new string[]{"A", "NS", "CNAME", "MX"};
			
			try
			{
				ManagementScope scope =  ConnectToDNS();
				ManagementPath zone = new ManagementPath("\\root\\MicrosoftDNS:MicrosoftDNS_Zone");
				ObjectGetOptions getOptions = new ObjectGetOptions(); 
				ManagementClass mgmtC_for_zone = new ManagementClass(scope, zone, getOptions);

				foreach( string Type in Types )
				{
					ManagementPath each_zone = new ManagementPath( "root\\MicrosoftDNS:MicrosoftDNS_" + Type + "Type");
					ManagementClass mgmtC = new ManagementClass(scope, each_zone, getOptions);

					foreach (ManagementObject MO in mgmtC.GetInstances())
					{ 
						// The zone name is matched exactly, so case must agree with the server's
						// ContainerName.
						if(MO["ContainerName"].ToString() == ZoneName) 
						{
							string record;
							record = MO["OwnerName"].ToString() + "|";
							record += Type + "|";
							record += MO["RecordData"].ToString() ;
							ReturnVal.Add(record);
						}
					}
				}
				string[] ReturnArray;
				ReturnArray = new string[ReturnVal.Count];
				for(int i = 0; i < ReturnVal.Count; i++)
				{
					ReturnArray[i] = (string)ReturnVal[i];
				}
				return ReturnArray;
			}
			catch ( Exception )
			{
				throw new DNSRecordListException( );
			}
		}

		/// <summary>
		/// Creates one record from RecData keys Type, OwnerName, ContainerName and Data, plus
		/// Preference for MX and UpdateReverse for A, then optionally a matching PTR record. An
		/// owner name that ZoneExist reports as a zone other than SiteName is refused first.
		/// </summary>
		[SvcMethod(UpdateMode.READ_ONLY)]
		public void AddDNSRecord(string SiteName, EDictionary RecData)
		{
			if ( ZoneExist( (string)RecData["OwnerName"] ) 
				&& SiteName.ToUpper() != ((string)RecData["OwnerName"]).ToUpper() )
			{
				throw new DNSZoneExistsException( _((string)RecData["OwnerName"]) );
			}
			ManagementClass zone;
			ManagementScope scope;
			ObjectGetOptions getOptions;
			ManagementPath CName_Zone;
			try
			{
				scope =  ConnectToDNS();
				CName_Zone = new ManagementPath("\\root\\MicrosoftDNS:MicrosoftDNS_" + RecData["Type"] + "Type");
				getOptions = new ObjectGetOptions(); 
				zone = new ManagementClass(scope, CName_Zone, getOptions);
			}
			catch ( Exception e )
			{
				throw new DNSWMIException( e.Message );
			}

				// Fewer than three entries is rejected before any record is created.
				if( RecData.Count < 3)
					throw new Exception( _("MSGID_DNS_2AE7164D") );

				object[] Params;
				// CreateInstanceFromPropertyData takes an extra slot for MX, so preference sits at
				// index 5 and data at 6; other types put data at 5.
				if(((string)RecData["Type"]) == "MX")
				{			
					Params = new object[7];
					Params.SetValue( RecData["Preference"], 5 );
					Params.SetValue( RecData["Data"], 6 );
				}
				else
				{
					Params = new object[6];
					Params.SetValue( RecData["Data"], 5 );
				}
		
				// Slots 0 to 4 are server, zone, owner, record class 1 and TTL 3600, shared by
				// every type.
				Params.SetValue( vscData.ServerName, 0 );	// serverName
				Params.SetValue( RecData["ContainerName"], 1 );		// domain name i.e., zonename
				Params.SetValue( RecData["OwnerName"], 2 );
				Params.SetValue( 1, 3 );
				Params.SetValue( 3600, 4 );		// TTL

				if(((string)RecData["Type"]) == "MX")
				{
					// The duplicate check looks for an MX record with data in the form " 10
					// mail.a.com." and only creates the record when none is found.
					string data = " " + RecData["Preference"].ToString() + " " + RecData["Data"].ToString() + ".";
					EDictionary zonerecrd = GetDNSRecord((string) RecData["OwnerName"], (string) RecData["Type"], data, (string) RecData["ContainerName"]);
					if(zonerecrd == null)
					{
						zone.InvokeMethod("CreateInstanceFromPropertyData", Params);
						ActionLog.Info("Added record " + RecData["OwnerName"] + " to zone " + RecData["ContainerName"]);
					}
					else
					{
						throw new DNSWMIException("MX Record can't be added A record with the same name may exists.");
					}
				}
				else
				{
					// A second CNAME for the same owner is refused unless EditCNAME is set by
					// ModifyDNSRecord, which deletes the old one afterwards.
					if( ((string)RecData["Type"]) == "CNAME" && ((!(EditCNAME))  && (this.CNAMEExists( (string)RecData["ContainerName"], (string)RecData["OwnerName"] ))) )
					{
						throw new DNSWMIException( _("MSGID_DNS_F0F35B5") );
					}
						try
						{
							zone.InvokeMethod("CreateInstanceFromPropertyData", Params);
							ActionLog.Info("Added record " + RecData["OwnerName"] + " to zone " + RecData["ContainerName"]);
						}
						catch
						{
							// A WMI failure is reported with a message chosen by record type; the
							// original error is dropped.
							if( ((string)RecData["Type"]) == "A" )
							{
							throw new DNSWMIException( _("MSGID_DNS_19C9AE19") );
							}
							if( ((string)RecData["Type"]) == "CNAME" )
							{
							throw new DNSWMIException( _("MSGID_DNS_1A898853") );
							}
							throw new DNSWMIException( _("MSGID_DNS_254400B7") );
						}
				}
									
				// A PTR record is added only when the record is A, the caller asked for it and the
				// reverse-zone setting allows it.
				if( ((string)RecData["Type"]).ToString() == "A" && Convert.ToBoolean(RecData["UpdateReverse"]) == true && config.AllowReverseZone )
				{
					string _revIP = ReverseOctet(((string)RecData["Data"]).ToString());
					string _host = _revIP.Substring(0, _revIP.IndexOf("."));
					_revIP = _revIP.Substring(_revIP.IndexOf(".")+1) + ".in-addr.arpa";

					Params = new object[6];
					Params.SetValue( vscData.ServerName, 0 );	// serverName
					Params.SetValue(_revIP , 1);		// domain name
					Params.SetValue(_host , 2);		// Hostname
					Params.SetValue(1 , 3);			// Record Class
					Params.SetValue(3600 , 4);		// TTL
					Params.SetValue(RecData["OwnerName"] , 5);	//FQDN
					ManagementPath reverse = new ManagementPath("\\root\\MicrosoftDNS:MicrosoftDNS_PTRType");
					ManagementClass reverseZOne = new ManagementClass(scope, reverse, getOptions);
				
					try{
						reverseZOne.InvokeMethod("CreateInstanceFromPropertyData", Params);
					}
					catch( Exception e )
					{
						// Errors whose message starts with "Generic failure" are ignored, so the A
						// record stands even if the PTR could not be created; other errors are
						// thrown.
						if ( !e.Message.StartsWith( "Generic failure" ) )
						{
							throw new DNSWMIException( e.Message );
						}					
					}
				}
				
		}

		/// <summary>
		/// Deletes the first record of the type whose zone equals ZoneName lowercased and whose
		/// data and owner match exactly; returns 0 whether or not one matched.
		/// </summary>
		[SvcMethod(UpdateMode.READ_ONLY)]
		public int DeleteDNSRecord(string Host, string Type, string Data, string ZoneName)
		{
			try
			{
				ManagementScope scope =  ConnectToDNS();
				ManagementPath zone = new ManagementPath("\\root\\MicrosoftDNS:MicrosoftDNS_" + Type + "Type");
				ObjectGetOptions getOptions = new ObjectGetOptions(); 

				ManagementClass mgmtC = new ManagementClass(scope, zone, getOptions);
				foreach (ManagementObject MO in mgmtC.GetInstances()) { 
					// Because only ZoneName is lowercased, a server zone name with capitals never
					// matches here.
					if(MO["ContainerName"].ToString() == ZoneName.ToLower() &&
						   MO["RecordData"].ToString() == Data && MO["OwnerName"].ToString() == Host)
					{
						MO.Delete();
						ActionLog.Info("Deleted record " + Host + " from Zone "+ZoneName);
						return 0;
					}
				} 
			}
			catch ( Exception )
			{
				throw new DNSRecordDeleteException( ZoneName, Type );
			}
			return 0;
		}

		/// <summary>
		/// Deletes the first record of the type with the given owner in the zone, whatever its
		/// data, and then returns; further matches stay.
		/// </summary>
		[SvcMethod(UpdateMode.READ_ONLY)]
		public int DeleteSimilarDNSRecords(string Host, string Type, string ZoneName)
		{
			try
			{
				ManagementScope scope =  ConnectToDNS();
				ManagementPath zone = new ManagementPath("\\root\\MicrosoftDNS:MicrosoftDNS_" + Type + "Type");
				ObjectGetOptions getOptions = new ObjectGetOptions(); 

				ManagementClass mgmtC = new ManagementClass(scope, zone, getOptions);
				foreach (ManagementObject MO in mgmtC.GetInstances()) { 
					if(MO["ContainerName"].ToString() == ZoneName.ToLower() &&
						   MO["OwnerName"].ToString() == Host)
					{
						MO.Delete();
						ActionLog.Info("Deleted record" + Host + " from zone " + ZoneName);
						return 0;
					}
				} 
			}
			catch ( Exception )
			{
				throw new DNSRecordDeleteException( ZoneName, Type );
			}
			return 0;
		}

		[SvcMethod(UpdateMode.READ_ONLY)]
		public void ModifyDNSRecord(string SiteName, EDictionary OldRecData, EDictionary NewRecData)
		{
			string Type		= null;
			string Zone	= null;
			EditCNAME = false;
			// first check if type got modified, if yes then throw error
			if( ((string)OldRecData["Type"]).ToUpper() != ((string)NewRecData["Type"]).ToUpper() )
			{
				throw new DNSGenericException( _("MSGID_DNS_22F425B5") );
			}

			// Type and zone must be unchanged, compared ignoring case, before any record is
			// touched.
			Type = ((string)OldRecData["Type"]).ToUpper();
			
			if( ((string)OldRecData["ContainerName"]).ToUpper() != ((string)NewRecData["ContainerName"]).ToUpper() )
			{
				throw new DNSGenericException(_("MSGID_DNS_169FE524"));
			}
			Zone = (string)OldRecData["ContainerName"];

			try
			{
				bool needToUpdate = false;
				
				if( ((string)OldRecData["OwnerName"]).ToUpper() != ((string)NewRecData["OwnerName"]).ToUpper() )
				{
					needToUpdate = true;
				}
				else
				{
					// The new data is rewritten into the server's RecordData form so it can be
					// compared with the old data.
					String Data = (string)NewRecData["Data"];
					switch( Type )
					{
						case "A":
							break;
						// CNAME and NS data gain a trailing dot, and a CNAME edit also lifts the
						// duplicate-CNAME check in AddDNSRecord.
						case "CNAME":
						{
							EditCNAME = true;
							Data += ".";
							break;
						}
						case "NS":
						{
							Data += ".";
							break;
						}
						case "MX":
						{
							string[] ResValue = new string[2];
							ResValue.SetValue( NewRecData["Preference"].ToString() , 0 );
							ResValue.SetValue( (string)NewRecData["Data"], 1 );
							// MX becomes " preference exchanger.", so Preference 10 and Data
							// mail.a.com give " 10 mail.a.com.".
							Data = " " + ResValue[0] + " " + ResValue[1] + ".";
							
							break;
						}
					}
		
					// If owner and normalized data match ignoring case, the method returns without
					// calling WMI.
					if( ( ((string)OldRecData["Data"]).ToUpper() != Data.ToUpper() ) )
					{
						needToUpdate = true;
					}
				}
				
				if ( needToUpdate == false )
				{
					// Don't do anything if not modified
					return;
				}

				// The new record is added before the old one is deleted, so a failed add leaves
				// the old record in place; any failure is wrapped in DNSRecordEditException.
				AddDNSRecord(SiteName,NewRecData);

				string Host = (string)OldRecData["OwnerName"];
				string OldData = (string)OldRecData["Data"];
				DeleteDNSRecord(Host,Type,OldData,Zone);
			}
			catch ( Exception e )
			{
				throw new DNSRecordEditException( Zone, Type, e );
			}
		}

		/// <summary>
		/// Parses the SOA RecordData of the zone named exactly SiteName into an SOARecord and
		/// returns it as an EDictionary, or null if no SOA matches.
		/// </summary>
		[SvcMethod(UpdateMode.READ_ONLY)]
		public EDictionary GetSOARecord(string SiteName)
		{
			char[] space = new char[]{' '};
			char[] dots = new char[]{'.'};
		
			try
			{
				ManagementScope scope =  ConnectToDNS();
				ManagementPath zone = new ManagementPath("\\root\\MicrosoftDNS:MicrosoftDNS_SOAType");
				ObjectGetOptions getOptions = new ObjectGetOptions(); 

				ManagementClass mgmtC = new ManagementClass(scope, zone, getOptions);
				SOARecord record = new SOARecord();
				foreach (ManagementObject MO in mgmtC.GetInstances()) { 
					if(MO["ContainerName"].ToString() == SiteName) {
						ActionLog.Info("SOA="  + MO["RecordData"].ToString());
						// The last five space-separated tokens are serial, refresh, retry, expire
						// and minimum TTL; tokens from index 1 up to, but not including, index
						// Length-6 are joined as the admin email.
						String[] tmpSatr = MO["RecordData"].ToString().Split(space);
						String ADMIN = null;
						// If no token falls in that range ADMIN stays null, and Trim then fails,
						// reported as DNSSOAReadException.
						for(int tmpCount = 1; tmpCount < tmpSatr.Length-6 ; tmpCount++)
						{
							ADMIN = ADMIN + " " + tmpSatr[tmpCount];
						}
		
						record.AdminEmail = ADMIN.Trim(space).TrimEnd( dots );
						// A serial above Int32.MaxValue makes Convert.ToInt32 throw, also reported
						// as DNSSOAReadException.
						record.SerialNumber = Convert.ToInt32(tmpSatr[tmpSatr.Length-5]);
						// Refresh and retry are stored in minutes, so 3600 seconds becomes 60;
						// integer division drops the remainder, so 100 seconds becomes 1.
						record.RefreshInterval = Convert.ToInt64(tmpSatr[tmpSatr.Length-4])/60;
						record.RetryInterval = Convert.ToInt64(tmpSatr[tmpSatr.Length-3])/60;
						// Expire is stored in days, so 86400 seconds becomes 1, while minimum TTL
						// stays in seconds.
						record.ExpireInterval = Convert.ToInt64(tmpSatr[tmpSatr.Length-2])/(60*60*24);
						record.MinimumTTL = Convert.ToInt64(tmpSatr[tmpSatr.Length-1]);

						EDictionary dict;
						dict = EDictionary.Class2EDictionary(record);
						return dict;
					}
				} 
			}
			catch ( Exception e )
			{
				throw new DNSSOAReadException( e.Message );
			}
			return null;
		}

		/// <summary>
		/// Writes the SOA of every SOA instance whose zone equals SiteName, converting minutes and
		/// days back to seconds, with the given primary server name.
		/// </summary>
		private void SetSOARecord( string SiteName, EDictionary NewSOARecData, string nameservername)
		{
			SOARecord record = new SOARecord();
			ManagementScope scope =  ConnectToDNS();
			ManagementPath zone = new ManagementPath("\\root\\MicrosoftDNS:MicrosoftDNS_SOAType");

			ObjectGetOptions getOptions = new ObjectGetOptions(); 
			ManagementClass mgmtC = new ManagementClass( scope, zone, getOptions );
			// Fields missing from the dictionary keep SOARecord's defaults.
			EDictionary.EDictionary2Class( NewSOARecData, record );

			foreach ( ManagementObject MO in mgmtC.GetInstances() )
			{ 
				if ( MO["ContainerName"].ToString() == SiteName)
				{
					object[] Params = new object[8];
					// default ttl is 3600
					Params.SetValue( 3600, 0 );
					// class is in default i.e. IN for "internet"
					Params.SetValue( 1, 1 );
					// name server
					Params.SetValue( nameservername, 2 );
					if ( record.AdminEmail != "" )
					{
						Params.SetValue( record.AdminEmail , 3 );
					}
					else
					{
						// An empty admin email is sent as the literal shown instead of an empty
						// string.
						Params.SetValue( "\\0" , 3 );
					}
					// refresh, retry and expire interval are in secs
					Params.SetValue( record.RefreshInterval * 60 , 4 );
					// Retry 10 minutes becomes 600 seconds; a round trip through GetSOARecord
					// loses sub-minute parts, so 100 seconds comes back as 60.
					Params.SetValue( record.RetryInterval * 60 , 5 );
					// Expire 1 day becomes 86400 seconds.
					Params.SetValue( record.ExpireInterval*60*60*24,6 );
					// minimum TTL
					Params.SetValue( record.MinimumTTL,7 );
					try
					{
						MO.InvokeMethod("Modify",Params);
						ActionLog.Info("Modified SOA for " + SiteName);
					}
					catch( Exception e )
					{
						// A "Generic failure" from Modify is ignored; other errors become
						// DNSSOAEditException.
						if ( !e.Message.StartsWith( "Generic failure" ) )
						{
							throw new DNSSOAEditException( e.Message );
						}					
					}
				}
			} 
		}

		/// <summary>
		/// Picks the primary server name for the SOA: the registry FQDN in appliance mode,
		/// otherwise the component's server name. Always returns 0 unless the write throws.
		/// </summary>
		[SvcMethod(UpdateMode.READ_ONLY)]
		public int SetSOARecord( string SiteName, EDictionary NewSOARecData)
		{
			if ( Constants.APPLIANCE_MODE )
			{
				SetSOARecord( SiteName, NewSOARecData, GetServerFQDN() );
			}
			else
			{
				SetSOARecord( SiteName, NewSOARecData, vscData.ServerName );
			}
			return 0;
		}
		#endregion

		/// <summary>
		/// Removes the NS delegation record for a sub-zone from its parent zone. "sub.a.com"
		/// deletes the NS owned by "sub.a.com" in zone "a.com"; names with fewer than three labels,
		/// such as "a.com", and null or empty names do nothing.
		/// </summary>
		private void DeleteDelegation( string zonename )
		{
			if ( zonename == null || "" == zonename )
			{
				return;
			}
			
			string[]	elements;
		
			elements = zonename.Split( '.' );
			if ( elements.Length < 3 )
			{
				return;
			}
			
			// The parent zone is everything after the first dot.
			string _zonename = zonename.Substring( zonename.IndexOf( '.' ) + 1 );
			string _host = zonename;
			string Type = "NS";
			DeleteSimilarDNSRecords( _host, Type, _zonename );
		}

		/// <summary>
		/// Adds a zone to ZoneList, creating the list on first use; a duplicate by exact case
		/// throws. That inner throw is caught too, so every failure reaches the caller as one outer
		/// Exception with the cause as InnerException, and the method never returns false.
		/// </summary>
		public bool AddToConfig(string Zone)
		{
			try
			{
				// if adding first time initialize ZoneList
				if ( null == config.ZoneList )
				{
					config.ZoneList = new ArrayList();
				}
				if ( config.ZoneList.IndexOf( Zone ) < 0 )
				{
					config.ZoneList.Add( Zone );
				}
				else
				{
					throw new Exception( _("MSGID_DNS_94579BF") );
				}
			}
			catch( Exception e )
			{
				throw new Exception( _("MSGID_DNS_399DD23F"), e );
			}
			return true;
		}

		/// <summary>
		/// Returns a copy of ZoneList as a string array, or null when the list is uninitialized or
		/// empty, so every caller must check for null.
		/// </summary>
		public string [] GetZonesForOrgFromConfig()
		{
			string [] zones = null;
			// if the zonelist is uninitialized, return without an error
			if ( null == config.ZoneList )
			{
				return zones;
			}
			if ( config.ZoneList.Count > 0 )
			{
				try
				{
					// Callers such as Destroy loop over this copy while DeleteZone removes entries
					// from ZoneList, which a direct loop over the list would not allow.
					zones = new string [ config.ZoneList.Count ];
					for ( int i = 0; i < config.ZoneList.Count ; i++ )
					{
						zones[ i ] = config.ZoneList[i].ToString();
					}
				}
				catch( Exception e )
				{
					throw new Exception( _("MSGID_DNS_CE1D030"), e );
				}
			}
			return zones;
		}

		/// <summary>
		/// Removes a zone from ZoneList by exact case; an absent zone still returns true, so this
		/// only ever returns true or throws.
		/// </summary>
		public bool DeleteFromConfig( string Zone )
		{
			try
			{
				// A null ZoneList makes this throw, and the error is rewrapped with the message
				// id.
				int i = config.ZoneList.IndexOf( Zone );
				if ( i < 0 )
				{
					// not in the config, so not an error
					return true;
				}
				config.ZoneList.RemoveAt( i );
			}
			catch( Exception e )
			{
				throw new Exception( _("MSGID_DNS_34F09B2"), e );
			}
			return true;
		}

		/// <summary>
		/// Reports whether a CNAME with this owner exists in the zone, ignoring case; any WMI error
		/// counts as not existing, so AddDNSRecord then goes ahead.
		/// </summary>
		private bool CNAMEExists(string ZoneName, string CNAMEHost)
		{
			bool Exists = false;

			try
			{
				ManagementScope scope =  ConnectToDNS();
				ManagementPath zone = new ManagementPath("\\root\\MicrosoftDNS:MicrosoftDNS_CNAMEType");
				ObjectGetOptions getOptions = new ObjectGetOptions(); 

				ManagementClass mgmtC = new ManagementClass(scope, zone, getOptions);
				foreach (ManagementObject MO in mgmtC.GetInstances()) { 
					if(MO["ContainerName"].ToString().ToUpper() == ZoneName.ToUpper() 
						&& MO["OwnerName"].ToString().ToUpper() == CNAMEHost.ToUpper()) {
						Exists = true;
						break;
					}
				} 
			}
			catch( Exception )
			{
				// A failed lookup answers false instead of throwing.
				Exists = false;
			}
			return Exists;
		}

		private string ReverseOctet(string IPAddress)
		{
			string [] HostOctets = new string[4];
			char[] splitter = new char[]{'.'}; 
			// Split stops at four parts; an address with fewer than four parts makes the indexing
			// below throw.
			HostOctets = IPAddress.Split(splitter,4);
			if(HostOctets.Length > 4 ) 
			{
				return null;
			}
			else
				return (HostOctets[3].ToString() + "." + 
						HostOctets[2].ToString() + "." + 
						HostOctets[1].ToString() + "." + 
						HostOctets[0].ToString());
		}

		/// <summary>
		/// Opens a new WMI connection to root\MicrosoftDNS on the component's server for each call;
		/// any failure, including one from Connect, becomes DNSWMIException naming the server.
		/// </summary>
		public System.Management.ManagementScope ConnectToDNS()
		{
			ManagementScope scope = new ManagementScope(); 
			try
			{
				string ConnectPath = "\\\\" +  vscData.ServerName + "\\root\\MicrosoftDNS";
				scope = new  ManagementScope(ConnectPath);
				scope.Connect();
				if(!scope.IsConnected)
				{
					throw new DNSWMIException( String.Format( _("MSGID_DNS_17242494"), vscData.ServerName ) );
				}
			}
			catch( Exception ) //added as incomplete path has been generating unknown exception
			{
				// Exceptions from building or connecting the scope are all reported with the same
				// message.
				throw new DNSWMIException( String.Format( _("MSGID_DNS_17242494"), vscData.ServerName ) );
			}
			return scope;
		}

		/// <summary>
		/// Same connection as the parameterless overload but to a given server with explicit
		/// credentials; failures become a plain Exception carrying only the message.
		/// </summary>
		public ManagementScope ConnectToDNS( string Server, string Username, string Password)
		{
			ManagementScope scope = new ManagementScope(); 
			try
			{
				string ConnectPath = "\\\\" +  Server + "\\root\\MicrosoftDNS";
				ConnectionOptions cOpts = new ConnectionOptions();
				cOpts.Username = Username;
				cOpts.Password = Password;
				scope = new  ManagementScope(ConnectPath, cOpts);
				scope.Connect();
				if(!scope.IsConnected)
				{
					Exception e = new Exception( _("MSGID_DNS_15C32BF0") );
					throw e;
				}
			}
			catch( Exception e )
			{
				throw new Exception( e.Message );
			}
			return scope;
		}

		/// <summary>
		/// Exported for other modules to create a zone; AddZone's result is not checked, so any
		/// non-empty name yields 0 unless AddZone throws.
		/// </summary>
		[Minonex.WVH.ServicePlugin.ExportAttribute()]
		public int AddNewZone(string zonename)
		{
			if(zonename == null || "" == zonename)
			{
				return -1;
			}
			int result = 0;
			EDictionary data = new EDictionary();
			data.Add("ZoneName",zonename.ToLower());		
			// The zone is created with a lowercased name, while AutoCreatedZones below keeps the
			// name as passed.
			AddZone(data, false);
			// keep a track of zones which are autocreated by other modules
			if ( config.AutoCreatedZones == "" )
			{
				// The comma-separated list grows one name per call: "a.com" then "b.com" gives
				// "a.com,b.com"; ExportZones excludes these zones.
				config.AutoCreatedZones = zonename;
			}
			else
			{
				config.AutoCreatedZones = config.AutoCreatedZones + "," + zonename;
			}
			return result;
		}

		/// <summary>
		/// Exported wrapper over DeleteZone that returns -1 for a null or empty name and 0
		/// otherwise; the parent-domain guard still applies because destroy is not set.
		/// </summary>
		[Minonex.WVH.ServicePlugin.ExportAttribute()]
		public int RemoveZone(string zonename)
		{
			if(zonename == null || "" == zonename)
			{
				return -1;
			}
			int result = 0;
			DeleteZone( zonename );
			return result;
		}
		///////////////////////////////// Other Services should call the below functions ////////////////////////////////////
		[Minonex.WVH.ServicePlugin.ExportAttribute()]
		public int AddHostRecord( string _zonename, string _host, string ipaddress, bool updatereverse )
		{
			// Builds and adds an A record for another module; an empty zone or address returns -1
			// and AddDNSRecord failures are thrown.
			string _default_zone = _zonename.ToLower();
			string Host = _host.ToLower();

			if(_default_zone == null || "" == _default_zone)
			{
				return -1;
			}
			if(Host == null)	// host can be empty
			{
				return -1;
			}
			if(ipaddress == null || "" == ipaddress)
			{
				return -1;
			}
			
			string host = null;
			EDictionary recdata = new EDictionary();
			if(Host == "") 
			{
				host = _default_zone;
			}
			else
			{
				host = Host + "." + _default_zone;
			}

			// UpdateReverse is passed through so AddDNSRecord decides on the PTR record.
			recdata.Add("OwnerName",host.ToLower());
			recdata.Add("Data",ipaddress);
			recdata.Add("UpdateReverse",updatereverse);
			recdata.Add("ContainerName",_default_zone);
			recdata.Add("Type","A");

			AddDNSRecord(_default_zone, recdata);
			return 0;
		}

		/// <summary>
		/// Deletes an A record by the owner built the same way as AddHostRecord; returns 0 whether
		/// or not a record matched.
		/// </summary>
		[Minonex.WVH.ServicePlugin.ExportAttribute()]
		public int DeleteHostRecord(string _zonename, string _host, string ipaddress)
		{
			string _default_zone = _zonename.ToLower();
			string Host = _host.ToLower();

			if(_default_zone == null || "" == _default_zone)
			{
				return -1;
			}
			if(Host == null)
			{
				return -1;
			}
			if(ipaddress == null || "" == ipaddress)
			{
				return -1;
			}

			string host = null;
			EDictionary recdata = new EDictionary();
			if(Host == "") 
			{
				host = _default_zone;
			}
			else
			{
				host = Host + "." + _default_zone;
			}

			DeleteDNSRecord(host,"A",ipaddress,_default_zone);
			return 0;
		}

		/// <summary>
		/// Adds an MX record; the exchanger is lowercased and given a trailing dot, and precedence
		/// above 65535 is clamped, so 70000 is stored as 65535.
		/// </summary>
		[Minonex.WVH.ServicePlugin.ExportAttribute()]
		public int AddMXRecord(string _zonename, string _host, string _mailexchanger, int precedence)
		{
			string _default_zone = _zonename.ToLower();
			string Host = _host.ToLower();
			string MailExchanger = _mailexchanger.ToLower();

			if(_default_zone == null || "" == _default_zone)
			{
				return -1;
			}
			if(Host == null)	// host can be empty
			{
				return -1;
			}
			if(MailExchanger == null || "" == MailExchanger)
			{
				return -1;
			}
			// mail.a.com becomes mail.a.com. so it is fully qualified for the server.
			if( ! MailExchanger.EndsWith(".") )
				MailExchanger += ".";
			
			string host = null;
			EDictionary recdata = new EDictionary();
			if(Host == "") 
			{
				host = _default_zone;
			}				
			else
			{
				host = Host + "." + _default_zone;
			}

			recdata.Add( "OwnerName", host.ToLower() );
			recdata.Add( "Data", MailExchanger.ToLower() );
			if ( precedence > 65535 )
			{
				recdata.Add( "Preference", 65535 );
			}
			else
			{
				recdata.Add( "Preference", precedence );
			}
			recdata.Add( "Type", "MX" );
			recdata.Add( "ContainerName", _default_zone );

			AddDNSRecord( _default_zone, recdata );
			return 0;
		}

		/// <summary>
		/// Deletes an MX record by exact match of owner and data, with precedence not clamped here.
		/// </summary>
		[Minonex.WVH.ServicePlugin.ExportAttribute()]
		public int DeleteMXRecord(string _zonename, string _host, string _mailexchanger, int precedence)
		{
			string _default_zone = _zonename.ToLower();
			string Host = _host.ToLower();
			string MailExchanger = _mailexchanger.ToLower();
			
			if(_default_zone == null || "" == _default_zone)
			{
					return -1;
			}
			if(Host == null)
			{
				return -1;
			}
			if(MailExchanger == null || "" == MailExchanger)
			{
				return -1;
			}
			if( ! MailExchanger.EndsWith(".") )
				MailExchanger += ".";

			string host = null;
			if(Host == "") 
			{
				host = _default_zone;
			}
			else
			{
				host = Host + "." + _default_zone;
			}
			// Builds " 10 mail.a.com." with a leading space for precedence 10, and DeleteDNSRecord
			// compares it exactly.
			string data = " " + precedence.ToString() + " " + MailExchanger.ToLower();
			DeleteDNSRecord(host,"MX",data,_default_zone);
			return 0;
		}

		/// <summary>
		/// Adds an NS record with the name server lowercased and ending in a dot; an empty host
		/// makes the owner the zone itself.
		/// </summary>
		[Minonex.WVH.ServicePlugin.ExportAttribute()]
		public int AddNSRecord(string _zonename, string _host, string _nameserver)
		{
			string _default_zone = _zonename.ToLower();
			string Host = _host.ToLower();
			string NameServer = _nameserver.ToLower();
			
			if(_default_zone == null || "" == _default_zone)
			{
				return -1;
			}
			if(Host == null) //host can be empty
			{
				return -1;
			}
			if(NameServer == null || "" == NameServer)
			{
				return -1;
			}
			if( ! NameServer.EndsWith(".") )
				NameServer += ".";

			string host = null;
			EDictionary recdata = new EDictionary();
			if(Host == "") 
			{
				host = _default_zone;
			}
			else
			{
				host = Host + "." + _default_zone;
			}

			recdata.Add("OwnerName", host.ToLower());
			recdata.Add("ContainerName", _default_zone);
			recdata.Add("Data", NameServer);
			recdata.Add("Type","NS");

			AddDNSRecord(_default_zone,recdata);
			return 0;
		}

		/// <summary>
		/// Deletes the NS record with this owner and name server, the name server normalized as in
		/// AddNSRecord; returns 0 whether or not one matched.
		/// </summary>
		[Minonex.WVH.ServicePlugin.ExportAttribute()]
		public int DeleteNSRecord(string _zonename, string _host, string _nameserver)
		{
			string _default_zone = _zonename.ToLower();
			string Host = _host.ToLower();
			string NameServer = _nameserver.ToLower();
			
			if(_default_zone == null || "" == _default_zone)
			{
				return -1;
			}
			if(Host == null) //host can be empty
			{
				return -1;
			}
			if(NameServer == null || "" == NameServer)
			{
				return -1;
			}
			if( ! NameServer.EndsWith(".") )
				NameServer += ".";

			string host = null;
			EDictionary recdata = new EDictionary();
			if(Host == "") 
			{
				host = _default_zone;
			}
			else
			{
				host = (Host + "." + _default_zone);
			}
			DeleteDNSRecord(host,"NS",NameServer,_default_zone);
			return 0;
		}

		/// <summary>
		/// Adds a CNAME with the target lowercased and ending in a dot; AddDNSRecord refuses it if
		/// that owner already has a CNAME and EditCNAME is not set.
		/// </summary>
		[Minonex.WVH.ServicePlugin.ExportAttribute()]
		public int AddCNAMERecord(string _zonename, string _host, string _aliasto)
		{
			string _default_zone = _zonename.ToLower();
			string Host = _host.ToLower();
			string AliasTo = _aliasto.ToLower();
			
			if(_default_zone == null || "" == _default_zone)
			{
				return -1;
			}
			if(Host == null)	// host can be empty
			{
				return -1;
			}
			if(AliasTo == null || "" == AliasTo)
			{
				return -1;
			}
			if( ! AliasTo.EndsWith(".") )
				AliasTo += ".";

			string host = null;
			EDictionary recdata = new EDictionary();
			if(Host == "") 
			{
				host = _default_zone;
			}
			else
			{
				host = (Host + "." + _default_zone);
			}

			recdata.Add("OwnerName",host.ToLower());
			recdata.Add("ContainerName",_default_zone);
			recdata.Add("Data",AliasTo);
			recdata.Add("Type","CNAME");
			AddDNSRecord(_default_zone,recdata);
			return 0;
		}

		/// <summary>
		/// Deletes a CNAME by exact owner and normalized target; returns 0 whether or not one
		/// matched.
		/// </summary>
		[Minonex.WVH.ServicePlugin.ExportAttribute()]
		public int DeleteCNAMERecord(string _zonename, string _host, string _aliasto)
		{
			string _default_zone = _zonename.ToLower();
			string Host = _host.ToLower();
			string AliasTo = _aliasto.ToLower();
			
			if(_default_zone == null || "" == _default_zone)
			{				
				return -1;
			}
			if(Host == null)	// host can be empty
			{
				return -1;
			}
			if(AliasTo == null || "" == AliasTo)
			{
				return -1;
			}
			if( ! AliasTo.EndsWith(".") )
				AliasTo += ".";

			string host = null;
			if(Host == "") 
			{
				host = _default_zone;
			}
			else
			{
				host = Host + "." + _default_zone;
			}

			DeleteDNSRecord(host,"CNAME",AliasTo,_default_zone);
			return 0;
		}

		/// <summary>
		/// Handler imported for "changeip" notifications: moves every A record in the configured
		/// zones that points at oldIP to newIP through ModifyDNSRecord.
		/// </summary>
		[Minonex.WVH.ServicePlugin.ImportAttribute("changeip", PluginType.CALL_TYPE_IDENTITY,"WebHosting")]
		private void changeip(string oldIP, string newIP)
		{
			if(config.ZoneList != null)
			{
				foreach ( string zonename in GetZonesForOrgFromConfig() )
				{
					string[]	elements;
					string[]	dnsrecords = GetAllDNSRecords( zonename );
					foreach ( string dnsrecord in dnsrecords )
					{
						// Only A records are considered; the data matches oldIP through
						// GetDNSRecord, ignoring case.
						elements = dnsrecord.Split('|');
						if ( elements[1] == "A" )
						{
							// The zone name serves as SiteName for ModifyDNSRecord, so
							// AddDNSRecord accepts an owner equal to the zone.
							if( GetDNSRecord(elements[0],"A",oldIP,zonename) != null )
							{
								EDictionary DataToDelete = new EDictionary();
								DataToDelete.Add("Type","A");
								DataToDelete.Add("Data",oldIP);
								DataToDelete.Add("ContainerName",zonename);
								DataToDelete.Add("OwnerName",elements[0]);
								EDictionary DataToAdd = new EDictionary();
								DataToAdd.Add("Type","A");
								DataToAdd.Add("Data",newIP);
								DataToAdd.Add("ContainerName",zonename);
								DataToAdd.Add("OwnerName",elements[0]);
								string _revIP = "";
								string _host = "";

								char []delim = {'.'};
								string []ipoctets = oldIP.Split( delim, 4 );
								if ( ipoctets.Length == 4 )
								{
									_revIP = ipoctets[3] + "." + ipoctets[2] + "." + ipoctets[1] + "." + ipoctets[0] + ".in-addr.arpa";
									_host = ipoctets[2] + "." + ipoctets[1] + "." + ipoctets[0]+ ".in-addr.arpa";
								}
								
								// The new record asks for a PTR only when the old address already
								// had one pointing at this owner with a trailing dot.
								if ( CheckDNSPtr( _revIP , elements[0] + ".", _host ) )
								{
									DataToAdd.Add("UpdateReverse",true);
								}
								// ModifyDNSRecord adds the new-IP record, then deletes the old
								// one.
								ModifyDNSRecord(zonename,DataToDelete,DataToAdd);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns true when a PTR record with exactly this owner, data and zone exists; WMI errors
		/// become DNSInternalException.
		/// </summary>
		public bool CheckDNSPtr(string Host, string Data, string ZoneName)
		{
			string Type = "PTR";
			try
			{
				ManagementScope scope =  ConnectToDNS();
				ManagementPath zone = new ManagementPath("\\root\\MicrosoftDNS:MicrosoftDNS_" + Type + "Type");
				ObjectGetOptions getOptions = new ObjectGetOptions(); 

				ManagementClass mgmtC = new ManagementClass(scope, zone, getOptions);
				// Each argument is matched case-sensitively and in full, so data must carry the
				// trailing dot.
				foreach (ManagementObject MO in mgmtC.GetInstances()) { 
					if(MO["ContainerName"].ToString() == ZoneName &&
						   MO["RecordData"].ToString() == Data &&
						   MO["OwnerName"].ToString() == Host)
					{
						return true;
					}
				} 
			}
			catch( Exception e )
			{
				throw new DNSInternalException( e.Message );
			}
			return false;	// not found
		}


		/// <summary>
		/// Collects records of each exportable zone into a Hashtable of zone name to string array
		/// and serializes it to the given file through the backend object.
		/// </summary>
		private void ExportZones(string zfilepath)
		{
			// Excludes the site's own zone and every auto-created zone. Example: site a.com,
			// AutoCreatedZones "mail.a.com", ZoneList {a.com, mail.a.com, b.com} exports only
			// b.com.
			m_zoneexclusionlist = new ArrayList();
			//By default excluding zone with the same name as the domain
			m_zoneexclusionlist.Add(Data.SiteName);

			// The auto-created list is comma-separated, as AddNewZone builds it.
			if(config.AutoCreatedZones != "" && config.AutoCreatedZones!= null)
			{
				string[] autocreated_zones = config.AutoCreatedZones.Split(',');
				foreach(string zone in autocreated_zones)
				{
					m_zoneexclusionlist.Add(zone);
				}
			}

			Hashtable domainszonesrecords = new Hashtable();

			string[] zones = GetZonesForOrgFromConfig();
			// GetZonesForOrgFromConfig returns null for an empty list, and the loop then throws;
			// Export logs that as a failed export.
			foreach(string zone in zones)
			{
				if(ZoneToInclude(zone))
				{
					string[] zonerecords = GetAllDNSRecords(zone);
					string[] filteredvals = FilterRecords(zonerecords,zone);
					// The SOA line is appended last, so on import it is applied after the zone's
					// other records.
					string[] fullrecords= AddSOAString(zone,filteredvals);
					domainszonesrecords.Add(zone,fullrecords);
				}
			}
			// Serializing through the backend object writes the file wherever that object runs,
			// locally in appliance mode.
			m_eblib_RemoteObject.SerializeToFile(zfilepath,domainszonesrecords);
		}

		/// <summary>
		/// Reads the Hashtable written by ExportZones and recreates each zone and its records;
		/// AddZone failures are ignored so an existing zone still receives records.
		/// </summary>
		private void ImportZones(string zfilepath)
		{
			Hashtable domainszonesrecords = (Hashtable)m_eblib_RemoteObject.DeserializeFromFile(zfilepath);

			foreach (string key in domainszonesrecords.Keys)
			{
				EDictionary zoneprops = new EDictionary();
				zoneprops.Add("ZoneName",key);
				// Each zone gets only a ZoneName, so AddZone sets no admin email here; the
				// imported SOA line sets it later.
				try
				{
					AddZone(zoneprops,false);
				} catch {}

				// The array holds "owner|type|data" strings plus one "zone|SOA|..." line.
				Array zonerecords = (Array)domainszonesrecords[key];
				foreach (String record in zonerecords)
				{
					string[] recprops = record.Split('|');
					// Types other than SOA, NS, A, CNAME and MX are skipped.
					switch(recprops[1])
					{
						case "SOA":
							ImportSOARecord(key,record);
							break;
						case "NS":
						case "A":
						case "CNAME":
						case "MX":
							ImportRecord(key,record);
							break;
					}
				}
			}
		}


		/// <summary>
		/// Returns false for zones in the exclusion list, compared case-sensitively.
		/// </summary>
		private bool ZoneToInclude(string zonename)
		{
			foreach(string excludedzone in m_zoneexclusionlist)
			{
				if(excludedzone == zonename)
				{
					return false;
				}
			}
			return true;
		}
			
		/// <summary>
		/// Appends one SOA line to the zone's records in the form
		/// "zone|SOA|serial,admin,refresh,retry,expire,minttl", using GetSOARecord's minute and day
		/// units, for example "b.com|SOA|7,admin.b.com,60,10,1,3600".
		/// </summary>
		private string [] AddSOAString(string zone, string [] zonerecords)
		{
				EDictionary SOARec = null;

				SOARec = GetSOARecord(zone);
				SOARecord record = new SOARecord();
				EDictionary.EDictionary2Class(SOARec,record);

				// Fields are comma-separated because ImportSOARecord splits them on commas; an
				// admin email containing a comma would shift them.
				String SOAString = "{0}|SOA|{1},{2},{3},{4},{5},{6}";
				String FSOAString;
				FSOAString = String.Format(SOAString,zone,record.SerialNumber,record.AdminEmail,record.RefreshInterval,
						record.RetryInterval,record.ExpireInterval,record.MinimumTTL);
				String[] ReturnArray;
				int i = 0;
				ReturnArray = new String[zonerecords.Length + 1];
				foreach (String record1 in zonerecords)
				{
					ReturnArray[i]= record1;
					i++;
				}
				// The SOA line takes the extra last slot, so it follows every record.
				ReturnArray[i] = FSOAString;
				return ReturnArray;	
		}

		/// <summary>
		/// Prepares records for export: in appliance mode it drops the apex NS record pointing at
		/// this server's FQDN, and it marks A records that have a PTR record.
		/// </summary>
		private string []FilterRecords(string []zonerecords, string zonename)
		{
			string fqdnserver="";
			// Outside appliance mode fqdnserver stays empty, so no NS record is dropped.
			if ( Constants.APPLIANCE_MODE )
			{
				fqdnserver = GetServerFQDN() + ".";
			}

			ArrayList filteredvals = new ArrayList();
			foreach(string record in zonerecords)
			{
				string resultstr = record;
				string[] recelements = record.Split('|');
				switch(recelements[1])
				{
					case "NS":
						// Only the NS whose owner is the zone itself and whose data is the server
						// FQDN plus a dot is dropped.
						if(fqdnserver == recelements[2] && zonename == recelements[0])
						{
							continue;
						}
						break;
					case "A":
						string _revIP = "";
						string _host = "";
						char []delim = {'.'};
						// The PTR owner and zone are built as in changeip; an address without four
						// parts checks with empty strings.
						string []ipoctets = recelements[2].Split( delim, 4 );
						if ( ipoctets.Length == 4 )
						{
							_revIP = ipoctets[3] + "." + ipoctets[2] + "." + ipoctets[1] + "." + ipoctets[0] + ".in-addr.arpa";
							_host = ipoctets[2] + "." + ipoctets[1] + "." + ipoctets[0]+ ".in-addr.arpa";
						}

						if ( CheckDNSPtr( _revIP , recelements[0] + ".", _host ) )
						{
							resultstr +=" R";
						}
						break;
				}
				filteredvals.Add(resultstr);
			}

			string[] retvals = new string[filteredvals.Count];
			int i = 0;
			foreach(string rval in filteredvals)
			{
				retvals[i] = rval;
				i++;
			}
			return retvals;
		}

		/// <summary>
		/// Turns one exported record string into an AddDNSRecord call for the zone; a failure for
		/// this record is swallowed so the remaining records are still imported.
		/// </summary>
		private void ImportRecord(string zonename, string record)
		{
			EDictionary dict = new EDictionary();
			string[] recelems = record.Split('|');
			dict.Add("OwnerName",recelems[0]);
			dict.Add("Type",recelems[1]);
			dict.Add("ContainerName",zonename);
			string data = recelems[2];
			// MX data is expected with a leading space, as " 10 mail.b.com.", so index 1 is the
			// preference and index 2 the exchanger.
			if(recelems[1] == "MX")
			{
				string preference = data.Split(' ')[1];
				data = data.Split(' ')[2];
				dict.Add("Preference",preference);
			}
			if(recelems[1] == "A")
			{
				string[] checkreverse = data.Split(' ');
				if(checkreverse.Length == 2 && checkreverse[1] == "R")
				{
					dict.Add("UpdateReverse",true);
					data = checkreverse[0];
				}
			}
			dict.Add("Data",data);
			// Records without UpdateReverse, such as A records without the marker, get no PTR.
			try 
			{
				AddDNSRecord(zonename,dict);
			} catch {}
		}

		/// <summary>
		/// Applies an exported SOA line to the zone: the current SOA is read, six fields are
		/// replaced and the result is written back through SetSOARecord.
		/// </summary>
		private void ImportSOARecord(string zonename, string record)
		{
			// Starting from the current SOA keeps any field that the line does not carry.
			EDictionary edict = GetSOARecord(zonename);
			string[] recelems = record.Split('|');
			// The fields are serial, admin, refresh, retry, expire and minimum TTL, in the units
			// AddSOAString wrote: minutes, minutes, days and seconds for the last four.
			string[] soaval = recelems[2].Split(',');

			SOARecord rec = new SOARecord();
			EDictionary.EDictionary2Class(edict,rec);
			rec.SerialNumber = Convert.ToInt32(soaval[0]);
			rec.AdminEmail = soaval[1];
			rec.RefreshInterval = Convert.ToInt32(soaval[2]);
			rec.RetryInterval = Convert.ToInt32(soaval[3]);
			rec.ExpireInterval = Convert.ToInt32(soaval[4]);
			rec.MinimumTTL = Convert.ToInt64(soaval[5]);

			edict = EDictionary.Class2EDictionary(rec);
			// The public overload is used so the primary server name is chosen the same way as for
			// any other SOA write.
			SetSOARecord(zonename,edict);
		}
	}
}
