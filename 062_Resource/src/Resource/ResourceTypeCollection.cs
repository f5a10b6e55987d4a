/*
 * Holds ResourceType objects from the ResourceType table, built from given instances or filled
 * through a search. It exposes them as typed arrays only once the collection is initialised.
 */
using System.Collections;

using LanmeFen.DataBase;

namespace Minonex.ResourceManager
{
	public class ResourceTypeCollection : DBReadOnlyCollection
	{
		public ResourceType[] ResourceTypes
		{
			get	{
				if (IsInit)
					return (ResourceType[])eleArray.ToArray(typeof(ResourceType));

				return null;
			}
		}
		/// <summary>
		/// Returns the elements' own data records rather than copies, so editing an entry changes
		/// the matching ResourceType. Like ResourceTypes, it yields null rather than an empty array
		/// before initialisation.
		/// </summary>
		public ResourceTypeData[] ResourceTypeDatas {
			get {
				if (IsInit) {
					int n = eleArray.Count;
					ResourceTypeData[] rtds = new ResourceTypeData[n];
					
					int i = 0;
					foreach (ResourceType rt in eleArray)
						rtds[i++] = rt.Data;

					return rtds;
				}

				return null;
			}
		}

		public ResourceTypeCollection()
		{
			selectTableName = "ResourceType";
			containedType = typeof(ResourceType);
		}

		public ResourceTypeCollection(params ResourceType[] resourceTypes) : this()
		{
			eleArray = new ArrayList();

			foreach (ResourceType rt in resourceTypes)
				eleArray.Add(rt);
		}

		public ResourceTypeCollection(SearchObject so) : this()
		{
			search = so;
		}
	}
}
