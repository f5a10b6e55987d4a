#region using directives

using System;
using System.Collections.Generic;
using Minonex.ResourceManager;
using Minonex.Errors;
using Minonex.WVH;
using Minonex.Exceptions;
using Minonex.VirtualServer;
using System.IO;
using LanmeFen.WVH;
using LanmeFen.Backend;
using Minonex.LocalizationLib;
using System.Collections;
using System.Text.RegularExpressions;
using Minonex.WVH.ServicePlugin;
using Minonex.WVH.ServiceBackendPlugin;
using System.ComponentModel;
using SyteFen;
#endregion

namespace Minonex.Services.ODBC.backend
{
	/// <summary>
	/// The ODBC service component plugin.
	/// </summary>
	public class ODBCServiceComponent : ServiceComponent
	{
		#region Constructor(s)
		/// <summary>
		/// ODBC Service component Constructor.
		/// </summary>
		/// <param name="data">Service data as information for the service component.</param>
		/// <param name="service">The parent service component.</param>
		public ODBCServiceComponent(
			ServiceComponentData data,
			IService service
			)
			: base(data)
		{
		}
		#endregion Constructor(s)
	}

	/// <summary>
	/// The ODBC service component instance.
	/// </summary>
	public class ODBCServiceComponentInstance : ServiceComponentInstance
	{
		//Constructor
		public ODBCServiceComponentInstance(ServiceComponentInstanceData data) : base(data) { }

	}//ODBCServiceComponentInstance

	public class ODBCVirtualServiceComponent : VirtualServiceComponent
	{
		#region Constants
		//Filename used to store the ODBC xml
		private const string c_odbc_xml = "odbcdsn.xml";
		#endregion Constants

		#region private members
		private string m_siteadminname = null;
		private ODBCRemotingInterface m_RemoteObject = null;
		private SyteFen.MinonexServiceBackend m_eblib_RemoteObject = null;
		#endregion

		#region properties
		/// <summary>
		/// The home directory is read from the imported property on every use.
		/// </summary>
		private string m_domainfstpath
		{
			get
			{
				return HomeDirectory();
			}
		}
		#endregion

		#region Plugin Import/Exports
		/// <summary>
		/// This is filled by plugin import and stays null until that import happens.
		/// </summary>
		[ImportAttribute ("homedir", PluginType.Unique)]
		StringProperty HomeDirectory = null;
		#endregion

		private odbcVSCConfig config = null;

		#region Constructor(s)
		/// <summary>
		/// ODBCVirtualServiceComponent constructor.
		/// </summary>
		/// <param name="vscData">Service data as information for the service component.</param>
		/// <param name="service">The parent service component.</param>
		/// <param name="sitedata">The site in which the service component will be provisioned.</param>
		public ODBCVirtualServiceComponent(VirtualServiceComponentData vscData, IVirtualService service, SiteData sitedata) : base(vscData, service, sitedata)
		{
			string servername = vscData.ServerName;
			m_siteadminname = sitedata.AdminUserName;

			// Appliance mode runs both backends in-process. Otherwise .NET Remoting proxies to
			// port 19638 on the server are used.
			if (Constants.APPLIANCE_MODE)
			{
				m_RemoteObject = new ODBCBackendServer();
				m_eblib_RemoteObject = new SyteFen.MinonexServiceBackend();
			}
			else
			{
				string remotetype = "tcp://" + servername + ":19638/ODBC";
				// Activator.GetObject only builds a proxy. Connection errors appear on the first
				// remote call, not here.
				m_RemoteObject = (ODBCRemotingInterface)Activator.GetObject(typeof(ODBCRemotingInterface), remotetype);
				string eblib_remotetype = @"tcp://" + servername + ":19638/MinonexServiceBackend";
				m_eblib_RemoteObject = (SyteFen.MinonexServiceBackend)Activator.GetObject(typeof(ServiceBackendInterface), eblib_remotetype);
			}
		}

		#endregion Constructor(s)

