/*
 * Holds one FTP virtual directory's settings as a serializable record and converts it to and from
 * keyed collections. The EDictionary constructor reads five keys, and ToHashtable writes the same
 * five key names, so data passes between the two forms by name.
 */
using System;
using System.Collections;

using Minonex.WVH;
using Minonex.WVH.ServicePlugin;
using LanmeFen.WVH;

namespace Minonex.Services.msftpsvc
{
    [Serializable]
    public class VirtualDirectoryInfo
    {
        [OUModifiable]
        public string ParentPath;

        [OUModifiable]
        public string Name;

        [OUModifiable]
        public string HomeDir;

        [OUModifiable, Default(true)]
        public bool IISPermRead;

        [OUModifiable, Default(false)]
        public bool IISPermWrite;

        public VirtualDirectoryInfo() { }

        /// <summary>
        /// The three string entries need non-null values, because ToString is called on each one.
        /// </summary>
        public VirtualDirectoryInfo(EDictionary ed)
        {
            ParentPath = ed["ParentPath"].ToString();
            Name = ed["Name"].ToString();
            HomeDir = ed["HomeDir"].ToString();
            IISPermRead = Convert.ToBoolean(ed["IISPermRead"]);
            IISPermWrite = Convert.ToBoolean(ed["IISPermWrite"]);
        }

        /// <summary>
        /// Return the Hashtable representation of this VirtualDirectoryInfo object.
        /// </summary>
        public Hashtable ToHashtable()
        {
            // Hashtable.Add throws on a duplicate key, so each name must be added only once.
            Hashtable ht = new Hashtable();
            ht.Add("ParentPath", ParentPath);
            ht.Add("Name", Name);
            ht.Add("HomeDir", HomeDir);
            ht.Add("IISPermRead", IISPermRead);
            ht.Add("IISPermWrite", IISPermWrite);
            return ht;
        }
    }
}
