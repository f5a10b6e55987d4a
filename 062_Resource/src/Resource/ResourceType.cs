/*
 * Wraps one row of the ResourceType table as a DBObject whose fields live in a ResourceTypeData
 * record held in the inherited data field. The typed Data property and the read-only accessors all
 * read through that record. Constructors fill every field and mark the object initialised, seed
 * only an id or a name and leave it uninitialised, or adopt an existing record or a database
 * hashtable.
 */
using System.Collections;

using LanmeFen.DataBase;
using Minonex.WVH;                    // InternalErrorException

namespace Minonex.ResourceManager
{
	public class ResourceType : DBObject
	{
		new public ResourceTypeData Data
		{
			get { return (ResourceTypeData)data; }
		}
	    public int Id { get { return (int)Data.id; } }
		public string Name { get { return Data.name; } }
		public bool IsDelegatable { get { return (bool)Data.isDelegatable; } }
        public bool IsSystem { get { return (bool)Data.isSystem; } }

		//-----------------------------------------------------------------
        // ResourceType

        public ResourceType()
        {
            tableName = selectTableName = "ResourceType";
            data = new ResourceTypeData();
        }

        public ResourceType(int id, string name, bool isDelegatable, bool isSystem) : this()
        {
            Data.id = id;
            Data.name = name;
            Data.isDelegatable = isDelegatable;
            Data.isSystem = isSystem;

            isInit = true;
        }

        public ResourceType(int id) : this()
        {
            Data.id = id;
            isInit = false;
        }

        public ResourceType(string name) : this()
        {
            Data.name = name;
            isInit = false;
        }

        public ResourceType(ResourceType resourceType) : base(resourceType)
        {
            // The copy shares the same ResourceTypeData instance as the source, so later changes
            // made through either object show up in both.
            data = resourceType.Data;
        }

        public ResourceType(ResourceTypeData resTypeData) : this()
		{
            // We do not make a copy of resTypeData, instead we keep a reference
            // to it. This allows classes like AllocData to keep up with any 
            // updates to resTypeData.

            data = resTypeData;
			
			// This runs after data is replaced, so it examines the supplied record rather than the
			// empty one created by this().
			checkIsInit();
		}

        public ResourceType(Hashtable hash, bool fromDB, bool createSubObjects)
            : base("ResourceType", new ResourceTypeData(), hash, fromDB)
        {
        }

        public static implicit operator ResourceType(ResourceTypeData resourceTypeData)
        {
            return resourceTypeData == null ? null : new ResourceType(resourceTypeData);
        }
	}
}
