/*
 * Holds one extension-to-binary pair and writes it into, or removes it from, the ScriptMaps
 * property of an IIS site's metabase ROOT entry through System.DirectoryServices. Add and Delete
 * both find an existing entry by comparing the text before its first comma with the extension. Add
 * replaces the first match rather than appending a second entry.
 */
using System;
using System.DirectoryServices;

namespace Minonex.Services.PHP
{

	/* Encapsulate the mapping between IIS extension and mapping path
	 * for example, for asp, the mapping path would be %windir%\system32\inetsrv\asp.dll 
	*/

	public class IISMapping
	{
		string	mPathToBinary;
		string	mExtension;

		public override string ToString()
		{
			return mExtension + "," + mPathToBinary;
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
			return mExtension + ":" + mPathToBinary;
		}

		
		public bool Add(int id, out string result)
		{
			bool retVal = false;
			// The numeric id selects the w3svc site instance whose ROOT node is edited.
			string AdsPath = "IIS://localhost/w3svc/"+id+"/ROOT";
			DirectoryEntry MetaBase = new DirectoryEntry(AdsPath);			
			PropertyValueCollection ScriptMaps = MetaBase.Properties["ScriptMaps"];
			
			bool found = false;			
			// Cannot update the Property, since PropertyValueCollection is array.
			string temp = mExtension +"," + mPathToBinary +",5,OPTIONS,GET,HEAD,POST,PUT,DELETE,TRACE";
			for ( int i = 0; i < ScriptMaps.Count; i++ )
			{
				char[] seps = {','};
				// (extension, pathToMapping, scriptengineflag, verblist)
				string[] parts = ScriptMaps[i].ToString().Split(seps, 2);
				if ( parts[0] == mExtension)
				{
					found = true;					
					// Overwriting in place keeps the entry's position and avoids a duplicate
					// extension.
					ScriptMaps[i] = temp;
					break;
				}
			}
			if (!found )
			{
				ScriptMaps.Add( temp );
			}

			try
			{
				// Nothing reaches the metabase until CommitChanges; a failure here is reported
				// through result and a false return, not thrown.
				MetaBase.CommitChanges();
				result = "Added " + mExtension;
				retVal = true;
			}
			catch ( Exception e )
			{				
				result = e.Message;
				retVal = false;
			}
			return retVal;
		}
						
		public bool Delete(int id, out string result)
		{
			// When no entry matches, the call counts as success with an empty result.
			bool retVal = true;			
			result = "";

			string AdsPath = "IIS://localhost/w3svc/"+id+"/ROOT";
			DirectoryEntry MetaBase = new DirectoryEntry(AdsPath);			
			PropertyValueCollection ScriptMaps = MetaBase.Properties["ScriptMaps"];
			int index = -1;

			// Cannot update the Property, since PropertyValueCollection is array.
			string temp = mExtension +"," + mPathToBinary +",5,OPTIONS,GET,HEAD,POST,PUT,DELETE,TRACE";
			for ( int i = 0; i < ScriptMaps.Count; i++ )
			{
				char[] seps = {','};
				// (extension, pathToMapping, scriptengineflag, verblist)
				string[] parts = ScriptMaps[i].ToString().Split(seps, 2);
				if ( parts[0] == mExtension)
				{
					index = i;
					break;
				}
			}
			if ( index >= 0 )
			{
				try
				{
					ScriptMaps.RemoveAt( index );
					MetaBase.CommitChanges();
					// The _ helper returns its argument unchanged, so the message id itself
					// becomes the format string.
					result = string.Format(_("MSGID_WVH_D8FF87"), mExtension);
					retVal = true;
				}
				catch ( Exception e )
				{				
					result = e.Message;
					retVal = false;
				}
			}
			return retVal;
		}

		public static string 	_(string		str)
		{
	        	return str;
		}	
		
	}
}
