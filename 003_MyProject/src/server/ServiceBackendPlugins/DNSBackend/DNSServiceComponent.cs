/*
 * Manages the DNS service on a Windows server through the WMI root\MicrosoftDNS namespace. Most
 * work is on reverse zones under in-addr.arpa and their PTR records, with a few calls that delete
 * records of a named type. Each operation calls ConnectToDNS to open a fresh scope to the server
 * held in the instance's server field, then reads or changes the matching MicrosoftDNS_* class.
 * WMI and lookup failures are rethrown as plugin-specific DNS exceptions. VerifyAccessible and
 * Monitor report reachability and whether the Windows "DNS" service is running, while Start and
 * Stop always throw instead of controlling the service.
 */
using System;
using System.Management;
using System.Net;
using System.ServiceProcess;
using Minonex.WVH;
using Minonex.WVH.ServiceBackendPlugin;
using LanmeFen.WVH;
using LanmeFen.Backend;

namespace Minonex.Services.DNS.Backend
{
    public class DNSServiceComponent : ServiceComponent
    {
        /// <summary>
        /// Passes only the component data to the base class; the service argument is not stored or
        /// used.
        /// </summary>
        public DNSServiceComponent(ServiceComponentData data, Minonex.WVH.ServiceBackendPlugin.IService service) : base (data)
        {}
    }

    public class DNSServiceComponentInstance : ServiceComponentInstance
    {
        UserData User;
        /// <summary>
        /// Target DNS host for every WMI path and ServiceController in this class; both
        /// constructors overwrite the "localhost" default with data.ServerName.
        /// </summary>
        string server = "localhost";

        internal DNSSCIConfig config = null;

        public DNSServiceComponentInstance(ServiceComponentInstanceData data) : base (data)
        { 
            server = data.ServerName;
        }
        
        public DNSServiceComponentInstance(ServiceComponentInstanceData data, UserData User) : base (data)
        {
            server = data.ServerName;
            this.User = User;
        }

        /// <summary>
        /// Returns its argument unchanged, so the message ids wrapped in it reach the exceptions as
        /// they are written.
        /// </summary>
        public static string _(string str)
        {
            return str;
        }

        public override void Stop()
        {
            // Starting or stopping the DNS service is not supported here: both calls always throw,
            // so callers must not expect the service state to change.
            DNSGenericException ex = new DNSGenericException(_("MSGID_WVH_73BEF58"));
            throw ex;
        }

        public override void Start()
        {
            DNSGenericException ex = new DNSGenericException(_("MSGID_DNS_12EC463D"));
            throw ex;
        }

        public override void Refresh()
        {}

        /// <summary>
        /// Checks reachability in two stages: first a WMI connection to the server's MicrosoftDNS
        /// namespace, then the state of the Windows "DNS" service.
        /// </summary>
        public override void VerifyAccessible()
        {
            ManagementScope scope = new ManagementScope();

            // Any connection problem, whether COM or otherwise, is reported as the same
            // DNSWMIException carrying the server name.
            try
            {
                string mgmtPath = "\\\\" + server + "\\root\\MicrosoftDNS";
                scope = new ManagementScope(mgmtPath);
                scope.Connect();

                if (scope.IsConnected == false)
                {
                    throw new DNSWMIException(string.Format(_("MSGID_DNS_280B114C"),server));
                }
            }
            catch (System.Runtime.InteropServices.COMException)
            {
                throw new DNSWMIException(string.Format(_("MSGID_DNS_280B114C"),server));
            }
            catch (System.Exception)
            {
                throw new DNSWMIException(string.Format(_("MSGID_DNS_280B114C"),server));
            }

            // This stage sits outside the try block, so errors from reading the service status
            // (for example, no service named "DNS") propagate as thrown rather than as DNS
            // exceptions.
            ServiceController dnsServiceController = new ServiceController("DNS",server);

            if (dnsServiceController.Status != ServiceControllerStatus.Running)
            {
                throw new DNSGenericException(string.Format(_("MSGID_DNS_91063E3"),server));
            }
        }

