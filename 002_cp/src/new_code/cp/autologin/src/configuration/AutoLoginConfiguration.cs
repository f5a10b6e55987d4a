/*
 * Reads the "autologin" entries stored under the SDPKEY registry key in HKLM and returns the
 * settings for one named subkey.
 */
using System;

namespace Minonex.CP.Configuration
{
	using System.Collections;
	using System.Configuration;
	using Microsoft.Win32;
	using LanmeFen.Backend;
	using Minonex.WVH;

	// Utility class for loading the auto-login settings from the registry
	public class AutoLoginConfiguration 
	{

		/// <summary>
		/// Returns the subkey's Hashtable only when it holds username, password and language
		/// entries. A missing section, subkey or entry yields null. So does any exception, such as
		/// a value that is not a Hashtable failing the cast.
		/// </summary>
		public static IDictionary GetConfig(string subkey)
		{
			try
			{
				RegistryKey regkey = Registry.LocalMachine.OpenSubKey(Minonex.WVH.Constants.SDPKEY);
				Hashtable ht = new Hashtable();
				ht = (Hashtable) RegistryManager.Registry2Hashtable(regkey, "autologin");
				if (ht == null)
				{					
					return null;	
				}			
				if (!ht.ContainsKey(subkey))
				{
					return null;
				}

				Hashtable internalHt = (Hashtable) ht[subkey];
				if (internalHt.ContainsKey("username") && internalHt.ContainsKey("password") && internalHt.ContainsKey("language"))
				{
					return internalHt;
				}
				else
				{
					return null;
				}
			}
			catch (Exception)
			{
				return null;
			}
						
		}	
	}

}
