/*
 * Wraps one row of the RoleType table as a DBObject backed by a RoleTypeData record in the
 * inherited data field, exposing the role's name, description and permission flags as read-only
 * properties. Constructors can fill every field and mark the object initialised, seed just an id
 * or name and leave it uninitialised, share another RoleType's record, adopt a given record, or
 * build from a database hashtable. The implicit conversion lets a RoleTypeData be used wherever a
 * RoleType is expected.
 */
using System.Collections;

using LanmeFen.DataBase;
using Minonex.WVH;                    // InternalErrorException

namespace Minonex.ResourceManager
{
	public class RoleType : DBObject
	{
		new public RoleTypeData Data
		{
			get { return (RoleTypeData)data; }
		}

		public int Id { get { return (int)Data.id; } }
		public string Name { get { return (string)Data.name; } }
		public string Description { get { return (string)Data.description; } }
		public bool CanRegisterServers { get { return (bool)Data.canRegisterServers; } }
		public bool CanAllocateResources { get { return (bool)Data.canAllocateResources; } }
        public bool HasParent { get { return (bool)Data.hasParent; } }

		//-----------------------------------------------------------------
        // RoleType       

        public RoleType() 
        {
            tableName = selectTableName = "RoleType";
            data = new RoleTypeData();
        }

        public RoleType(int id, string name, string description, bool canRegisterServers, bool canAllocateResources, bool hasParent) : this()
		{
			Data.id = id;
			Data.name = name;
			Data.description = description;
			Data.canAllocateResources = canAllocateResources;
			Data.canRegisterServers = canRegisterServers;
            Data.hasParent = hasParent;

			// Every column was supplied, so the object counts as initialised. The id and name
			// constructors set false instead because their remaining fields are still unset.
			isInit = true;
		}

		public RoleType(int id) : this()
		{
			Data.id = id;
			isInit = false;
		}

		public RoleType(string name) : this()
		{
			Data.name = name;
			isInit = false;
		}

		// copy constructor - shallow copy
		public RoleType(RoleType roleType) : base(roleType)
		{
			data = roleType.Data;
		}

		public RoleType(RoleTypeData roleTypeData) : this()
		{
			// We do not make a copy of roleTypeData, instead we keep a reference
			// to it. This allows classes like AllocData to keep up with any 
			// updates to roleTypeData.

			data = roleTypeData;
			
			checkIsInit();
		}

        public RoleType(Hashtable hash, bool fromDB, bool createSubObjects)
            : base("RoleType", new RoleTypeData(), hash, fromDB)
        {
        }

        public static implicit operator RoleType(RoleTypeData roleTypeData)
        {
            return roleTypeData == null ? null : new RoleType(roleTypeData);
        }
	}
}