        /// <summary>
        /// Each requested check name gets the same value: 1 when the DNS service is Running, 0 when
        /// it is in any other state or when reading the status throws. An empty array yields an
        /// empty dictionary.
        /// </summary>
        public override EDictionary Monitor(string[] checknames)
        {
            int status=1;
            EDictionary outParms = new EDictionary();

            try
            {
                ServiceController dnsServiceController = new ServiceController("DNS",server);

                if (dnsServiceController.Status != ServiceControllerStatus.Running)
                {
                    status = 0;
                }
                else
                {
                    status = 1;
                }
            }
            catch(Exception)
            {
                status = 0;
            }

            for(int i=0; i<checknames.Length; i++)
            {
                outParms.Add(checknames[i],status);
            }

            return outParms;
        }

        //This function will add a reverse pointer record to the zone
        [SvcMethod(UpdateMode.SYSTEM)]
        public void AddDNSPtr(string ZoneName, EDictionary PtrData)
        {
            object [] paramObjArr;

            // PtrData must carry at least three entries; the code reads the "Data", "OwnerName"
            // and "ContainerName" keys.
            if (PtrData.Count < 3)
            {
                Exception ex = new System.Exception(_("MSGID_DNS_2AE7164D"));
                throw ex;
            }

            // Looks for an existing PTR whose owner is Data plus ".in-addr.arpa" and whose record
            // data is OwnerName with a trailing dot, as the server stores fully qualified names.
            if (GetDNSRecord((string)PtrData["Data"] + ".in-addr.arpa", "PTR", (string)PtrData["OwnerName"] + ".", ZoneName))
            {
                throw new DNSGenericException("Reverse Pointer (PTR) Record already exists");
            }

            string containerName = PtrData["ContainerName"].ToString();
            string ownerName = PtrData["Data"].ToString();
            ownerName += ".in-addr.arpa";
            ownerName = ownerName.Replace("." + containerName, " ");
            ownerName = ownerName.Trim();

            // Arguments for MicrosoftDNS_PTRType.CreateInstanceFromPropertyData, in order: server,
            // zone, relative owner, record class 1, TTL of 3600 seconds, and the target host name.
            paramObjArr = new object[6];
            paramObjArr.SetValue(server, 0);
            paramObjArr.SetValue(containerName, 1);
            paramObjArr.SetValue(ownerName, 2);
            paramObjArr.SetValue(1, 3);
            paramObjArr.SetValue(3600, 4);
            paramObjArr.SetValue(PtrData["OwnerName"], 5);

            try
            {
                ManagementScope scope = ConnectToDNS();
                ObjectGetOptions options = new ObjectGetOptions ();
                ManagementPath path = new ManagementPath ("\\root\\MicrosoftDNS:MicrosoftDNS_PTRType");
                ManagementClass classObj = new ManagementClass(scope, path, options);
                classObj.InvokeMethod("CreateInstanceFromPropertyData", paramObjArr);
            }
            catch(Exception e)
            {
                // A failure whose message begins with "Generic failure" is ignored, so the method
                // returns normally; any other failure becomes a DNSWMIException.
                if (!e.Message.StartsWith("Generic failure"))
                {
                    throw new DNSWMIException(e.Message);
                }
            }
        }

        //This function will return the reverse zone list from target DNS server
        [SvcMethod(UpdateMode.SYSTEM)]
        public string [] GetZones ()
        {
            string[] Zones;
            try
            {
                System.Collections.ArrayList listZones = new System.Collections.ArrayList();
                ManagementScope scope = ConnectToDNS();
                ManagementPath zonePath = new ManagementPath ("\\root\\MicrosoftDNS:MicrosoftDNS_Zone");
                ObjectGetOptions options = new ObjectGetOptions ();
                ManagementClass classObj = new ManagementClass(scope, zonePath, options);
                foreach (ManagementObject obj in classObj.GetInstances ())
                {
                    string sZoneName;
                    sZoneName = obj["ContainerName"].ToString ();
                    // Only reverse zones are kept, and the suffix test is case-sensitive. A zone
                    // with a single octet label (three dot-separated parts, such as
                    // "10.in-addr.arpa") is dropped when that octet is 0, 127 or 255. Longer zones
                    // such as "1.0.in-addr.arpa" are always kept.
                    if (sZoneName.EndsWith(".in-addr.arpa"))
                    {
                        string[] revZoneArray=sZoneName.Split('.');
                        if (revZoneArray.Length == 3)
                        {
                            if (!revZoneArray[0].Equals("0") && !revZoneArray[0].Equals("127") && !revZoneArray[0].Equals("255"))
                            {
                                listZones.Add(sZoneName);
                            }
                        }
                        else
                        {
                            listZones.Add(sZoneName);
                        }
                    }
                }
                Zones = (string[]) listZones.ToArray(typeof(string));
            }
            catch(Exception e)
            {
                throw new DNSWMIException(e.Message);
            }
            return Zones;
        }

