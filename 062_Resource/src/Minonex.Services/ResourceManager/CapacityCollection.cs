/*
 * Configures a database-backed collection of Capacity items and offers three read-only views of
 * its element list: the items themselves, their Data values, and a CapacityDataList that pairs
 * those values with Count. The first two views return null until the base reports IsInit, so the
 * third then carries null items.
 */
using System.Collections;

using System.Linq;

using LanmeFen.DataBase;

namespace Minonex.ResourceManager
{
    public class CapacityCollection : DBObjectCollection
    {
        public Capacity[] Capacities
        {
            get
            {
                if (IsInit)
                {
                    // ArrayList.ToArray(Type) copies the elements into a new typed array and
                    // throws InvalidCastException if any element is not a Capacity.
                    return (Capacity[])(eleArray.ToArray(typeof(Capacity)));
                }

                return null;
            }            
        }

        public CapacityData[] CapacityDatas
        {
            get
            {
                if (IsInit)
                {
                    int length = eleArray.Count;
                    CapacityData[] datas = new CapacityData[length];
                    
                    int index = 0;
                    foreach (Capacity c in eleArray)
                    {
                        datas[index++] = c.Data;
                    }

                    return datas;
                }

                return null;
            }
        }

        public CapacityDataList CapacityDataList
        {
            get
            {
                CapacityDataList list = new CapacityDataList();
                // Before initialization, items is null while totalCount still takes Count from the
                // base.
                list.items = CapacityDatas;
                list.totalCount = Count;

                return list;
            }
        }

        #region ë†å
        /// <summary>
        /// Every other constructor chains here first, so the table names and contained type are set
        /// before its own body runs.
        /// </summary>
        public CapacityCollection()
        {
            selectTableName = "Capacity_View";
            editTableName = "Capacity";
            containedType = typeof(Capacity);
        }

        public CapacityCollection
            (params Capacity[] capacities)
            : this()
        {
            eleArray = new ArrayList();
            foreach (Capacity c in capacities)
            {
                eleArray.Add(c);
            }
        }

        public CapacityCollection
            (params int[] capacityIds)
            : this()
        {
            eleArray = new ArrayList();
        }

        public CapacityCollection(SearchObject so)
            : this()
        {
            search = so;
        }
        #endregion ë†å
    }
}
