/*
 * Configures Access data sources. It writes the driver value, fixed identifiers, the database file
 * and the credentials from the property table onto the source's key, and puts Jet engine settings
 * into an Engines\Jet subkey beneath it.
 */
using System.Collections;
using Microsoft.Win32;

namespace Minonex.Services.ODBC.backend
{
	public class ManageAccessDSN : ManageDSN
	{
		//Constants
		private const string DRIVER_NAME = "Microsoft Access Driver (*.mdb)";
		
		private const string JET_REG_KEY_NAME = "Engines\\Jet";
        
        protected override string DriverName
        {
            get {return DRIVER_NAME;}
        }
        
		/// <summary>
		/// Each entry is cast to the type its registry value takes: strings, integers for the Jet
		/// counts, and byte arrays for Exclusive and ReadOnly, which are stored as binary. A
		/// missing or wrongly typed entry throws, and AddDSN then rolls the source back.
		/// </summary>
		protected override void SetProperties(RegistryKey dsnkey
            , Hashtable dsnproperties)
		{
			dsnkey.SetValue("Driver",DriverDll);
			dsnkey.SetValue("DriverId",25);
			dsnkey.SetValue("Fil","MS Access;");
			dsnkey.SetValue("DBQ",(string)dsnproperties["DBQ"]);
			dsnkey.SetValue("Description",(string)dsnproperties["Description"]);
			dsnkey.SetValue("PWD",(string)dsnproperties["PWD"]);
			dsnkey.SetValue("UID",(string)dsnproperties["UID"]);
			dsnkey.SetValue("Exclusive",(byte[])dsnproperties["Exclusive"]);
			dsnkey.SetValue("ReadOnly",(byte[])dsnproperties["ReadOnly"]);
			RegistryKey jetsubkey = dsnkey.CreateSubKey(JET_REG_KEY_NAME);
			jetsubkey.SetValue("ImplicitCommitSync",(string)dsnproperties["ImplicitCommitSync"]);
			jetsubkey.SetValue("NumThreads",(int)dsnproperties["NumThreads"]);
			jetsubkey.SetValue("MaxScanRows",(int)dsnproperties["MaxScanRows"]);
			jetsubkey.SetValue("PageTimeout",(int)dsnproperties["PageTimeout"]);
			jetsubkey.SetValue("MaxBufferSize",(int)dsnproperties["MaxBufferSize"]);
			jetsubkey.SetValue("UserCommitSync",(string)dsnproperties["UserCommitSync"]);
			jetsubkey.Close();
		}		
		
	}
}
