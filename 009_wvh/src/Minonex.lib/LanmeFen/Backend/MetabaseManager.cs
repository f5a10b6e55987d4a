using System;
using System.Collections;
using System.DirectoryServices;
using System.IO;
using System.Threading;
using Minonex.WVH;


namespace LanmeFen.Backend
{
	/// <summary>
	/// Summary description for MetabaseManager.
	/// </summary>
	public class MetabaseManager
	{
		private static int MAXSITES = 10000;
		/// <summary>
		/// Carries the arguments of one start or stop call onto a worker thread and keeps any
		/// exception it throws, so the timed overload can rethrow that exception on the calling
		/// thread.
		/// </summary>
		public class StartStopServiceInstanceWrapper 
		{
			private string server;
			private string service;
			private int index;
			private bool start;
			public Exception SavedException = null;
			public StartStopServiceInstanceWrapper( string server, string service, int index, bool start)
			{
				this.server = server;
				this.service = service;
				this.index = index;
				this.start = start;
			}
			public void StartStopServiceInstanceFunction()
			{
				try
				{
					MetabaseManager.StartStopServiceInstance(server, service, index, start);
				}
				catch (Exception e)
				{
					SavedException = e;
				}
			}
		}
		

		public MetabaseManager()
		{
		}

		/// <summary>
		/// Probes numeric child names from 3 upward and returns the first one that Children.Find
		/// cannot locate. Find throws on a missing child, and any exception is taken as "free". For
		/// example, if children 3 and 4 exist but 5 does not, the result is 5. If every id below
		/// MAXSITES is taken, a general Exception is thrown.
		/// </summary>
		public static int FindAvailableSiteID(string server, string service, string schemaname)
		{
			DirectoryEntry de = null;
			try 
			{
				 de = new DirectoryEntry("IIS://"+server+"/"+service);
			}
			catch (System.Runtime.InteropServices.COMException exc)
			{
				throw exc;
			}

			// Assume atmost 10000 set entries
			for (int i = 3; i < MAXSITES; i++)
			{
				try 
				{
					de.Children.Find(i.ToString(), schemaname);
				}
				catch
				{
					de.Close();
					return i;
				}
			}
			de.Close();
			throw new Exception("Cannot add more sites");
		}

		// Since "Start" is an idempotent method call,
		// multiple retries will not cause any harm.
		public static void StartStopServiceInstance(
			string server, string service, int index, bool start)
		{
			string op = null;
			if(start)
			{
			  op = "Start";
			}
			else
			{
				op = "Stop";
			}
			
			//
			// Retry the entire operation (creating the service
			// container object as well) if we get a failure,
			// because we can use the COM object and it does
			// not do a good job of hiding this fact from us.
			// We could try reinitializing the .NET singleton,
			// but this does not seem to work reliably.
			//
			int retryCount = 2;
			// Only a COMTransportFailureException that escapes the inner block leads to a retry.
			// With retryCount starting at 2, the check passes at 2 and at 1, so there are at most
			// three attempts before StartServiceFailedException. Other exceptions propagate at
			// once, and a successful Invoke reaches the break.
			while (true) // break when the server starts successfully
			{
				try
				{
					try
					{
						DirectoryEntry de = new DirectoryEntry
							( "IIS://" + server + "/" + service +
							  "/" + index);
			
					
						de.Invoke(op, new object[] {});
					}
					catch (Exception e)
					{
						// Hands the exception to SDPException.Rethrow; if that returns, the
						// original exception is rethrown unchanged.
						SDPException.Rethrow(e);
						throw;
					}
				}
				catch (COMTransportFailureException e)
				{
					// Retry on a COM transport failure
					if (retryCount-- == 0)
					{
						// Retry failed
						throw new StartServiceFailedException(
							service, index, server, e);
					}
					// else, continue, retry the operation
					continue;
				}
				break; // if we get here, we're done
			}
		}
// Overloaded
		public static void StartStopServiceInstance(
			string server, string service, int index, bool start, int timeout)
		{

			// Runs the retrying overload on a separate thread so the caller waits at most timeout
			// seconds, which are multiplied by 1000 to get the milliseconds Join expects.
			StartStopServiceInstanceWrapper w = new StartStopServiceInstanceWrapper(server, service, index, start);
			Thread t = new Thread(new ThreadStart(w.StartStopServiceInstanceFunction));
			t.Start();
			if (t.Join(timeout * 1000))
			{
				// SavedException is read only after Join returns true, so the worker has finished
				// writing it.
				if (w.SavedException != null)
				{
					throw w.SavedException;
				}
			}
			else
			{
				// On timeout the worker is aborted and a timeout exception is thrown instead of
				// waiting for the metabase call.
				t.Abort();
				throw new StartStopServiceTimeoutException(service, index, server);
			}
		}

