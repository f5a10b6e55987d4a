/*
 * Creates, updates, reads and removes ODBC data sources by editing the machine-wide ODBC.INI
 * registry key, with subclasses supplying the driver name and the values each driver needs. Each
 * data source is a subkey named after it, plus an entry under "ODBC Data Sources" that maps the
 * name to the driver name. Adding a source writes its subkey, lets SetProperties fill it in, and
 * then registers the name; if a later step fails, the subkey is removed again. All key access goes
 * through one writable handle to ODBC.INI that is opened on first use and kept for the object's
 * life.
 */
using System;
using System.Collections;
using Microsoft.Win32;

namespace Minonex.Services.ODBC.backend
{
	public class ManageDSN
	{
		//Constants
		protected const string ODBC_REG_KEY_PATH =
			"SOFTWARE\\ODBC\\ODBC.INI"; 

		protected const string ODBC_DRIVER_REG_KEY_PATH =
			"SOFTWARE\\ODBC\\ODBCINST.INI";

		protected const string ODBC_DATA_SOURCES_REG_KEY = 
			"ODBC Data Sources";

		/// <summary>
		/// Fails up front if the name already exists as a subkey. Once the subkey has been created,
		/// any later failure calls RemoveDSN so no half-made entry is left, and the error is
		/// rethrown with the name and the inner message.
		/// </summary>
		public virtual void AddDSN(string dsnname,Hashtable dsnproperties)
		{
            // Check if a DataSource exists with the specified name
            if (ExistsDSN(dsnname)) {
                throw new Exception (string.Format (
                    "A data source with name {0} already exists", dsnname));
            }
            // Try and add the datasource.
		    bool isDSNAdded = false;
            try {
                // CreateSubKey opens the key if it already exists, so the ExistsDSN check above is
                // what keeps an existing source from being overwritten.
                RegistryKey dsnkey = CreateRegSubKey(dsnname);
                isDSNAdded = true;
                SetProperties(dsnkey, dsnproperties);
                dsnkey.Close();
                // Add the dsn to the list of data sources.
                RegistryKey dsnlist = CreateRegSubKey(
                    ODBC_DATA_SOURCES_REG_KEY);
                // The list entry maps the source name to the subclass's driver name, for example
                // "SQL Server".
                dsnlist.SetValue(dsnname, DriverName);
                dsnlist.Close();
            }
            catch(Exception e) {
                if (isDSNAdded) {
                    // Attempt to remove the added DSN to undo the damage.
                    RemoveDSN(dsnname);
                }
                throw new Exception(string.Format(
                    "Adding data source with name {0} failed. Error : {1}"
                    , dsnname, e.Message));
            }
        }
        
        public virtual void SetDSNProperties(string dsnname
            , Hashtable dsnproperties)
        {
            try {
                RegistryKey dsnkey = OpenRegSubKey (dsnname, true);
                SetProperties (dsnkey, dsnproperties);
                dsnkey.Close ();
            }
            catch (Exception e)
            {
                throw new Exception (string.Format (
                    "Setting properties for data source {0} failed. Error : {1}"
                    , dsnname, e.Message));
            }
        }
        
        public virtual Hashtable GetDSNProperties(string dsnname)
        {
            try {
                Hashtable dsnproperties = new Hashtable();
                // Collects every value under the source's key and, recursively, its subkeys into
                // one flat table. Because Hashtable.Add rejects a repeated name, a value name that
                // appears twice, or one called DataSourceName, makes this call fail.
                _GetAllValuesInKey(dsnname, ref dsnproperties);
                dsnproperties.Add("DataSourceName", dsnname);
                return dsnproperties;
            }
            catch (Exception e)
            {
                throw new Exception (string.Format(
                    "Retrieving properties for data source {0} failed. Error : {1}"
                    , dsnname, e.Message));
            }
        }

		public virtual void RemoveDSN(string dsnname)
		{
			// The source's subkey tree goes first; passing false to DeleteValue means a name
			// missing from the list does not throw.
			ODBCRegKeyObj.DeleteSubKeyTree(dsnname);
			RegistryKey dsnlist = OpenRegSubKey(ODBC_DATA_SOURCES_REG_KEY,true);
			dsnlist.DeleteValue(dsnname,false);
			dsnlist.Close();
		}

		public virtual void ListDSN()
		{
		}

		protected bool ExistsDSN(string dsnname)
		{
	        // OpenSubKey returns null for a missing key, so existence is tested by a read-only
	        // open.
	        if (OpenRegSubKey(dsnname) == null)
			{
				return false;
			}
			else
				return true;
		}
		
		protected RegistryKey CreateRegSubKey(string keyname)
		{
			return ODBCRegKeyObj.CreateSubKey(keyname);
		}

		protected RegistryKey OpenRegSubKey(string keyname, bool ballowrite)
		{
			return ODBCRegKeyObj.OpenSubKey(keyname, ballowrite);
		}

		protected RegistryKey OpenRegSubKey(string keyname)
		{
			return OpenRegSubKey(keyname, false);
		}

		protected virtual void SetProperties(RegistryKey dsnkey, Hashtable dsnproperties)
		{
		}

		private void _GetAllValuesInKey(string keyname, ref Hashtable ht)
		{
			RegistryKey regkeyobj = OpenRegSubKey(keyname);
			string[] valuenames = regkeyobj.GetValueNames();
			foreach (string valuename in valuenames)
				ht.Add(valuename, regkeyobj.GetValue(valuename));
			string[] keynames = regkeyobj.GetSubKeyNames();
			foreach (string subkeyname in keynames)
			{
				// Builds a path relative to ODBC.INI, for example "MyDsn\\Engines\\Jet", so the
				// recursive call can reopen the key through OpenRegSubKey.
				string keypath = string.Format("{0}\\{1}",keyname, subkeyname);
				_GetAllValuesInKey(keypath, ref ht);
			}
		}

		protected RegistryKey ODBCRegKeyObj
		{
			get
			{
				if (m_odbcregkeyobj == null)
					m_odbcregkeyobj = Registry.LocalMachine.OpenSubKey(ODBC_REG_KEY_PATH,true);
				return m_odbcregkeyobj;
			}
		}

		protected string DriverDll
		{
			get
			{
				// For the SQL Server driver this reads the Driver value of
				// SOFTWARE\ODBC\ODBCINST.INI\SQL Server.
				string driver_dll = string.Format("{0}\\{1}",ODBC_DRIVER_REG_KEY_PATH,DriverName);
				RegistryKey drivername = Registry.LocalMachine.OpenSubKey(driver_dll);
				return (string)drivername.GetValue("Driver");
			}
		}

		protected virtual string DriverName
		{
			get{return null;}
		}

		private RegistryKey m_odbcregkeyobj;
	}
}