        //This function will delete the zone from target DNS server
        [SvcMethod(UpdateMode.SYSTEM)]
        public int DeleteZone (string ZoneName)
        {
            try
            {
                ManagementScope scope = ConnectToDNS();
                ManagementPath zonePath = new ManagementPath ("\\root\\MicrosoftDNS:MicrosoftDNS_Zone");
                ObjectGetOptions options = new ObjectGetOptions ();
                ManagementClass classObj = new ManagementClass(scope, zonePath, options);
                foreach (ManagementObject obj in classObj.GetInstances())
                {
                    // The zone name is matched case-insensitively, and only the first match is
                    // deleted. The result is 0 whether or not a zone was found.
                    if (obj["ContainerName"].ToString ().ToUpper() == ZoneName.ToUpper())
                    {
                        obj.Delete();
                        ActionLog.Info("Deleted zone " + ZoneName);
                        return 0;
                    }
                }
            }
            catch(Exception e)
            {
                throw new DNSWMIException(e.Message);
            }
            return 0;
        }

        /// <summary>
        /// Scans every PTR record on the server, whatever the Type argument says. It returns true
        /// on the first record whose zone, record data and owner all match without regard to case.
        /// Any error is rethrown as DNSInternalException.
        /// </summary>
        public bool GetDNSRecord(string Host,string Type,string Data, string ZoneName)
        {
            EDictionary outParms = new EDictionary();
            try
            {
                ManagementScope scope = ConnectToDNS();
                ManagementPath zonePath = new ManagementPath("\\root\\MicrosoftDNS:MicrosoftDNS_Zone");
                ObjectGetOptions options = new ObjectGetOptions();
                ManagementClass classObj = new ManagementClass(scope, zonePath, options);
                string URI;
                URI = "PTR";
                ManagementPath path = new ManagementPath("root\\MicrosoftDNS:MicrosoftDNS_" + URI + "Type");
                ManagementClass classObj1 = new ManagementClass(scope, path, options);
                foreach (ManagementObject obj1 in classObj1.GetInstances())
                {
                    if ((obj1["ContainerName"].ToString ().ToUpper() == ZoneName.ToUpper()) && (obj1["RecordData"].ToString ().ToUpper() == Data.ToUpper()) && (obj1["OwnerName"].ToString ().ToUpper() == Host.ToUpper()))
                    {
                        return true;
                    }
                }
            }
            catch(Exception e)
            {
                throw new DNSInternalException(e.Message);
            }
            return false;
        }

        //This function will return the list of records from the DNS
        [SvcMethod(UpdateMode.SYSTEM)]
        public string [] GetAllDNSRecords (string ZoneName)
        {
            System.Collections.ArrayList listRecords = new System.Collections.ArrayList();
            try
            {
                ManagementScope scope = ConnectToDNS();
                ManagementPath zonePath = new ManagementPath ("\\root\\MicrosoftDNS:MicrosoftDNS_Zone");
                ObjectGetOptions options = new ObjectGetOptions ();
                ManagementClass classObj = new ManagementClass(scope, zonePath, options);
                // Only PTR records are listed. Each entry is formatted "owner|PTR|recorddata", for
                // example "5.2.168.192.in-addr.arpa|PTR|host.example.".
                string[] requestType = {"PTR"};
                for (int i = 0; i < requestType.Length; i++)
                {
                    ManagementPath path = new ManagementPath("root\\MicrosoftDNS:MicrosoftDNS_" + requestType[i] + "Type");
                    ManagementClass classObj1 = new ManagementClass(scope, path, options);
                    foreach (ManagementObject obj1 in classObj1.GetInstances())
                    {
                        string sZoneName = obj1["ContainerName"].ToString ();

                        // The zone name must match exactly, case included, unlike the upper-cased
                        // comparisons in the lookup and delete methods.
                        if (sZoneName == ZoneName)
                        {
                            string DNSHostEntry="";
                            DNSHostEntry = obj1["OwnerName"].ToString ();
                            DNSHostEntry = DNSHostEntry + "|" + requestType[i] + "|";
                            DNSHostEntry +=obj1["RecordData"].ToString ();
                            listRecords.Add(DNSHostEntry);
                        }
                    }
                }
                string [] DNSRecords = new string [listRecords.Count];
                for(int i=0; i<listRecords.Count; i++)
                {
                    DNSRecords[i] = (string)listRecords[i];
                }
                return DNSRecords;
            }
            catch(Exception)
            {
                throw new DNSRecordListException();
            }
        }