		public static void StartServiceInstance(string server, string service, int index)
		{
			StartStopServiceInstance(server, service, index , true);
		}
		
		public static void StopServiceInstance(string server, string service, int index)
		{
			StartStopServiceInstance(server, service, index, false);
		}

		public static bool GetServiceInstanceStatus(string server, string service, int index)
		{
			DirectoryEntry de = null;
			int status ;
			try 
			{
				de = new DirectoryEntry("IIS://"+server+"/"+service+"/"+index);
				// A missing ServerState yields null, which Convert.ToInt32 turns into 0, so it
				// reports not running.
				status = Convert.ToInt32(GetProperty(de,"ServerState"));
				switch(status)
				{
					// Only state 2 counts as running; every other value returns false.
					case 2 : return true;
					default: return false;
				}

			}
			catch(System.Runtime.InteropServices.COMException exc)
			{
				throw exc;
			}
		}
		
		public static void CreateMetaObject(string parentPath, string objectName)
		{
		
		}

		/// <summary>
		/// Reads each named property with the entry's Get method and keys the result by that name,
		/// then disposes the entry even if a read fails.
		/// </summary>
		public static Hashtable GetMetaProperties(string path, string[] properties)
		{
			DirectoryEntry de = new DirectoryEntry(path);
			Hashtable ht = new Hashtable();
			try 
			{
				foreach (string p in properties)
				{
					ht[p] = de.Invoke("Get", new object[]{p}); 
				}
			}
			finally
			{
				de.Dispose();
			}
			return ht;
		}

		/// <summary>
		/// Puts every key and value and then commits them all in one CommitChanges.
		/// </summary>
		public static void SetMetaProperties(string path, Hashtable properties)
		{
			DirectoryEntry de = new DirectoryEntry(path);
			try 
			{
				foreach (string key in properties.Keys)
				{
					de.Invoke("Put", new object[]{key, properties[key]});
				}
				de.CommitChanges();
			}
			finally
			{
				de.Dispose();
			}
		}

		/// <summary>
		/// Any failure, including a child that does not exist, is swallowed, so removing an absent
		/// object is a no-op.
		/// </summary>
		public static void RemoveMetaObject(string parentPath, string childname, string childtype)
		{
			DirectoryEntry de = new DirectoryEntry(parentPath);
			DirectoryEntry de1 = null;
			try
			{
				de1 = de.Children.Find(childname, childtype);
				de.Children.Remove(de1);
			}
			catch 
			{
				// DirectoryNotFoundException I suppose is thrown
			}
			finally
			{
				de.Close();
			}
		}

		public static void RemoveService(string server, string service, int index)
		{
			DirectoryEntry parentde = new DirectoryEntry("IIS://"+server+"/"+service);
			try
			{
				DirectoryEntry de = 
					new DirectoryEntry
					("IIS://"+server+"/"+service+"/" + index);
				// Any failure here is swallowed, and the parent is still committed and closed
				// afterwards.
				parentde.Children.Remove(de);
			}
			catch
			{
			}
			parentde.CommitChanges();
			parentde.Close();
		}


