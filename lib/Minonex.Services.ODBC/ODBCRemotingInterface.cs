using System.Collections;

namespace Minonex.Services.ODBC
{
	/// <summary>
	/// The ODBC server's remote face (ODBCBackendServer, URI "ODBC"): the system data sources
	/// of the machine, added, changed, read and removed by name.
	/// </summary>
	public interface ODBCRemotingInterface
	{
		void AddDataSource(string dsnname, Hashtable dsnproperties);
		void RemoveDataSource(string dsnname, string dsntype);
		void RemoveAllDataSource(Hashtable dsnlist);
		void SetDataSourceProperties(string dsnname, Hashtable dsnproperties);
		Hashtable GetDataSourceProperties(string dsnname, string dsntype);
	}
}
