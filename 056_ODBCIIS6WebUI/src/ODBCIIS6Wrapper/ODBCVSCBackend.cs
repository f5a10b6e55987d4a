/*
 * Exposes the ODBC backend operations as typed methods. Each method packs its arguments into an
 * object array and passes it, with the operation's name as a string, to `Invoke`. The names and
 * argument order must match what the backend expects. Lookups cast the result to `EDictionary`.
 * `Config` starts out null.
 */
using LanmeFen.WVH;
using Minonex.WVH.ServiceFrontendPlugin;
using Minonex.WVH.ServiceBackendPlugin;

namespace Minonex.Services.ODBC
{
	public class ODBCVSCBackend : VirtualServiceComponentBackendWrapper
	{
		public odbcVSCConfig Config = null;

		public ODBCVSCBackend()
		{
		}

		public EDictionary GetODBCDataSource(string dsnname, string dsntype)
		{
			object [] args = new object[2]{dsnname, dsntype};
			// The arguments are the name, then the backend type ("sql" or "access"). Callers cast
			// the result to `Hashtable`.
			return (EDictionary) Invoke("GetODBCDataSource", args);
		}
		
		public EDictionary GetAllDataSource()
		{
			object [] args = new object[0]{};
			return (EDictionary) Invoke("GetAllDataSource", args);
		}

		public void DeleteDataSource(string dsnname, string dsntype)
		{
			object [] args = new object[2]{dsnname, dsntype};
			Invoke("DeleteDataSource", args);
		}
		
		public void AddODBCDataSource(EDictionary dictdata)
		{
			object [] args = new object[1]{dictdata};
			Invoke("AddODBCDataSource", args);
		}
		
		public void SetODBCDataSource(EDictionary dictdata)
		{
			object [] args = new object[1]{dictdata};
			Invoke("SetODBCDataSource", args);
		}
	}
}