		/// <summary>
		/// Keys each ScriptMaps string by the text before its first comma and stores the whole
		/// string as the value; for example ".ext,handler.dll,1" is stored under ".ext". Two maps
		/// with the same key make Hashtable.Add throw ArgumentException.
		/// </summary>
		public static Hashtable AppMapping2Hashtable(DirectoryEntry entry)
		{
			Hashtable ht = new Hashtable();
			try 
			{
				// Need to play by the property - just open the children and close them - 
				// there are issues with cas2 php
				PropertyValueCollection smpvc = entry.Properties ["ScriptMaps"];
				char[] sep = {','};
				foreach (string exemapstring in smpvc)
				{
					string[] parsedstring = exemapstring.Split(sep, 2);
					Console.WriteLine (exemapstring);
					ht.Add(parsedstring[0], exemapstring);
				}
			}
			catch (System.Runtime.InteropServices.COMException exc)
			{
				throw exc;
			}

			return ht;
		}

		/// <summary>
		/// Writes back only the Hashtable's values, in the Hashtable's own order. Putting an empty
		/// value first clears the old list, so the property ends up holding exactly these strings.
		/// </summary>
		public static void Hashtable2AppMapping(DirectoryEntry entry, Hashtable ht)
		{
			try 
			{
				string[] exemapstrings = new string [ht.Count];
				ht.Values.CopyTo(exemapstrings,0);
				entry.Invoke ("Put", new Object[]{"ScriptMaps", ""});
				entry.Properties ["ScriptMaps"].AddRange(exemapstrings);
				entry.CommitChanges();
			}
			catch (System.Runtime.InteropServices.COMException exc)
			{
				throw exc;
			}
		}

		/// <summary>
		/// Copies every string of the named multi-valued property into a list; ArrayList2Bindings
		/// writes such a list back.
		/// </summary>
		public static ArrayList Bindings2ArrayList(DirectoryEntry entry, string PropName)
		{
			ArrayList al = new ArrayList();
			try 
			{
				PropertyValueCollection smpvc = entry.Properties [PropName];
				foreach (string bindstring in smpvc)
				{
					al.Add(bindstring);
				}
			}
			catch (System.Runtime.InteropServices.COMException exc)
			{
				throw exc;
			}
			return al;
		}

		public static void ArrayList2Bindings(DirectoryEntry entry, ArrayList al, string PropName)
		{
			try 
			{
				string[] bindstrings = new string [al.Count];
				al.CopyTo(bindstrings);
				// Clears the property before AddRange so that the list replaces the old values
				// instead of extending them.
				entry.Invoke ("Put", new Object[]{PropName, ""});
				entry.Properties [PropName].AddRange(bindstrings);
				entry.CommitChanges();
			}
			catch (System.Runtime.InteropServices.COMException exc)
			{
				throw exc;
			}
		}
		/// <summary>
		/// Commits the new child before the parent, so Path is stored on the child.
		/// </summary>
		public static void CreateVirtualDir(string parentPath, string dirname, string dirtype, string path)
		{
			DirectoryEntry childde = null;
			DirectoryEntry de = new DirectoryEntry(parentPath);
			try 
			{
				childde = de.Children.Add(dirname, dirtype);
				childde.Invoke("Put", new Object[]{"Path", path});
				childde.CommitChanges();
				de.CommitChanges();
			}
			finally 
			{
				if (childde != null)
				{
					childde.Close();
				}
				de.Close();
			}
		}

		public static void RemoveVirtualDir(string parentPath, string dirname, string dirtype)
		{
			DirectoryEntry childde;
			DirectoryEntry de = new DirectoryEntry(parentPath);
			try
			{
				childde = de.Children.Find(dirname, dirtype);
				de.Children.Remove(childde);
			}
			catch 
			{
				// DirectoryNotFoundException I suppose is thrown
			}
			finally
			{
				de.Close();
			}
		}

		public static void CreateVirtualDirWithApp(string parentPath, string dirname, string dirtype, string path)
		{
			DirectoryEntry childde = null;
			DirectoryEntry de = new DirectoryEntry(parentPath);
			try 
			{
				childde = de.Children.Add(dirname, dirtype);
				childde.Invoke("Put", new Object[]{"Path", path});
				childde.Invoke("Put", new Object[]{"AppFriendlyName", dirname});
				// The child is committed only after all Put and AppCreate2 calls, and the parent
				// is committed after the child.
				childde.Invoke("AppCreate2", new Object[]{2});
				childde.Invoke("Put", new Object[]{"KeyType", dirtype});
				childde.CommitChanges();
				de.CommitChanges();
			}
			finally 
			{
				if (childde != null)
				{
					childde.Close();
				}
				de.Close();
			}
		}

