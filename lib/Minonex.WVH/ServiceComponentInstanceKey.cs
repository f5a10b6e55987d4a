/*
 * Keys a ServiceComponentInstance row by id alone. The copy constructor accepts any Key subclass
 * and takes over its ID and Name, so a copied key's number is then read against this table's
 * column.
 */
using System;

namespace Minonex.WVH
{
	[Serializable]
	public class ServiceComponentInstanceKey : Key
	{
		public const string PRIMARY_KEY = "ServiceComponentInstanceID";
		public const string TABLE_NAME = "Minonex_WVH_Configuration.dbo.ServiceComponentInstance";

		public ServiceComponentInstanceKey()
		{
		}

		public ServiceComponentInstanceKey(int id) : base(id)
		{
		}

		public ServiceComponentInstanceKey(Key key) : base(key)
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