		/// <summary>
		/// This is where the service provisions itself - generally this would
		/// mean running some batch file that installs and configures the service
		/// on the container where the service was added.
		/// </summary>
		public override void Provision()
		{
			ActionLog.Info("Provisioning ODBC for Organization "+data.SiteName);

			// This starts the site with no DSNs and zero usage in both quotas.
			config.CurrentAccessDSNCount = 0;
			config.CurrentSQLDSNCount = 0;
			config.DSNList = "";
		}//Provision

		/// <summary>
		/// Destroys the virtual service component.
		/// This removes all data sources.
		/// </summary>
		[ExecutionTimeout(ExecutionTimeoutType.FiveMinutes)]
		public override void Destroy()
		{
			ActionLog.Info("Destroying ODBC for Organization");

			try
			{
				// If removal throws, the counters keep their old values and only a warning is
				// logged.
				Hashtable dsnlist = (Hashtable) GetAllDataSource();
				m_RemoteObject.RemoveAllDataSource(dsnlist);

				config.CurrentAccessDSNCount = 0;
				config.CurrentSQLDSNCount = 0;
			}
			catch (Exception e)
			{
				ActionLog.Warn("Removing data sources failed. Error: {0}", e.Message);
			}//catch
		}//Destroy

		/// <summary>
		/// Exporting the ODBC datasources
		/// Serializing the list into a file and outputting into the datafolder struct
		/// </summary>
		/// <param name="datafolderpath"></param>
		public override void Export(string datafolderpath)
		{
			ActionLog.Info("ODBCVirtualServiceComponent :: Export called");
			ActionLog.Info("data folder path : {0}", datafolderpath);

			try
			{
				//holds all dsn entries
				ArrayList finallist = new ArrayList();
				
				//Get all dsn entries
				Hashtable allDSN = (Hashtable) GetAllDataSource() as Hashtable;

				// One DSN whose properties cannot be read aborts the whole export, and no file is
				// written.
				foreach (DictionaryEntry dsninfo in allDSN)
				{
					string dsntype = (string) dsninfo.Value;
					//entry for this dsn
					Hashtable indiv = (Hashtable)GetODBCDataSource((string)dsninfo.Key, dsntype);
					// Hashtable.Add throws if the properties already contain a "Type" key, which
					// also ends the export.
					indiv.Add("Type", dsntype);
					finallist.Add(indiv);
				}//foreach

				//File path to save at...
				string filepath = string.Format(@"{0}\{1}", datafolderpath, c_odbc_xml);

				m_eblib_RemoteObject.SerializeToFile(filepath, finallist);
			}
			catch (Exception e)
			{
				ActionLog.Warn("Exporting data sources failed. Error: {0}", e.Message);
			}
		}

		/// <summary>
		/// Importing the DSN's file into this domain
		/// </summary>
		/// <param name="datafolderpath"></param>
		public override void Import(string datafolderpath)
		{
			ActionLog.Info("ODBCVirtualServiceComponent :: Import called");
			ActionLog.Info("data folder path : {0}", datafolderpath);

			try
			{
				string filepath = string.Format(@"{0}\{1}", datafolderpath, c_odbc_xml);
				// This expects the ArrayList of Hashtables that Export writes, each carrying a
				// "Type" key.
				ArrayList dsnlist = (ArrayList) m_eblib_RemoteObject.DeserializeFromFile(filepath);

				//Loop through each dsn
				for (int i = 0; i < dsnlist.Count; i++)
				{
					Hashtable indiv = (Hashtable)dsnlist[i];
					string dsntype = (string) indiv["Type"];

					//Perform the transformations
					_PerformTransformsToRegistryValues(ref indiv, dsntype);
					// Import goes through _AddDSN, so the list and counters grow, but no quota or
					// name check is made. A failing entry stops all entries after it, because the
					// try wraps the whole loop.
					_AddDSN((string) indiv["DataSourceName"], dsntype, indiv);
				}//for i
			}
			catch (Exception e)
			{
				ActionLog.Warn("Importing data sources. Error: {0}", e.Message);
			}

		}//Import

