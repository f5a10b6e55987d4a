/*
 * A form of seven text rows showing the network settings. LoadForm reads IP, mask and FQDN from
 * the registry and splits the FQDN into host and domain. It then uses WMI to find an IP-enabled
 * adapter with DHCP off whose address list contains the registry IP, and reads that adapter's
 * first gateway and first two DNS servers. Values reach the rows through SetFormProperties keyed
 * by row ID, so LoadForm must run after OnInit has added the rows.
 */
namespace Minonex.CP.ispadmin.appliance
{
    using System;
    using System.Collections;
    using Minonex.CP.Lib;
    using LanmeFen;
    using LanmeFen.Backend;
    using LanmeFen.UI;
    using LanmeFen.UI.FormTable;
    using Minonex.WVH;
    using Minonex.Win32;
    using Microsoft.Win32;
    using System.Management;

    public class NetworkSettingsSummaryTable : FormTable
    {

        #region Event Handlers

        /// <summary>
        /// Overridden to initialize the cotrols
        /// </summary>
        /// <param name="e">event arguments</param>
        protected override void OnInit(System.EventArgs e)
        {

            // form title
            Title = _("MSGID_88");

            // hostname field

            Rows.Add(new TextBoxRow("nhostname", _("MSGID_681")));

            // domain field
            Rows.Add(new TextBoxRow("ndomainName", _("MSGID_821")));


            // gateway field
            Rows.Add(new TextBoxRow("DefaultGateWay", _("MSGID_38242B83")));

            // PrimaryDNS field
            Rows.Add(new TextBoxRow("PrimaryDNS", _("MSGID_13BB0729")));
            // SecondaryDNS field
            Rows.Add(new TextBoxRow("SecondaryDNS", _("MSGID_17B0C5C9")));

            // The row ID "IPAddress" matches the key LoadForm fills from the registry "ServerIP"
            // value.
            Rows.Add(new TextBoxRow("IPAddress", _("MSGID_669")));

            Rows.Add(new TextBoxRow("netmask", _("MSGID_32DEAEFD")));

        }

        #endregion


        /// <summary>
        /// Loads data of the form to GUI
        /// </summary>
        public void LoadForm()
        {
            Hashtable hash = new Hashtable();
            string sip = RegistryManager.GetValue(Registry.LocalMachine, "SOFTWARE\\Minonex\\WEBppliance", "ServerIP");

            string sMask = RegistryManager.GetValue(Registry.LocalMachine, "SOFTWARE\\Minonex\\WEBppliance", "ServerMask");

            string FullDomainName = RegistryManager.GetValue(Registry.LocalMachine, "SOFTWARE\\Minonex\\WEBppliance", "ServerFQDN");

            // Example: "srv.example.com" gives host "srv" and domain "example.com". A name with no
            // dot gives the whole name as host and an empty domain.
            string[] sFullDomainName = FullDomainName.Split(new char[] { '.' });
            string sHost = sFullDomainName[0];
            string sDomain = string.Join(".", sFullDomainName, 1, sFullDomainName.Length - 1); ;

            hash.Add("IPAddress", sip);
            hash.Add("netmask", sMask);
            hash.Add("nhostname", sHost);
            hash.Add("ndomainName", sDomain);

            // Connects to WMI's cimv2 namespace on the local machine.
            ManagementScope scope = new ManagementScope("\\\\Localhost\\root\\cimv2");

            // Only statically configured adapters are queried. If the server's address is on a
            // DHCP adapter, no adapter matches and gateway and DNS stay empty.
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, new ObjectQuery("select * from Win32_NetworkAdapterConfiguration where IPEnabled=true and DHCPEnabled=false"), null);
            ManagementObjectCollection objs = searcher.Get();

            string sGateway="",sPrimDNS="",sSecDNS="";
            bool gothim = false;

            foreach (ManagementObject mo in objs)
            {
                ArrayList IPs = new ArrayList((string[])mo["IPAddress"]);
                foreach (string ip in IPs)
                {
                    if (ip == sip)
                    {
                        gothim = true;
                        break;
                    }
                }
                if (gothim)
                {
                    string[] gateway = (string[])mo["DefaultIPGateway"];
                    // A null or empty gateway array leaves sGateway as "".
                    if (gateway != null && gateway.Length > 0)
                        sGateway = gateway[0];
                    // With a null DNS list, both DNS fields stay empty. With one entry, the
                    // primary is set, reading the second entry fails, and the secondary stays
                    // empty. The catch ends the adapter loop either way.
                    try
                    {
                        string[] DNSServers = (string[])mo["DNSServerSearchOrder"];
                        sPrimDNS = DNSServers[0];
                        sSecDNS = DNSServers[1];
                    }
                    catch 
                    {
                        break;
                    }
                    break;//jump out of foreach as found
                }


            }
            // Added whether or not a matching adapter was found, so these rows show "" when none
            // matched.
            hash.Add("DefaultGateWay", sGateway);
            hash.Add("PrimaryDNS", sPrimDNS);
            hash.Add("SecondaryDNS", sSecDNS);

            SetFormProperties(hash);
        }



    }


}
