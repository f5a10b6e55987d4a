/*
 * Manages one IIS script map, an extension paired with an executable path, on an IIS site's root
 * through ADSI. Add and Delete locate an existing entry by comparing the text before the first
 * comma of each ScriptMaps value with the extension. That comparison uses == and is
 * case-sensitive. Changes are written only by CommitChanges, and only failures at that step become
 * a false result with the exception text. Errors raised while opening the entry or reading
 * ScriptMaps propagate to the caller.
 */
using System;
using System.DirectoryServices;

namespace Minonex.Services.Perl
{
    public class IISMapping
    {
        string mPathToBinary;
        string mExtension;

        public override string ToString()
        {
            return (mExtension + "," + mPathToBinary);
        }
        public IISMapping()
        {
            mPathToBinary = "";
            mExtension = "";
        }
        public IISMapping(string mapPath, string ext)
        {
            mPathToBinary = mapPath;
            mExtension = ext;
        }
        public string GetMapping()
        {
            return (mExtension + ":" + mPathToBinary);
        }
        /// <summary>
        /// Replaces the first entry with the same extension in place, or appends a new one.
        /// Example: extension ".pl" and path "C:\p\perl.exe" produce
        /// ".pl,C:\p\perl.exe,5,OPTIONS,GET,HEAD,POST,PUT,DELETE,TRACE".
        /// </summary>
        public bool Add(int id, out string result)
        {
            string path = "IIS://localhost/w3svc/" + id.ToString() + "/ROOT";
            DirectoryEntry w3svc = new DirectoryEntry(path);
            PropertyValueCollection scriptMaps = w3svc.Properties["ScriptMaps"];
            Boolean exists = false;

            string mapValue = mExtension + "," + mPathToBinary + ",5,OPTIONS,GET,HEAD,POST,PUT,DELETE,TRACE";

            for (int i = 0; i < scriptMaps.Count; i++)
            {
                char[] token = { ',' };
                // Splitting into at most two parts isolates the extension and leaves the rest of
                // the entry intact.
                string[] currval = scriptMaps[i].ToString().Split(token, 2);
                if (currval[0] == mExtension)
                {
                    exists = true;
                    scriptMaps[i] = mapValue;
                    break;
                }
            }
            if (exists == false)
            {
                scriptMaps.Add(mapValue);
            }
            try
            {
                w3svc.CommitChanges();
                result = "Added " + mExtension;
                return true;
            }
            catch (System.Exception e)
            {
                result = e.Message;
                return false;
            }
        }

        /// <summary>
        /// A missing extension still returns true with the text "&lt;ext&gt; not found", so removal
        /// is idempotent. Only the first matching entry is removed.
        /// </summary>
        public bool Delete(int id, out string result)
        {
            bool bRetVal = true;
            result = mExtension + " not found";

            string path = "IIS://localhost/w3svc/" + id.ToString()+ "/ROOT";
            DirectoryEntry w3svc = new DirectoryEntry(path);
            PropertyValueCollection scriptMaps = w3svc.Properties["ScriptMaps"];
            int index = -1;

            string mapValue = mExtension + "," + mPathToBinary + ",5,OPTIONS,GET,HEAD,POST,PUT,DELETE,TRACE";
            for (int i = 0; i < scriptMaps.Count; i++)
            {
                char[] token = { ',' };
                string[] currval = scriptMaps[i].ToString().Split(token, 2);
                if (currval[0] == mExtension)
                {
                    index = i;
                    break;
                }
            }

            if (index >= 0)
            {
                try
                {
                    scriptMaps.RemoveAt(index);
                    w3svc.CommitChanges();
                    result = "Removed " + mExtension;
                    return (true);
                }
                catch (System.Exception e)
                {
                    result = e.Message;
                    return (false);
                }
            }
            return (bRetVal);
        }
    }
}