		#region VSC SvcMethodPlugins
		/// <summary>
		/// Reports the data source usage for the given quotas.
		/// </summary>
		public override void GetUsageAndAllocations(QuotaData[] quotas)
		{
			for (int index = 0; index < quotas.Length; index++)
			{
				if (null != quotas[index])
				{
					// Both sides are lowercased, so the GUID match ignores case. Quotas with other
					// ids, and null slots, are left unchanged.
					if (quotas[index].quotaTypeId.ToLower() ==
						"382D5AB6-1B40-4BC4-9DB6-7426927BDA89".ToLower())
					{
						// The first quota id reports the Access DSN count, and the second reports
						// the SQL DSN count.
						quotas[index].usage = (double)config.CurrentAccessDSNCount;
					}
					else if (quotas[index].quotaTypeId.ToLower() ==
						"2D91BE29-CCCE-47CD-A620-09BDABCE8884".ToLower())
					{
						quotas[index].usage = (double)config.CurrentSQLDSNCount;
					}
				}
			}//for index
		}//GetUsageAndAllocations

		[SvcMethodAttribute(UpdateMode.Immediate)]
		public EDictionary GetODBCDataSource(string dsnname, string dsntype)
		{
			// This is checked against the local list before any remote call. Unknown names throw a
			// plain Exception rather than CatchAllODBCException.
			if (!_IsInDSNList(dsnname))
			{
				throw new Exception(string.Format("DSN {0} does not exist", dsnname));
			}

			Hashtable fullprops = null;
			try
			{
				fullprops = m_RemoteObject.GetDataSourceProperties(dsnname, dsntype);

				//Perform some transformations
				_PerformTransformsFromRegistryValues(ref fullprops, dsntype);
			}
			catch (Exception e)
			{
				ActionLog.Err("Retrieving data source properties failed. Error: {0}", e.Message);
				throw new CatchAllODBCException(e.Message);
			}

			return (EDictionary)fullprops;
		}//GetODBCDataSource

		/// <summary>
		/// Retrieve the list of data sources, [ name : type ] pairs.
		/// </summary>
		/// <returns>a hashtable containing the name:type pairs</returns>
		[SvcMethodAttribute(UpdateMode.Immediate)]
		public EDictionary GetAllDataSource()
		{
			//Name (key) : value (type)
			Hashtable alllist = new Hashtable();

			//storage of dsn names in the form dsnname:type
			string dsnlist = config.DSNList;

			//construct the final members
			if (dsnlist != "" && dsnlist != null)
			{
				// DSNList has the form "name:type,name:type". For example, "sales:access,crm:SQL"
				// yields two entries. An entry without ':' throws IndexOutOfRangeException, and a
				// name repeated with identical casing throws on Add.
				string[] split = dsnlist.Split(',');
				foreach (string dsn in split)
				{
					string[] dsninfo = dsn.Split(':');
					//Name : Type
					alllist.Add(dsninfo[0], dsninfo[1]);

					ActionLog.Info(string.Format(_("DSN Name {0} : Type {1}"), dsninfo[0], dsninfo[1]));
				}//foreach
			}

			return (EDictionary)alllist;
		}//GetAllDataSource

