/*
 * Sets up a default SSL certificate for web site 1 and binds it to HTTPS. It fills a subject-field
 * table, passes it with the system directory to SSLManager, reads the server IP from the registry,
 * and writes a port-443 secure binding into the IIS metabase. Any failure is printed to standard
 * error and gives exit code 1.
 */
using System;
using System.Collections;
using Microsoft.Win32;
using SSL;
using System.DirectoryServices;

namespace DefaultCertInstaller
{
    class DefaultCert
    {
        [STAThread]
        static void Main(string[] args)
        {

            try
            {
                //subject info
                Hashtable certInfoEn = new Hashtable();
                certInfoEn.Add("C", "En");
                certInfoEn.Add("ST", "CA");
                certInfoEn.Add("L", "SunnyVale");
                certInfoEn.Add("O", "Default Web Site");
                certInfoEn.Add("OU", "IT");
                certInfoEn.Add("CN", "Default Web Site");
                certInfoEn.Add("emailAddress", "someone@defaultsite.example");

                SSLManager sslManager = new SSLManager("Default Web Site", 1);
                sslManager.AssignOpenSSLDefaultCertificate(1, Environment.SystemDirectory, certInfoEn);

                RegistryKey serverObjectKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Minonex\\WEBppliance");
                // If the key or value is missing, OpenSubKey or GetValue returns null and ToString
                // throws, which the catch below turns into exit code 1.
                String serverIP = serverObjectKey.GetValue("ServerIP").ToString();

                //to assign it on IIS

                String BindingPath = "IIS://Localhost/w3svc/1";
                DirectoryEntry MyEntry = new DirectoryEntry(BindingPath);
                string secBindings = serverIP + ":443:";
                MyEntry.Properties["SecureBindings"].Value = secBindings;
                MyEntry.Properties["AccessSSLFlags"].Value = 8;
                // Property assignments are only cached locally until CommitChanges writes them to
                // the metabase.
                MyEntry.CommitChanges();
                MyEntry.Close();

            }
            catch (Exception ex)
            {
                string mesg = ex.Message;
                Console.Error.WriteLine(mesg);
                // Main returns void, so ExitCode is how a calling script sees the failure.
                Environment.ExitCode = 1;
            }
        }
    }
}