        //This function will delete the records from the zone
        [SvcMethod(UpdateMode.SYSTEM)]
        public int DeleteDNSPtr(string Host, string Type, string Data, string ZoneName)
        {
            try
            {
                ManagementScope scope = ConnectToDNS();
                // Type selects the WMI class by name, so "PTR" reads MicrosoftDNS_PTRType and "A"
                // reads MicrosoftDNS_AType.
                ManagementPath path = new ManagementPath("\\root\\MicrosoftDNS:MicrosoftDNS_" + Type + "Type");
                ObjectGetOptions options = new ObjectGetOptions ();
                ManagementClass classObj1 = new ManagementClass(scope, path, options);
                foreach (ManagementObject obj1 in classObj1.GetInstances())
                {
                    // Zone, record data and owner must all match exactly, case included. Only the
                    // first matching record is deleted, and 0 is returned either way.
                    if ((obj1["ContainerName"].ToString () == ZoneName) && (obj1["RecordData"].ToString () == Data) && (obj1["OwnerName"].ToString () == Host))
                    {
                        obj1.Delete();
                        ActionLog.Info("Deleted record " + Host + " from Reverse Zone " + ZoneName);
                        return 0;
                    }
                }
            }
            catch(Exception)
            {
                throw new DNSRecordDeleteException(ZoneName, Type);
            }
            return 0;
        }

        //This function will delete a record of any type from the zone
        [SvcMethod(UpdateMode.SYSTEM)]
        public int DeleteDNSRecord(string Host, string Type, string Data, string ZoneName)
        {
            try
            {
                ManagementScope scope = ConnectToDNS();
                ManagementPath path = new ManagementPath("\\root\\MicrosoftDNS:MicrosoftDNS_" + Type + "Type");
                ObjectGetOptions options = new ObjectGetOptions ();
                ManagementClass classObj1 = new ManagementClass(scope, path, options);
                foreach (ManagementObject obj1 in classObj1.GetInstances())
                {
                    // Here only the zone name is compared case-insensitively; record data and
                    // owner must match exactly. The first match is removed.
                    if ((obj1["ContainerName"].ToString ().ToUpper() == ZoneName.ToUpper()) && (obj1["RecordData"].ToString () == Data) && (obj1["OwnerName"].ToString () == Host))
                    {
                        obj1.Delete();
                        ActionLog.Info("Deleted record " + Host + " from Zone " + ZoneName);
                        return 0;
                    }
                }
            }
            catch(Exception)
            {
                throw new DNSRecordDeleteException(ZoneName, Type);
            }
            return 0;
        }

        //This function will return the reverse zones of the network given (its octets right to left, as AddDNSRevZone takes it)
        [SvcMethod(UpdateMode.SYSTEM)]
        public string [] ListDNSRevZones(string Host)
        {
            // For example, Host "168.192" gives "168.192.IN-ADDR.ARPA". This matches the zone
            // itself and any zone below it, such as "1.168.192.in-addr.arpa". The leading "." in
            // the suffix test keeps "2168.192.in-addr.arpa" out.
            string network = (Host + ".in-addr.arpa").ToUpper();
            System.Collections.ArrayList listZones = new System.Collections.ArrayList();
            // The candidates come from GetZones, so its filtering applies here too: single-octet
            // zones 0, 127 and 255 are never returned.
            foreach (string sZoneName in GetZones())
            {
                if (sZoneName.ToUpper() == network || sZoneName.ToUpper().EndsWith("." + network))
                {
                    listZones.Add(sZoneName);
                }
            }
            return (string[]) listZones.ToArray(typeof(string));
        }

