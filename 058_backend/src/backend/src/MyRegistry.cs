/*
 * Reads a service's extension-to-path registry values under the SDP key into a Hashtable keyed by
 * dotted extension, or returns null when there is nothing usable.
 */
using System;
using System.Collections;
using Minonex.WVH;
using Microsoft.Win32;

namespace Minonex.Services.PHP
{
	public class MyRegistry
	{
		public MyRegistry()
		{
		}

		public static Hashtable ReadMappings(string service)
		{
			if(service == null || service == "")
			{
				return null;
			}
			Hashtable mHT = new Hashtable();
			try
			{
				string rootKey = Constants.SDPKEY + @"\ServiceComponents\" + service + @"\extension";
				// The key is opened read-only; an absent key leaves rKey null, so GetValueNames
				// throws and the catch returns null.
				RegistryKey rKey = Registry.LocalMachine.OpenSubKey(rootKey, false);
				string[] mName = rKey.GetValueNames();
				if(mName.Length == 0)
				{
					mHT = null;
				}
				foreach(string item in mName)	
				{
					string val = rKey.GetValue(item).ToString();
					if ( item.StartsWith("."))
					{
						mHT.Add(item, val);
					}
					else
					{
						// A leading dot is added when missing, so "php" and ".php" share one key;
						// if both exist, Add throws and the whole read returns null.
						mHT.Add("." + item, val);
					}
				}
			}
			catch(Exception)
			{
				mHT = null;
			}
			
			return mHT;
		}
		
	}
}
