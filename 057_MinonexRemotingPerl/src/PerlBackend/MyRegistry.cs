/*
 * Reads a service's extension-to-binary table from the registry under Constants.SDPKEY. It returns
 * null for an empty service name, a missing key, a key with no values, or any exception. The
 * constructor of PerlRemoteService treats null as the signal to fall back to its defaults.
 */
using System;
using System.Collections;
using Microsoft.Win32;

using Minonex.WVH;

namespace Minonex.Services.Perl
{
    public class MyRegistry
    {
        public static Hashtable ReadMappings(string service)
        {
            if (service == null || service == "") return null;
            string path;
            Hashtable mappings = new Hashtable();
            try
            {
                path = Constants.SDPKEY + @"\ServiceComponents" + @"\" + service + @"\" + @"extension";
                RegistryKey key = Registry.LocalMachine.OpenSubKey(path);
                string[] keys = key.GetValueNames();
                if (keys.Length == 0)
                {
                    mappings = null;
                }
                else
                {
                    foreach (string name in keys)
                    {
                        string value = key.GetValue(name).ToString();
                        // Value names get a leading dot when they lack one, so "pl" and ".pl" both
                        // become ".pl". If both exist, Add throws on the duplicate and the whole
                        // result becomes null.
                        if (name.StartsWith("."))
                            mappings.Add(name, value);
                        else
                            mappings.Add("." + name, value);
                    }
                }
            }
            catch (Exception)
            {
                mappings = null;
            }

            return mappings;
        }

    }
}
