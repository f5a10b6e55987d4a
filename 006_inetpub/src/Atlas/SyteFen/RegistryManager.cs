using System;
using Microsoft.Win32;
using System.Collections;


namespace SyteFen
{
	/// <summary>
	/// registry manager class
	/// </summary>
    public class RegistryManager : System.MarshalByRefObject
	{
		public RegistryManager()
		{
		}
        public string GetValue(RegistryKey parentkey, string subkeyName, string name)
        {
            try
            {
                RegistryKey key = parentkey.OpenSubKey(subkeyName);
                string val = key.GetValue(name).ToString();
                key.Close();
                return val;
            }
            catch (Exception e) // Have to catch or else TestFramework hangs
            {
                throw new Exception(String.Format(_("MSGID_651"), e.Message));
            }
        }
        public static String _(string str)
        {
            return str;
        }

		/// <summary>
		/// sets a value in  the registry
		/// </summary>
		/// <param name="parentkey">parentkey</param>
		/// <param name="subkeyName">subkeyName</param>
		/// <param name="name">value name</param>
		/// <param name="namevalue">value</param>
        public void SetValue(RegistryKey parentkey, string subkeyName, string name, string namevalue)
		{
			try
			{
				RegistryKey key =parentkey.OpenSubKey(subkeyName,true);

				if (key == null)
				{
					key = parentkey.CreateSubKey(subkeyName);
				}
				key.SetValue(name, namevalue);
				key.Close();
			}
			catch (Exception e) // Have to catch or else TestFramework hangs
            {
                throw new Exception(String.Format(_("MSGID_651"), e.Message));
			}
		}


		/// <summary>
		/// deletes a value from the registry
		/// </summary>
		/// <param name="parentkey">parentkey</param>
		/// <param name="subkeyName">subkey name</param>
		/// <param name="name">value name</param>
        public void DeleteValue(RegistryKey parentkey, string subkeyName, string name)
		{
			try
			{
				RegistryKey key = parentkey.OpenSubKey(subkeyName,true); 
				key.DeleteValue(name,false);
				key.Close();
			}
			catch
			{
			}
		}

		/// <summary>
		/// serializes a hashtable to the registry 
		/// </summary>
		/// <param name="parentkey">parentkey</param>
		/// <param name="subkeyName">subkey name</param>
		/// <param name="ht">subkey hash table</param>
        public void Hashtable2Registry(RegistryKey parentkey, string subkeyName, Hashtable ht)
		{
			try
			{
				RegistryKey key = parentkey.OpenSubKey(subkeyName,true);

				if (key == null)
				{
					key = parentkey.CreateSubKey(subkeyName);
				}
					
				foreach (string htKey in ht.Keys)
				{
					if (ht[htKey] != null)
					{
						if (ht[htKey] is System.Collections.Hashtable)
						{
							Hashtable2Registry(key,htKey,(System.Collections.Hashtable)ht[htKey]);
						}
						else if (ht[htKey] is System.String[])
						{
							string strVal = string.Join("\u00A0",(string[])ht[htKey]);
							key.SetValue(htKey,strVal);
						}
						else
						{
							key.SetValue(htKey,ht[htKey].ToString());
						}
					}
				}
				key.Close();
			}
			catch (Exception e) // Have to catch or else TestFramework hangs
            {
                throw new Exception(String.Format(_("MSGID_651"), e.Message));
			}
		}


		/// <summary>
		/// recursively serialize a registry subkey recursively and returns the hashtable
		/// </summary>
		/// <param name="parentkey">parentkey</param>
		/// <param name="subkeyName">subkey</param>
		/// <returns>subkey hashtable</returns>
        public Hashtable Registry2Hashtable(RegistryKey parentkey, string subkeyName)
		{
			Hashtable ht = new Hashtable();

			try
			{
				RegistryKey key = parentkey.OpenSubKey(subkeyName, false);

				if (key == null)
				{
					return null;
				}

				string[] values = key.GetValueNames();

				foreach (string val in values)
				{
					ht.Add(val, key.GetValue(val));
				}

				string[] keys = key.GetSubKeyNames();

				foreach (string subkey in keys)
				{
					ht.Add(subkey, Registry2Hashtable(key, subkey));
				}
					
				key.Close();

				return ht;
			}
			catch (Exception e) // Have to catch or else TestFramework hangs
            {
                throw new Exception(String.Format(_("MSGID_651"), e.Message));
			}
		}


		/// <summary>
		/// serialize a registry subkey, but not recursively
		/// </summary>
		/// <param name="parentkey">parentkey</param>
		/// <param name="subkeyName">subkey</param>
		/// <returns>subkey hashtable</returns>
        public Hashtable Value2Hashtable(RegistryKey parentkey, string subkeyName)
		{
			Hashtable ht = new Hashtable();

			try
			{
				RegistryKey key = parentkey.OpenSubKey(subkeyName, false);

				if (key == null)
				{
					return null;
				}

				string[] values = key.GetValueNames();

				foreach (string val in values)
				{
					ht.Add(val, key.GetValue(val));
				}

				key.Close();

				return ht;
			}
			catch (Exception e) // Have to catch or else TestFramework hangs
            {
                throw new Exception(String.Format(_("MSGID_651"), e.Message));
			}
		}

		/// <summary>
		/// returns the names of the subkeys of a registry subkey
		/// </summary>
		/// <param name="parentkey">parentkey</param>
		/// <param name="subkeyName">subkey</param>
		/// <returns>array of registry entries</returns>
        public string[] Key2Array(RegistryKey parentkey, string subkeyName)
		{
			try
			{
				RegistryKey key = parentkey.OpenSubKey(subkeyName, false);

				if (key == null)
				{
					return null;
				}

				string[] keys = key.GetSubKeyNames();

				return keys;
			}
			catch (Exception e) // Have to catch or else TestFramework hangs
            {
                throw new Exception(String.Format(_("MSGID_651"), e.Message));
			}
		}
    }

}
