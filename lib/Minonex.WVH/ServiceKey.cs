/*
 * Key of a service in the catalogue: the two overrides return the constants below, so the key
 * names the ServiceID column of the Service table.
 */
using System;

namespace Minonex.WVH
{
	[Serializable]
	public class ServiceKey : Key
	{
		public const string PRIMARY_KEY = "ServiceID";
		/// <summary>
		/// Database, schema and table, in the three-part form SQL Server uses.
		/// </summary>
		public const string TABLE_NAME = "Minonex_WVH_Configuration.dbo.Service";

		public ServiceKey()
		{
		}

		public ServiceKey(int id) : base(id)
		{
		}

		public ServiceKey(Key key) : base(key)
		{
		}

		/// <summary>The key of the service the data describes.</summary>
		public ServiceKey(ServiceData service) : base(service.ServiceID)
		{
		}

		public override string getPrimaryKey()
		{
			return PRIMARY_KEY;
		}

		public override string getTableName()
		{
			return TABLE_NAME;
		}
	}
}