		[SvcMethodAttribute(UpdateMode.Immediate)]	
		public void DeleteDataSource(string dsnname, string dsntype)
		{
			if (!_IsInDSNList(dsnname))
			{
				throw new Exception(string.Format("DSN {0} does not exist", dsnname));
			}

			try
			{
				// If removal fails remotely, the list entry and counters stay as they were.
				m_RemoteObject.RemoveDataSource(dsnname, dsntype);
			}
			catch (Exception e)
			{
				ActionLog.Err("Removing data source failed. Error: {0}", e.Message);
				throw new CatchAllODBCException(e.Message);
			}
			
		    //Remove the dsn from the list
			_RemoveFromDSNList(dsnname, dsntype);

			//decrement the counter
			if (_IsAccessDSN(dsntype))
			{
				config.CurrentAccessDSNCount--;
			}
			else
			{
				config.CurrentSQLDSNCount--;
			}
		}//delete data source
		[SvcMethodAttribute(UpdateMode.Immediate)]	
		public void AddODBCDataSource(EDictionary dictdata)
		{
			//Attempt to setup the Data Source class that contains the general
			//information setup in a data source
			ODBCDataSource basedsn = (ODBCDataSource) EDictionary.EDictionary2Class(dictdata, new ODBCDataSource());

			//Add the Access driver
			if (_IsAccessDSN(basedsn.Driver))
			{
				_AddAccessDataSource(dictdata);
			}
			//Add the SQL driver
			else
			{
				_AddSQLDataSource(dictdata);
			}
		}//AddODBCDataSource

		private void _AddAccessDataSource(EDictionary dictdata)
		{
			// A total of -1 means unlimited. The current count is only raised after the remote add
			// succeeds.
			if ((config.CurrentAccessDSNCount >= config.TotalAccessDSNCount) &&
				(-1 != config.TotalAccessDSNCount))
			{
				throw new Exception(_("MSGID_1118"));
			}
			
			AccessDataSource accessdsn = (AccessDataSource) EDictionary.EDictionary2Class(dictdata, new AccessDataSource());
			
			//Pre-create the hashtable
			Hashtable ht = _PreAccessDSNHashtable(accessdsn);

			//Add and the DSN
			_AddDSN(accessdsn.DataSourceName, accessdsn.Driver, ht);
		}//_AddAccessDataSource

		private void _AddSQLDataSource(EDictionary dictdata)
		{
			// Same quota rule as for Access: -1 lifts the limit.
			if ((config.CurrentSQLDSNCount >= config.TotalSQLDSNCount) &&
				(-1 != config.TotalSQLDSNCount))
			{
				throw new Exception(_("MSGID_1024"));
			}

			SQLServerDataSource sqldsn = (SQLServerDataSource)EDictionary.EDictionary2Class(dictdata, new SQLServerDataSource());
			
			//Pre-create the hashtable
			Hashtable ht = _PreSQLDSNHashtable(sqldsn);

			//Add and the DSN
			_AddDSN(sqldsn.DataSourceName, sqldsn.Driver, ht);
		}//_AddSQLDataSource

		[SvcMethodAttribute(UpdateMode.Immediate)]
		public void SetODBCDataSource(EDictionary dictdata)
		{
			//Attempt to setup the Data Source class that contains the general
			//information setup in a data source
			ODBCDataSource basedsn = (ODBCDataSource) EDictionary.EDictionary2Class(dictdata, new ODBCDataSource());

			//Set the Access driver
			if (_IsAccessDSN(basedsn.Driver))
			{
				_SetAccessDataSource(dictdata);
			}
			//Set the SQL driver
			else
			{
				_SetSQLDataSource(dictdata);
			}
		}//SetODBCDataSource

		/// <summary>
		/// Used to update an access DSN.
		/// </summary>
		/// <param name="dictdata">the new access odbc info</param>
		private void _SetAccessDataSource(EDictionary dictdata)
		{
			AccessDataSource accessdsn = (AccessDataSource)EDictionary.EDictionary2Class(dictdata, new AccessDataSource());
			
			//Pre-create the hashtable
			Hashtable ht = _PreAccessDSNHashtable(accessdsn);

			//Edit the DSN
			_EditDSN(accessdsn.DataSourceName, ht);
		}//_SetAccessDataSource

		private void _SetSQLDataSource(EDictionary dictdata)
		{
			SQLServerDataSource sqldsn = (SQLServerDataSource)EDictionary.EDictionary2Class(dictdata, new SQLServerDataSource());
			
			//Pre-create the hashtable
			Hashtable ht = _PreSQLDSNHashtable(sqldsn);

			//Edit the DSN
			_EditDSN(sqldsn.DataSourceName, ht);
		}//_SetSQLDataSource

