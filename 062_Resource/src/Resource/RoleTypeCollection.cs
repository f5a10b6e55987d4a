/*
 * Read-only collection of RoleType objects from the RoleType table, filled either from given
 * instances or through a search.
 */
using System.Collections;

using LanmeFen.DataBase;

namespace Minonex.ResourceManager
{
	public class RoleTypeCollection : DBReadOnlyCollection
	{
		public RoleType[] RoleTypes
		{
			get	{
				if (IsInit)
					return (RoleType[])eleArray.ToArray(typeof(RoleType));

				return null;
			}
		}

		/// <summary>
		/// Collects each element's Data reference into an array sized to the element count. Before
		/// initialisation it returns null rather than an empty array.
		/// </summary>
		public RoleTypeData[] RoleTypeDatas {
			get {
				if (IsInit) {
					int n = eleArray.Count;
					RoleTypeData[] rtds = new RoleTypeData[n];
					
					int i = 0;
					foreach (RoleType rt in eleArray)
						rtds[i++] = rt.Data;

					return rtds;
				}

				return null;
			}
		}

		public RoleTypeCollection()
		{
			selectTableName = "RoleType";
			containedType = typeof(RoleType);
		}

		public RoleTypeCollection(params RoleType[] roleTypes) : this()
		{
			eleArray = new ArrayList();

			foreach (RoleType rt in roleTypes)
				eleArray.Add(rt);
		}

		public RoleTypeCollection(SearchObject so) : this()
		{
			search = so;
		}
	}
}
