/*
 * Singleton that reads time zones from the Windows registry once, on first use. Each subkey name
 * under the Time Zones key becomes a key, and its Display value becomes the name. Keys and names
 * are kept as parallel arrays sorted by key, plus a hashtable for single lookups.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Resources;
using System.Collections;
using Minonex.WVH;
using Microsoft.Win32;

namespace LanmeFen.UI.I18N
{
	/// <summary>
	/// Singleton that stores timezones
	/// </summary>
	public sealed class Timezones
	{
		Hashtable _timezoneMap;
		string[] _timezoneKeys;
		string[] _timezoneNames;
		
		public static readonly Timezones Instance = new Timezones();

		public string[] TimezoneNames
		{
			get { return _timezoneNames; }
		}

		public string[] TimezoneKeys
		{
			get { return _timezoneKeys; }
		}

		Timezones()
		{
			_timezoneMap = new Hashtable();
			GenerateTimezones();
		}

		private void GenerateTimezones()
		{
			
			ArrayList keys = new ArrayList();
			ArrayList names = new ArrayList();

			using(Microsoft.Win32.RegistryKey hklm = Microsoft.Win32.Registry.LocalMachine) {
				// Construction depends on this registry key being readable, and a failure here
				// surfaces when the static instance is created.
				using(Microsoft.Win32.RegistryKey tzroot = hklm.OpenSubKey("SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion\\Time Zones")) {
					string[] tznames = tzroot.GetSubKeyNames();

					for (int i = 0; i < tznames.Length; i ++)
					{
						using(Microsoft.Win32.RegistryKey tzone = tzroot.OpenSubKey(tznames[i])) {
							keys.Add(tznames[i]);
							names.Add(tzone.GetValue("Display"));
							// Display values are stored as objects, and the later conversion to a
							// string array needs each one to be a string.
							_timezoneMap.Add(tznames[i], tzone.GetValue("Display"));
						}
					}
				}
			}

			_timezoneKeys = (string[])keys.ToArray(typeof(string));
			// Sorting with keys and names passed together reorders names alongside keys, so index
			// i still pairs a key with its name.
			_timezoneNames = (string[])names.ToArray(typeof(string));

			// sort based on the timezone key.
			Array.Sort(_timezoneKeys, _timezoneNames);
		}

		public string GetName (string timezoneKey)
		{
		    // An unknown key returns an empty string, while a null key throws from the Hashtable
		    // lookup.
		    if(_timezoneMap.ContainsKey(timezoneKey))
		    {
				return (string)_timezoneMap[timezoneKey];
		    }
		    
			return "";
		}
	}
}