		#endregion VSC SvcMethodPlugins

		#region utility functions
		/// <summary>
		/// This returns its argument unchanged, so message ids such as "MSGID_1118" are passed
		/// through as they are.
		/// </summary>
		public static string _(string str) { return str; }

		//Checks whether the dsn is an Access connection
		private bool _IsAccessDSN(string dsn)
		{
			// The comparison ignores case. A null type compares unequal, so null is treated as
			// SQL.
			if (string.Compare(dsn, "access", true) == 0)
			return true;

			return false;
		}//_IsAccessDSN

		private bool _CheckDSNName(string DSNName)
		{
			// Allowed characters are letters, digits, '-' and '_'. Names limited to these cannot
			// break the ',' and ':' separators of DSNList. An empty name passes, and null makes
			// Regex.Match throw.
			Regex characterRegex = new Regex(@"[^a-zA-Z0-9-_]");

			if (characterRegex.Match(DSNName).Success)
			{
				return false;
			}

			return true;
		}//_CheckDSNName

		private bool _CheckServerName(string SQLServerName)
		{
			// This is the same set plus '.', so dotted host names pass.
			Regex characterRegex = new Regex(@"[^a-zA-Z0-9-_.]");

			if (characterRegex.Match(SQLServerName).Success)
			{
				return false;
			}

			return true;
		}//_CheckServerName

		private bool _CheckDefaultDatabase(string dbName)
		{
			Regex characterRegex = new Regex(@"[^a-zA-Z0-9-_]");

			if (characterRegex.Match(dbName).Success)
			{
				return false;
			}

			return true;
		}//_CheckDefaultDatabase

		private bool _DatabaseFileExists(string filepath)
		{
			if (m_eblib_RemoteObject.IsExistingFSPath(filepath, m_domainfstpath, true, true))
				return true;

			return false;
		}

		/// <summary>
		/// Adds the dsn name and type to the list of available DSNs
		/// </summary>
		/// <param name="dsnname"></param>
		/// <param name="dsntype"></param>
		private void _AddToDSNList(string dsnname, string dsntype)
		{
			// The first entry has no leading comma, so splitting on ',' never yields an empty
			// item.
			if (config.DSNList == "" || config.DSNList == null)
				config.DSNList = dsnname + ":" + dsntype;
			else
				config.DSNList = config.DSNList + "," + dsnname + ":" + dsntype;
		}//_AddToDSNList

		/// <summary>
		/// Checks whether the dsn name is in the list of available DSNs
		/// </summary>
		/// <param name="dsnname"></param>
		private bool _IsInDSNList(string dsnname)
		{
			string dsnlist = config.DSNList;
			// Names are compared without regard to case, so "Sales" matches "sales:access".
			if (dsnname == null || dsnlist == null || dsnlist == "")
				return false;

			foreach (string dsn in dsnlist.Split(','))
			{
				string[] dsninfo = dsn.Split(':');
				if (string.Compare(dsninfo[0], dsnname, true) == 0)
					return true;
			}

			return false;
		}//_IsInDSNList

		/// <summary>
		/// Removed the dsn name and type from the list of available DSNs
		/// </summary>
		/// <param name="dsnname"></param>
		/// <param name="dsntype"></param>
		private void _RemoveFromDSNList(string dsnname, string dsntype)
		{
			string dsnlist = config.DSNList;
			if (dsnname == null || dsnlist == null || dsnlist == "")
				return;

			//remove the occurrance of this dsn
			List<string> kept = new List<string>();
			bool removed = false;
			foreach (string dsn in dsnlist.Split(','))
			{
				// The name match ignores case and ignores dsntype, and only the first matching
				// entry is dropped.
				if (!removed && string.Compare(dsn.Split(':')[0], dsnname, true) == 0)
				{
					removed = true;
					continue;
				}
				kept.Add(dsn);
			}

			// Removing the last entry leaves "", which the other list methods treat as empty.
			config.DSNList = string.Join(",", kept.ToArray());
		}//_RemoveFromDSNList

