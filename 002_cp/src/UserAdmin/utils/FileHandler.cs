namespace Minonex.CP
{
	using System;
	using System.IO;
	using System.Runtime.Serialization.Formatters.Binary;
	using System.Collections;
	using System.Runtime.Serialization.Formatters;

	public class FileHandler
	{
		// Our store path.
		public static string LocalPath = @"c:/temp/dummybackend/useradmin";
		
		public FileHandler()
		{

		}

		// This function writes an object to a file.
		public static void SerializeToFile( string filename, object obj )
		{	
			// Make sure we have a full path
			if ( ! filename.StartsWith("/") && ! filename.StartsWith(@"\") )
			{
				filename = LocalPath + "/" + filename;
			}

			// Make sure the path exists.
			string path;
			if ( filename.IndexOf("/") != -1 )
			{
				path = filename.Substring(0, filename.LastIndexOf("/"));
			} 
			else if (filename.IndexOf(@"\") != -1 )
			{
				path = filename.Substring(0, filename.LastIndexOf(@"\"));
			}
			else 
			{
				path = LocalPath;
			}
			Directory.CreateDirectory(path);
			
			// Give me a filename	
			Stream ostr = System.IO.File.Open(filename, FileMode.Create);
			
			// Create a formatter.
			BinaryFormatter serializer = new BinaryFormatter();
			
			// Serialize it.
			serializer.Serialize(ostr, obj);
					
			// close the file object
			ostr.Close();
		}

		// This function reads an object from a file.
		// If the file is not found or the read fails
		// we throw an exception.
		public static object DeserializeFromFile( string filename )
		{	
			// Make sure we have a full path
			if ( ! filename.StartsWith("/") && ! filename.StartsWith(@"\") )
			{
				filename = LocalPath + "/" + filename;
			}
			
			// Give me a file
			Stream istr = System.IO.File.Open(filename, FileMode.Open);
			
			BinaryFormatter serializer = new BinaryFormatter();
			
			Object result=serializer.Deserialize(istr);
			
			istr.Close();
			
			return result;
			
		}
	
		// This function inserts a key value pair into a 
		// file that contains a collection.
		public static void InsertIntoHashtable( string filename, 
			object val, 
			object key) 
		{
			Hashtable hash;
			
			try 
			{	
				// Read the file.
				hash = (Hashtable) DeserializeFromFile( filename );
				
			} 
			catch (Exception) 
			{	
				// we will just write it anew
				hash = new Hashtable();
			}
			
			// Do the insertion into the hashtable.
			hash[key] = val;
			
			// Write the file.
			SerializeToFile( filename, hash);

		}
		
		// This function retrieves the value for a key from a
		// file that contains a collection.
		public static object RetrieveFromHashtable( string filename, object key ) 
		{
			
			// Read the file
			Hashtable hash = (Hashtable) DeserializeFromFile( filename );
			
			// Retrieve it.
			object obj = hash[key];
			
			// Send it back.
			return obj;
		}
	}
}
