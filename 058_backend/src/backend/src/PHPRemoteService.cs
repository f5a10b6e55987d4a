/*
 * Remoting server object that applies a set of PHP-related script mappings to an IIS site. The
 * constructor builds the shared mPHP array from the registry, reserving slot 0 for the .php entry
 * and filling later slots with the other registered extensions. The typed AddPHP and DeletePHP
 * first set slot 0 to either the CGI executable or the ISAPI DLL. They then call the id-only
 * overloads, which walk every slot and collect one message per mapping into a PHPMapping.
 */
using System;
using Minonex.Remoting.PHP;

namespace Minonex.Services.PHP
{
	public class PHPRemoteService: MarshalByRefObject, PHPInterface
		{
		/// <summary>
		/// Slot 0 is .php and is replaced on every typed add or delete; the later slots stay fixed
		/// for the object's lifetime.
		/// </summary>
		IISMapping[] mPHP;

		public PHPRemoteService()
		{
			mPHP = new IISMapping[0];

			System.Collections.Hashtable mHT = MyRegistry.ReadMappings("php"); 
			// With no registry mappings, the array holds only the .php slot.
			if(mHT == null || mHT.Count<1)
			{
				mPHP = new IISMapping[1];				
			}
			else
			{
				// Example: registry keys .php and .php3 give a count of 1 and an array of length
				// 2, with mPHP[1] holding .php3 and its path.
				int phpCnt = GetRegistryMappingCount(mHT);
				mPHP = new IISMapping[phpCnt+1];				
				int i = 1;
				foreach(string item in mHT.Keys)
				{
					// .php is skipped because slot 0 supplies it.
					if(item != ".php")
					{
						mPHP[i++] = new IISMapping(mHT[item].ToString(), item);
					}
				}
			}			
		}

		private int GetRegistryMappingCount(System.Collections.Hashtable mHT)
		{
			int  rCount = 0;
			foreach(string item in mHT.Keys)
			{
				if(item != ".php")
				{
					rCount++;
				}
			}

			return rCount;
		}

	
		
		public PHPMapping AddPHP(int id, int PhpType)
		{			
			// Type 0 selects php.exe under SystemRoot; any other value selects php4isapi.dll.
			if(PhpType == 0)
			{
				mPHP[0] = new IISMapping(System.Environment.GetEnvironmentVariable("SystemRoot") + "\\System32\\inetsrv\\php\\php.exe", ".php");
			}
			else
			{
				mPHP[0] = new IISMapping(System.Environment.GetEnvironmentVariable("SystemRoot") + "\\System32\\inetsrv\\php\\sapi\\php4isapi.dll", ".php");
			}
			PHPMapping rVal = AddPHP(id);			
			return rVal;
		}

		public PHPMapping AddPHP(int id)
		{
			PHPMapping result = new PHPMapping();
			bool retVal = true;
			int i;			
			string msgString;
			if(mPHP == null || mPHP.Length == 0)
			{
				result.Number = -1;				
				result.Message = new string[] {"Error: No mapping for PHP defined"} ; 
			}
			else
			{
				result.Message = new string[mPHP.Length];
				retVal = true;
				// Every mapping is attempted even after one fails; Number ends as 0 only if all
				// succeed, otherwise -1, and Message[i] carries the text for mapping i.
				for ( i = 0; i < mPHP.Length; i++ )
				{					
					if ( mPHP[i].Add(id, out msgString ) != true)
					{
						retVal = false;
					}
					result.Message[i] = msgString;					

				}
				if ( retVal == true )
				{
					result.Number = 0;									
				}
				else
				{
					result.Number = -1;					
				}
				
			}
			return result;
		}

		public PHPMapping DeletePHP(int id, int PhpType)
		{
			if(PhpType == 0)
			{
				mPHP[0] = new IISMapping(System.Environment.GetEnvironmentVariable("SystemRoot") + "\\System32\\inetsrv\\php\\php.exe", ".php");
			}
			else
			{
				mPHP[0] = new IISMapping(System.Environment.GetEnvironmentVariable("SystemRoot") + "\\System32\\inetsrv\\php\\sapi\\php4isapi.dll", ".php");
			}
			PHPMapping rVal = DeletePHP(id);			
			return rVal;
		}

		public PHPMapping DeletePHP(int id)
		{
			PHPMapping result = new PHPMapping();
			bool retVal = true;
			int i;			
			string msgString;

			if(mPHP == null || mPHP.Length == 0)
			{
				result.Number = -1;				
				result.Message = new string[] {"Error: No mapping for PHP defined"} ; 
				return result;
			}
			result.Message = new string[mPHP.Length];
			retVal = true;
			// This mirrors AddPHP: all slots are tried, and one failure makes Number -1.
			for ( i = 0; i < mPHP.Length; i++ )
			{				
				if ( mPHP[i].Delete(id, out msgString ) != true)
				{
					retVal = false;
				}
				result.Message[i] = msgString;
			}
			if ( retVal == true )
			{
				result.Number = 0;			
			}
			else
			{
				result.Number = -1;				
			}			
			return result;
		}

		public string[] GetPHPMapping(int id)
		{
			// Each string is "extension,path" from IISMapping.ToString, in slot order.
			string[] result = new string[mPHP.Length];

			for(int i =0; i < result.Length; i++)
			{
				result[i] = mPHP[i].ToString();
			}

			return result;
		}	
	}
}
