/*
 * Applies a fixed set of IIS script mappings to a site by index and reports the outcome as a
 * PerlMapping. It can be created locally or exposed through remoting as a MarshalByRefObject. The
 * mappings come from the registry extension list when one exists. Otherwise they are built from
 * the Perl BinDir value.
 */
using System;
using System.Collections;
using Microsoft.Win32;

using Minonex.Remoting.Perl;

namespace Minonex.Services.Perl
{
    public class PerlRemoteService : MarshalByRefObject, PerlInterface
    { 
        private IISMapping[] mPerl = null;

        /// <summary>
        /// With registry entries, each key becomes an extension and its value becomes the binary
        /// path. Their order follows Hashtable enumeration. Without entries, the two defaults for
        /// .pl and .plx are derived from BinDir.
        /// </summary>
        public PerlRemoteService()
        {
            Hashtable hash = MyRegistry.ReadMappings("perl");
            if (hash == null || hash.Count < 1)
            {
                mPerl = new IISMapping[2];
                mPerl[0] = new IISMapping(GetPerlPath() + " \"%s\" %s", ".pl");
                mPerl[1] = new IISMapping(GetPerlPath().Substring(0, GetPerlPath().Length - 8) + "perlis.dll", ".plx");
            }
            else
            {
                mPerl = new IISMapping[hash.Count];
                int i = 0;
                foreach (string key in hash.Keys)
                {
                    mPerl[i++] = new IISMapping(hash[key].ToString(), key);
                }
            }
        }

        /// <summary>
        /// If the key or the BinDir value is absent, the dereference throws, and the constructor
        /// fails with it.
        /// </summary>
        private static string GetPerlPath()
        {
            RegistryKey regKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Perl");
            string binDir = regKey.GetValue("BinDir").ToString();
            binDir = binDir.PadLeft(1);
            regKey.Close();
            return binDir;
        }

        public static string _(string str)
        {
            return str;
        }

        /// <summary>
        /// Every mapping is attempted even after one fails, and the messages line up with mPerl.
        /// Example: if the second commit fails, the result is {"Added .pl", error text} with Number
        /// -1.
        /// </summary>
        public PerlMapping AddPerl(int id)
        {
            PerlMapping mapping = new PerlMapping();
            Boolean success = true;

            if (mPerl == null || mPerl.Length == 0)
            {
                mapping.Number = -1;
                mapping.Message = new string[] { _("MSGID_WVH_31D4CA7C") };
            }
            else
            {
                mapping.Message = new string[mPerl.Length];
                success = true;
                for (int i = 0; i < mPerl.Length; i++)
                {
                    string message;
                    if (mPerl[i].Add(id, out message) != true)
                        success = false;
                    mapping.Message[i] = message;
                }
                if (success)
                    mapping.Number = 0;
                else
                    mapping.Number = -1;
            }
            return mapping;
        }

        /// <summary>
        /// Same aggregation as AddPerl. An extension that is not present still counts as success.
        /// </summary>
        public PerlMapping DeletePerl(int id)
        {
            PerlMapping mapping = new PerlMapping();
            Boolean success = true;

            if (mPerl == null || mPerl.Length == 0)
            {
                mapping.Number = -1;
                mapping.Message = new string[] { _("MSGID_WVH_31D4CA7C") };
            }
            else
            {
                mapping.Message = new string[mPerl.Length];
                success = true;
                for (int i = 0; i < mPerl.Length; i++)
                {
                    string message;
                    if (mPerl[i].Delete(id, out message) != true)
                        success = false;
                    mapping.Message[i] = message;
                }
                if (success)
                    mapping.Number = 0;
                else
                    mapping.Number = -1;
            }
            return mapping;
        }

        /// <summary>
        /// Ignores id and returns each configured mapping as "extension,path" rather than reading
        /// IIS.
        /// </summary>
        public string[] GetPerlMapping(int id)
        {
            string[] list = new string[mPerl.Length];
            for (int i = 0; i < list.Length; i++)
            {
                list[i] = mPerl[i].ToString();
            }
            return list;
        }
    }
}