        //This function will create a new reverse zone.
        [SvcMethod(UpdateMode.SYSTEM)]
        public bool AddDNSRevZone(string Host)
        {
            string oHost = Host;
            // Rejects the request if any dot-separated label starts with "-"; the inner catch only
            // rethrows the same message as a plain Exception.
            foreach(string s in oHost.Split('.'))
            {
                if(s.StartsWith("-") )
                {
                    try
                    {
                        Exception ex=new System.Exception(_("MSGID_DNS_27D6E9DC"));
                        throw ex;
                    }
                    catch (Exception e)
                    {
                        throw new Exception(e.Message);
                    }
                }
            }
            // Host is expected with its octets already right to left, so "2.168.192" becomes the
            // zone "2.168.192.in-addr.arpa".
            Host += ".in-addr.arpa";

            ManagementClass classObj;

            try
            {
                ManagementScope scope = ConnectToDNS();
                ManagementPath path = new ManagementPath ("\\root\\MicrosoftDNS:MicrosoftDNS_Zone");
                ObjectGetOptions options = new ObjectGetOptions ();
                classObj = new ManagementClass(scope, path, options);
            }
            catch(Exception e)
            {
                throw new DNSWMIException(e.Message);
            }

            object [] paramObjArr;
            
            try
            {
                // Arguments for MicrosoftDNS_Zone.CreateZone by position. The zone name comes
                // first, then a zone type of 0, then a flag chosen by APPLIANCE_MODE, then empty
                // strings at 3 and 5 and true at 6. Position 4 is left null.
                paramObjArr = new object[7];
                paramObjArr.SetValue(Host, 0);
                paramObjArr.SetValue(0, 1);
                if (Constants.APPLIANCE_MODE == true) // for appliance we should not turn on secure updates as default
                    paramObjArr.SetValue(false, 2);
                else
                    paramObjArr.SetValue(true, 2);
                paramObjArr.SetValue("", 3);
                paramObjArr.SetValue("", 5);
                paramObjArr.SetValue(true, 6);
            }
            catch(Exception e)
            {
                throw new DNSInternalException(e.Message);
            }

            try
            {
                classObj.InvokeMethod("CreateZone", (object[])paramObjArr);
            }
            catch(Exception e)
            {
                // A "Generic failure" from CreateZone is reported as DNSAddZoneException with its
                // own message id; other failures keep the WMI message inside a DNSWMIException.
                if (e.Message.StartsWith("Generic failure"))
                {
                    throw new DNSAddZoneException(_("MSGID_DNS_1E4942AB"));
                }
                else
                {
                    throw new DNSWMIException(e.Message);
                }
            }
            ActionLog.Info("Added a reverse zone {0}" + Host);

            return true;
        }

        /// <summary>
        /// Builds a path of the form \\server\root\MicrosoftDNS and connects to it. Both a refused
        /// connection and a scope that reports itself unconnected end in the same DNSWMIException
        /// naming the server. Callers receive a new scope on each call.
        /// </summary>
        public ManagementScope ConnectToDNS()
        {
            ManagementScope scope = new ManagementScope();
            try
            {
                string mgmtPath = "\\\\" + server + "\\root\\MicrosoftDNS";
                scope = new ManagementScope(mgmtPath);
                scope.Connect();

                if (scope.IsConnected == false)
                {
                    throw new DNSWMIException(string.Format(_("MSGID_DNS_17242494"),server));
                }
            }
            catch (Exception)
            {
                throw new DNSWMIException(string.Format(_("MSGID_DNS_17242494"),server));
            }
            return scope;
        }

        private string ReverseOctet(string IPAddress)
        {
            string[] octetArray;
            octetArray = new string[4];
            char[] delimiters = new char[] { '.' };
            octetArray=IPAddress.Split(delimiters,4);
            if (octetArray.Length > 4)
            {
                return null;
            }

            /// Build the IP from right to left.
            return octetArray[3] + "." + octetArray[2] + "." + octetArray[1] + "." + octetArray[0];
        }
    }
}
