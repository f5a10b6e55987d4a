/*
 * A key may carry a numeric id, a reseller-and-service pair, or both. Only Equals and GetHashCode
 * read the pair; Key.WhereClause still sees only ID and Name.
 */
using System;

namespace Minonex.WVH
{
	/// <summary>
	/// Identifies a service given to a reseller: the reseller's organization and the service.
	/// </summary>
	[Serializable]
	public class ResellerServiceKey : Key
	{
		public const string PRIMARY_KEY = "ResellerServiceID";
		public const string TABLE_NAME = "Minonex_WVH_Configuration.dbo.ResellerService";

		public OUKey Reseller;
		public int ServiceID;

		public ResellerServiceKey()
		{
		}

		public ResellerServiceKey(int id) : base(id)
		{
		}

		public ResellerServiceKey(Key key) : base(key)
		{
		}

		public ResellerServiceKey(OUKey reseller, int serviceId)
		{
			Reseller = reseller;
			ServiceID = serviceId;
		}

		public override string getPrimaryKey()
		{
			return PRIMARY_KEY;
		}

		public override string getTableName()
		{
			return TABLE_NAME;
		}

		public override bool Equals(object obj)
		{
			ResellerServiceKey other = obj as ResellerServiceKey;
			if (other == null)
				return false;
			// If either key has an id, the two compare by id alone. When both ids are 0 they
			// compare by the pair, and Object.Equals counts two null Resellers as equal.
			if (ID != 0 || other.ID != 0)
				return ID == other.ID;
			return ServiceID == other.ServiceID && Object.Equals(Reseller, other.Reseller);
		}

		public override int GetHashCode()
		{
			// Hashes by ServiceID when ID is 0. This agrees with Equals, because keys that are
			// equal by their pair share a ServiceID.
			return ID != 0 ? ID : ServiceID;
		}
	}
}