		/// <summary>
		/// As the name suggests.
		/// </summary>
		/// <param name="dsndata"></param>
		/// <returns></returns>
		private Hashtable _PreAccessDSNHashtable(AccessDataSource dsndata)
		{
			string dsnname = dsndata.DataSourceName;
			if (!_CheckDSNName(dsnname))
			{
				throw new Exception(string.Format(_("MSGID_WVH_F1AD9F0"), dsnname));
			}

			// The file name is taken relative to the home directory, and GetFullPath resolves any
			// "." or ".." segments before the existence check.
			string dbfile = string.Format(@"{0}\{1}", m_domainfstpath, dsndata.FileName);
			//Restructure
			dbfile = Path.GetFullPath(dbfile);

			if (!_DatabaseFileExists(dbfile))
			{
				throw new Exception("DSN file does not exist");
			}

			string dsntype = dsndata.Driver;
			Hashtable ht = new Hashtable();

			//Registry key / Attribute Name/ Value is appended to it
			ht.Add("Type", dsntype);
			// DBQ stays relative here. The transform below turns it into the full path that is
			// stored.
			ht.Add("DBQ", dsndata.FileName);
			ht.Add("Description", dsndata.Desc);
			ht.Add("PWD", dsndata.Password);
			ht.Add("UID", dsndata.Login);
			// These flags must be bools, because the transform casts them with (bool).
			ht.Add("Exclusive", dsndata.Exclusive);
			ht.Add("ReadOnly", dsndata.ReadOnly);
			ht.Add("NumThreads", dsndata.NumThreads);
			ht.Add("MaxScanRows", dsndata.MaxScanRows);
			ht.Add("PageTimeout", dsndata.PageTimeout);
			ht.Add("MaxBufferSize", dsndata.MaxBufferSize);
			ht.Add("ImplicitCommitSync", dsndata.ImplicitCommitSync);
			ht.Add("UserCommitSync", dsndata.UserCommitSync);

			//Perform transformations to values
			_PerformTransformsToRegistryValues(ref ht, dsntype);

			return ht;
		}//_PreAccessDSNHashtable

		/// <summary>
		/// As the name suggests.
		/// </summary>
		/// <param name="dsndata"></param>
		/// <returns></returns>
		private Hashtable _PreSQLDSNHashtable(SQLServerDataSource dsndata)
		{
			string dsnname = dsndata.DataSourceName;
			if (!_CheckDSNName(dsnname))
			{
				throw new Exception(string.Format(_("MSGID_WVH_F1AD9F0"), dsnname));
			}

			string server = dsndata.SQLServer;
			if (!_CheckServerName(server))
			{
				throw new Exception(string.Format(_("MSGID_822"), server));
			}
			string default_database = dsndata.DefaultDatabase;
			if (!_CheckDefaultDatabase(default_database))
			{
				throw new Exception(string.Format(_("MSGID_WVH_1E83EF0A"), default_database));
			}
			
			Hashtable ht = new Hashtable();

			ht.Add("Type", dsndata.Driver);
			ht.Add("Database", default_database);
			ht.Add("Description", dsndata.Desc);
			ht.Add("Server", server);
			// The site admin name is recorded as the last user of every SQL DSN.
			ht.Add("LastUser", m_siteadminname);

			return ht;
		}//_PreSQLDSNHashtable

		/// <summary>
		/// Facade for addition of the dsn to the actual driver and to the DSN list.
		/// </summary>
		/// <param name="dsnname"></param>
		/// <param name="dsntype"></param>
		/// <param name="ht"></param>
		private void _AddDSN(string dsnname, string dsntype, Hashtable ht)
		{
			//Add the dsn
			try
			{
				// The list and counter are only updated after this call succeeds. A failure leaves
				// both untouched.
				m_RemoteObject.AddDataSource(dsnname, ht);
			}
			catch (Exception e)
			{
				throw new CatchAllODBCException(e.Message);
			}

			//Add the dsn to the list
			_AddToDSNList(dsnname, dsntype);

			//increment the counter
			_IncrementCounter(dsntype);
		}//_AddDSN

