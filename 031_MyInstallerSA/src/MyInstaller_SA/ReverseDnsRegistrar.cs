/*
 * Reads the server's IPv4 address from the local machine registry, builds reverse-lookup names
 * from its octets, and uses the WMI MicrosoftDNS provider on the local host to create a reverse
 * zone and then a pointer record in it. Main runs the steps in that order because the pointer is
 * added to the zone just created. Each helper opens its own WMI connection. Failures end up as a
 * false return or in Main's empty catch, and Main ignores the helpers' results.
 */
using System;
using System.Management;
using Microsoft.Win32;

class ReverseDnsRegistrar
{
    [STAThread]
    static void Main(string[] args)
    {
        try
        {
            RegistryKey ParentKey = Registry.LocalMachine;
            RegistryKey ChildKey = ParentKey.CreateSubKey("SOFTWARE\\Minonex\\WEBppliance");
            string ServerIP = ChildKey.GetValue("ServerIP").ToString();

            string strServerIP = ServerIP;
            string[] ChalipObject = strServerIP.Split('.');
            ServerIP = ChalipObject[2] + "." + ChalipObject[1] + "."  + ChalipObject[0];

            string revZoneName = ChalipObject[3] + "." + ChalipObject[2] + "." + ChalipObject[1] + "." + ChalipObject[0];

            AddRevZone(ServerIP);
            AddRevPointer(revZoneName, ServerIP);

        }
        catch
        {
        }
    }

    private static ManagementScope ConnectToDNS() 
    {
        //Conect to the DNS Namespace
        ManagementScope manScope = new ManagementScope();
        // The scope always targets the DNS namespace on the local machine.
        string path = @"\\localhost\root\MicrosoftDNS";
        manScope = new ManagementScope(path);
        manScope.Connect();
        return manScope;
    } 

    private static bool AddRevZone (string Host) 
    {
        try
        {
            // "2.1.10" becomes "2.1.10.in-addr.arpa".
            Host += ".in-addr.arpa";
            //Conect to the DNS Namespace
            ManagementScope manScope = ConnectToDNS();
          //Get the Class Zone
            ManagementPath manPath = new ManagementPath(@"\root\MicrosoftDNS:MicrosoftDNS_Zone");
            ObjectGetOptions objGetOptions = new ObjectGetOptions();
            ManagementClass manClass = new ManagementClass(manScope,manPath, objGetOptions);
            
            //Params Values:
            object[] param = new object[7];
            param.SetValue(Host,0); //DNS Zone name
            param.SetValue(0,1);    //Primary, 1 = secundary 
            param.SetValue(false,2); //Use Ad db
            param.SetValue("",3);   //Name of the file 
            param.SetValue("",5);   //Admin Email
            param.SetValue(true,6); //Support dynamic update
            //Invoke the method to create a new zone.
            manClass.InvokeMethod("CreateZone",param);

       }
        catch (Exception ex)
        {
            return false; 
        }
        return true;
    }

    private static bool AddRevPointer (string RevHost, string RevZoneName ) 
    {
        try
        {
            //Conect to the DNS Namespace
            ManagementScope manScope = ConnectToDNS();
            RegistryKey ParentKey = Registry.LocalMachine;
            RegistryKey ChildKey = ParentKey.CreateSubKey("SOFTWARE\\Minonex\\WEBppliance");
            string strHostIP = ChildKey.GetValue("ServerIP").ToString();
            // ServerFQDN is the name the pointer record resolves to.
            string strHostName = ChildKey.GetValue("ServerFQDN").ToString();
        //Params for method "CreateInstance"
            ObjectGetOptions objGetOptions = new ObjectGetOptions();
            RevHost += ".in-addr.arpa";

            RevZoneName += ".in-addr.arpa";
            // With RevHost "3.2.1.10.in-addr.arpa" and zone "2.1.10.in-addr.arpa", removing
            // ".2.1.10.in-addr.arpa" leaves "3 ". The Trim then yields the owner name "3".
            RevHost = RevHost.Replace("."+RevZoneName," ");
            RevHost = RevHost.Trim();

            object[] PropValues ={ "","","","","",""};
            PropValues.SetValue("localhost", 0);    //DNS server name
            PropValues.SetValue(RevZoneName, 1);    //Zone name
            PropValues.SetValue(RevHost, 2);        //Owner name
            PropValues.SetValue(1, 3);              //Record class
            PropValues.SetValue(3600, 4);           //Time to live
            PropValues.SetValue(strHostName, 5);    //Host name the pointer resolves to

            ManagementPath manPath = new ManagementPath(@"\root\MicrosoftDNS:MicrosoftDNS_PTRType");
            ManagementClass manClass = new ManagementClass(manScope, manPath, objGetOptions);
            manClass.InvokeMethod("CreateInstanceFromPropertyData", PropValues);

        }
        catch (Exception ex)
        {
            return false;
        }
        return true;
    } 

}
