/*
 * Configures SQL Server data sources by writing the driver value and the database, description,
 * server and last user entries from the property table onto the source's key. A missing entry
 * makes SetValue throw.
 */
using System.Collections;
using Microsoft.Win32;

namespace Minonex.Services.ODBC.backend
{
	public class ManageSQLDSN : ManageDSN
	{
		//Constants
		private const string DRIVER_NAME = "SQL Server";
		
		protected override string DriverName
		{
			get{return DRIVER_NAME;}
		}

		protected override void SetProperties(RegistryKey dsnkey,Hashtable dsnproperties)
		{
			dsnkey.SetValue("Driver",DriverDll);
			dsnkey.SetValue("Database",(string)dsnproperties["Database"]);
			dsnkey.SetValue("Description",(string)dsnproperties["Description"]);
			dsnkey.SetValue("Server",(string)dsnproperties["Server"]);
			dsnkey.SetValue("LastUser",(string)dsnproperties["LastUser"]);
		}
	}
}