		private void _EditDSN(string dsnname, Hashtable ht)
		{
			if (!_IsInDSNList(dsnname))
			{
				throw new Exception(string.Format("DSN {0} does not exist", dsnname));
			}

			//Edit the dsn
			try
			{
				// Editing never changes DSNList or the counters.
				m_RemoteObject.SetDataSourceProperties(dsnname, ht);
			}
			catch (Exception e)
			{
				throw new CatchAllODBCException(e.Message);
			}
		}//_EditDSN
		
		//Facade which performs the transforms of the values from the registry to .NET types
		//also transforms the filepath
		private void _PerformTransformsFromRegistryValues(ref Hashtable ht, string dsntype)
		{
			if (_IsAccessDSN(dsntype))
			{
				// Registry binary values are reduced to their first byte, and any nonzero byte
				// reads as true.
				byte[] exclusiveset = (byte[])ht["Exclusive"];
				ht["Exclusive"] = Convert.ToBoolean(exclusiveset[0]);

				byte[] readonlyset = (byte[])ht["ReadOnly"];
				ht["ReadOnly"] = Convert.ToBoolean(readonlyset[0]);

				// Only the exact string "Yes" maps to true. "yes", "No", or a missing value all
				// become false.
				bool usersync = ((string)ht["UserCommitSync"]) == "Yes" ? true : false;
				ht["UserCommitSync"] = usersync;

				bool implicitsync = ((string)ht["ImplicitCommitSync"]) == "Yes" ? true : false;
				ht["ImplicitCommitSync"] = implicitsync;

				//converts the path from the real location back to one relative to the home directory
				string filepath = (string)ht["DBQ"];
				// The stored DBQ is a full path, and this strips as many leading characters as the
				// home directory path has. Because the path was built as "{home}\{file}", the
				// result keeps a leading backslash. For example, home "D:\h" and DBQ
				// "D:\h\db\a.mdb" give "\db\a.mdb".
				filepath = filepath.Remove(0, m_domainfstpath.Length);
				ht["DBQ"] = filepath;
			}
		}//_PerformTransformsFromRegistryValues

		//Facade which performs the transforms for the registry addition
		//also transforms the filepath
		private void _PerformTransformsToRegistryValues(ref Hashtable ht, string dsntype)
		{
			if (_IsAccessDSN(dsntype))
			{
				bool exclusiveset = (bool) ht["Exclusive"];
				// Each flag is written back as a one-byte array holding 1 or 0, mirroring the read
				// side.
				ht["Exclusive"] = new byte[] {Convert.ToByte(exclusiveset)};

				bool readonlyset = (bool) ht["ReadOnly"];
				ht["ReadOnly"] = new byte[] {Convert.ToByte(readonlyset)};

				bool usersync = (bool)ht["UserCommitSync"];
				ht["UserCommitSync"] = usersync ? "Yes" : "No";

				bool implicitsync = (bool)ht["ImplicitCommitSync"];
				ht["ImplicitCommitSync"] = implicitsync ? "Yes" : "No";

				//converts the path relative to the home directory to the real location
				string filepath = string.Format(@"{0}\{1}", m_domainfstpath, (string)ht["DBQ"]);
				//Restructure
				filepath = Path.GetFullPath(filepath);
				ht["DBQ"] = filepath;
			}
		}//_PerformTransformsToRegistryValues

		private void _IncrementCounter(string dsntype)
		{
			//Increment the counter
			if (_IsAccessDSN(dsntype))
			{
				config.CurrentAccessDSNCount++;
			}
			else
			{
				config.CurrentSQLDSNCount++;
			}
		}//_IncrementCounter

		#endregion
	}//ODBCVirtualServiceComponent
}