		/// <summary>
		/// Returns the names of the direct children whose first filterkey value equals filtervalue.
		/// A child that lacks the property yields null and matches only a null filtervalue.
		/// </summary>
		public static ArrayList ListVirtualDir(string parentPath, string filterkey, string filtervalue)
		{
			ArrayList children = new ArrayList();
			DirectoryEntry de = null;
 			try
			{
				de = new DirectoryEntry(parentPath);
				foreach(DirectoryEntry item in de.Children)
				{
					string value = (string) GetProperty(item, filterkey);
					if(value == filtervalue)
					{
						children.Add(item.Name);
					}
				}
			}
			finally 
			{
				if (de!=null)
				{
					de.Close();
				}
			}
			return children;
		}

		/// <summary>
		/// Like ListVirtualDir, but maps each matching child name to its Path value. ToString is
		/// called on both values, so every child needs filterkey, and every matching child needs
		/// Path.
		/// </summary>
		public static LanmeFen.WVH.EDictionary ListVirtualDirWithPath(string parentPath, string filterkey, string filtervalue)
		{
			LanmeFen.WVH.EDictionary children = new LanmeFen.WVH.EDictionary();
			DirectoryEntry de = null;
 			try
			{
				de = new DirectoryEntry(parentPath);
				foreach(DirectoryEntry item in de.Children)
				{
					string value = GetProperty(item, filterkey).ToString();
					if(value == filtervalue)
					{
						children.Add(item.Name, GetProperty(item, "Path").ToString());
					}
				}
			}
			finally 
			{
				if (de!=null)
				{
					de.Close();
				}
			}
			return children;
		}

		public static void SetProperty (DirectoryEntry entry, string property , object val)
		{
			entry.Invoke("Put", new object[]{property, val});
		}

		/// <summary>
		/// Returns the first value of the property, or null when it has none.
		/// </summary>
		public static object GetProperty (DirectoryEntry entry, string property)
		{
			PropertyValueCollection pvc = entry.Properties [property];
			if (pvc != null && pvc.Count>0)
			{
				return pvc[0];
			}
			else
			{
				return null;	
			}
		}

		public static ArrayList ListSubDomains (string parentPath, string filterkey, string filtervalue, string sitename)
		{
			ArrayList children = new ArrayList();
			DirectoryEntry de = null;
			if (sitename.StartsWith ("www."))
			  sitename = sitename.Remove (0, 4);
			sitename = "." + sitename;
 			try
			{
				de = new DirectoryEntry(parentPath);
				foreach(DirectoryEntry item in de.Children)
				{
					string value = (string) GetProperty(item, filterkey);
					if(value == filtervalue)
					{
						string comment = (string) GetProperty (item, "ServerComment");
						if (comment.EndsWith (sitename))
						{
							children.Add(item.Name);
						}
					}
				}
			}
			finally 
			{
				if (de!=null)
				{
					de.Close();
				}
			}
			return children;
		}

		//HTTP Error Array
		public static ArrayList HttpErrors2ArrayList(DirectoryEntry entry)
		{
			ArrayList al = new ArrayList();
			try 
			{
				PropertyValueCollection smpvc = entry.Properties ["HTTPErrors"];
				foreach (string bindstring in smpvc)
				{
					al.Add(bindstring);
				}
			}
			catch (System.Runtime.InteropServices.COMException exc)
			{
				throw exc;
			}
			return al;
		}

		public static void Array2HttpErrors(DirectoryEntry entry, string[] httperrors)
		{
			try 
			{
				// Clears HttpErrors and then adds the given strings, so the array fully replaces
				// the old list.
				entry.Invoke ("Put", new Object[]{"HttpErrors", ""});
				entry.Properties ["HttpErrors"].AddRange(httperrors);
				entry.CommitChanges();
			}
			catch (System.Runtime.InteropServices.COMException exc)
			{
				throw exc;
			}
		}
	}
}
