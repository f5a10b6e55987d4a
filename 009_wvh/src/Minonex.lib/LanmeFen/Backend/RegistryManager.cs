/*
 * Reads and writes Windows registry data under a caller-supplied parent key, converting between
 * subkeys and nested Hashtables in both directions. Writing stores nested Hashtables as subkeys,
 * joins string arrays into one string and stores anything else with ToString. Reading turns values
 * into entries and subkeys into nested tables, and returns null when the subkey is missing.
 */
using System;
using System.Collections;
using Microsoft.Win32;


namespace LanmeFen.Backend
{
	/// <summary>
	/// Summary description for RegistryManager.
	/// </summary>
	public class RegistryManager
	{
		public RegistryManager()
		{
		}

		public static string GetValue(RegistryKey parentkey, string subkeyName, string name)
		{
			try 
			{
				RegistryKey key = parentkey.OpenSubKey (subkeyName);
				// A missing subkey or value shows up as an exception here rather than as a null
				// result.
				string val = key.GetValue(name).ToString();
				key.Close();
				return val;
			}
			catch(Exception e)
			{
				throw e;
			}
		}

		public static void SetValue(RegistryKey parentkey, string subkeyName, string name, string namevalue)
		{
			try 
			{
				// Opens the subkey for writing and creates it if it is absent, so the value can
				// always be set.
				RegistryKey key = parentkey.OpenSubKey (subkeyName, true);
				if (key == null)
				{
					key = parentkey.CreateSubKey (subkeyName);
				}
				key.SetValue(name, namevalue);
				key.Close();
			}
			catch(Exception e)
			{
				throw e;
			}
		}

		
		public static void DeleteValue(RegistryKey parentkey, string subkeyName, string name)
		{
			try 
			{
				RegistryKey key = parentkey.OpenSubKey (subkeyName, true);
				// Passing false means an absent value is not an error, and every other failure is
				// swallowed too.
				key.DeleteValue (name, false);
				key.Close();
			}
			catch
			{
			}
		}

		public static void Hashtable2Registry(RegistryKey parentkey, string subkeyName, Hashtable ht)
		{
			try 
			{
				RegistryKey key = parentkey.OpenSubKey(subkeyName, true);
				if (key == null)
				{
					key = parentkey.CreateSubKey (subkeyName);
				}
				foreach (string name in ht.Keys)
				{
					// Null entries are skipped. Nested Hashtables recurse into a subkey of the
					// same name, and string arrays become one no-break-space-joined string, which
					// reading returns as a single string.
					if (ht[name] != null)
					{
						if (ht[name] is Hashtable)
						{
							Hashtable2Registry (key, name, ht[name] as Hashtable);
						}
						else if (ht[name] is string[])
						{
							// Use a unicode character as the seperator
							// This is the \u00A0 (no-break space)
							string str = string.Join("\u00A0", (string[]) ht[name]);
							key.SetValue (name, str);
						}
						else
						{
							key.SetValue (name, ht[name].ToString());
						}
					}
				}
				key.Close();
			}
			catch(Exception e)
			{
				throw e;
			}
		}

		public static Hashtable Registry2Hashtable(RegistryKey parentkey, string subkeyName)
		{
			Hashtable ht = new Hashtable();
			try 
			{
				RegistryKey mykey = parentkey.OpenSubKey (subkeyName, false);
				if (mykey == null)
				{
					return null;
				}
				string[] names = mykey.GetValueNames();
				foreach (string name in names)
				{
					ht.Add(name, mykey.GetValue(name));
				}
				string[] subkeynames = mykey.GetSubKeyNames();
				foreach (string subkeyname in subkeynames)
				{
					// A value and a subkey with the same name make Add throw ArgumentException.
					ht.Add(subkeyname, Registry2Hashtable(mykey, subkeyname));
				}
				mykey.Close();
				return ht;
			}
			catch(Exception e)
			{
				throw e;
			}
		}
		/// <summary>
		/// Same as Registry2Hashtable, but it reads only the values and ignores subkeys.
		/// </summary>
		public static Hashtable Value2Hashtable(RegistryKey parentkey, string subkeyName)
		{
			Hashtable ht = new Hashtable();
			try 
			{
				RegistryKey mykey = parentkey.OpenSubKey (subkeyName, false);
				if (mykey == null)
				{
					return null;
				}
				string[] names = mykey.GetValueNames();
				foreach (string name in names)
				{
					ht.Add(name, mykey.GetValue(name));
				}
				mykey.Close();
				return ht;
			}
			catch(Exception e)
			{
				throw e;
			}
		}

		/// <summary>
		/// Returns only the names of the subkeys, or null when the subkey is missing.
		/// </summary>
		public static string[] Key2Array(RegistryKey parentkey, string subkeyName)
		{
			try 
			{
				RegistryKey mykey = parentkey.OpenSubKey (subkeyName, false);
				if (mykey == null)
				{
					return null;
				}

				string[] subkeynames = mykey.GetSubKeyNames();
				return subkeynames;
			}
			catch(Exception e)
			{
				throw e;
			}
		}
	}
}
