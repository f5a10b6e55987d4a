/*
 * Exposes data source management to remoting clients, sending each request to the Access or SQL
 * manager chosen by a type string. Add and set requests read the type from the property table's
 * Type entry, while remove and get requests take it as an argument. Each call builds a fresh
 * manager and runs the named method on it through reflection.
 */
using System;
using System.Runtime.Remoting;
using System.Reflection;
using System.Collections;
using Minonex.Services.ODBC;

namespace Minonex.Services.ODBC.backend
{	
	public class ODBCBackendServer : MarshalByRefObject, ODBCRemotingInterface
	{

		public void AddDataSource(string dsnname,Hashtable dsnproperties)
		{
            object[] arguments = new object[] {dsnname, dsnproperties};
            _InvokeMethod(_GetDSNType(dsnproperties), "AddDSN", arguments);
		}

		public void RemoveDataSource(string dsnname,string dsntype)
		{
            object[] arguments = new object[] {dsnname};
            _InvokeMethod(dsntype, "RemoveDSN", arguments);
		}

		/// <summary>
		/// Each entry maps a source name to its type string. Removal stops at the first failure,
		/// and any sources already removed stay removed.
		/// </summary>
		public void RemoveAllDataSource(Hashtable dsnlist)
		{
			foreach (DictionaryEntry dsn in dsnlist)
			{
                RemoveDataSource((string)dsn.Key, (string)dsn.Value);
            }
		}
		
		public void SetDataSourceProperties(string dsnname,Hashtable dsnproperties)
		{
            object[] arguments = new object[] {dsnname, dsnproperties};
            _InvokeMethod(_GetDSNType(dsnproperties), "SetDSNProperties", arguments);
		}

		public Hashtable GetDataSourceProperties(string dsnname, string dsntype)
		{
            object[] arguments = new object[] {dsnname};
            return (Hashtable)_InvokeMethod(dsntype, "GetDSNProperties", arguments);
        }

        private object _InvokeMethod (string dsntype, string method, object[] args)
        {
            ManageDSN managedsn = null;
            Type dbtype = null;
            // Matching ignores case, so "Access" and "SQL" both work. A null type, such as from a
            // table with no Type entry, throws here before any registry access.
            switch (dsntype.ToLower ())
            {
                case "access":
                    dbtype = typeof (ManageAccessDSN);
                    managedsn = Activator.CreateInstance (typeof (ManageAccessDSN))
                        as ManageAccessDSN;
                    break;
                case "sql":
                    dbtype = typeof (ManageSQLDSN);
                    managedsn = Activator.CreateInstance (typeof (ManageSQLDSN))
                        as ManageSQLDSN;
                    break;
                default:
                    throw new Exception (string.Format (
                        "Data source type {0} is not supported"
                        , dsntype.ToLower ()));
            }
            try
            {
                return dbtype.InvokeMember (method
                    , BindingFlags.InvokeMethod
                      | BindingFlags.Public
                      |BindingFlags.Instance
                    , null, managedsn, args);
            }
            catch (TargetInvocationException e)
            {
                // Rethrows the manager's own exception, so clients see messages such as the
                // duplicate-name error instead of the reflection wrapper.
                throw e.InnerException;
            }
        }

        private string _GetDSNType(Hashtable dsnproperties)
        {
            return (string) dsnproperties["Type"];
        }
	}
}
