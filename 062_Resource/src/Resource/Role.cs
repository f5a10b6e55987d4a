/*
 * Wraps one RoleData record and keeps it in step with the RoleType and parent Role objects it
 * points to. Setters change the record and set updatePending, while getters fill in a missing id
 * from a held object or build the object from a stored id. GetFromDB loads the row, then resolves
 * the role type through ResourceManager.RoleTypeCache or the database and loads the role's single
 * default pool. Inserting writes the row and then creates that default pool. Deleting loads the
 * role, then removes the pool before the row, and the two check hooks enforce the parent rules and
 * block changes of type or parent.
 */
using System;
using System.Collections;

using LanmeFen.DataBase;
using Minonex.WVH;                            // exceptions

namespace Minonex.ResourceManager
{
    public enum UpdateAction
    {
        Set = -3,
        SubtractOnlyFinite = -2,
        Subtract = -1,
        Update = 0,
        Add = 1
    }

	/// <summary>
	/// Used to create a Role object.  Contains the role data and the role type data.
	/// </summary>
	public class Role : DBUpdateObject
	{
        protected RoleType _roleType;
        protected Role _parentRole;
        protected Pool _defaultPool;

		/// <summary>
		/// Hides the base member by casting the shared data field, so every property below reads
		/// and writes the same RoleData instance.
		/// </summary>
		new public RoleData Data
		{
			get { return (RoleData)data; }
		}

		//-----------------------------------------------------------------
		// ID - (NR) (NU)

		public		int Id		{ get { return (int)Data.id; } }

		//-----------------------------------------------------------------
		// Name

		public		string Name
		{
			get			{ return Data.name; }
			set			{ Data.name = value; updatePending = true; }
		}
		
		//-----------------------------------------------------------------
		// Role Data - Server type specific data

		public		string RoleData
		{
			get			{ return Data.roleData; }
			set			{ Data.roleData = value; updatePending = true; }
		}

		//-----------------------------------------------------------------
		// Role Type - id(NU) and RoleType (NU), and Parent Role (id/NU)

        public int RoleTypeId
		{
			get	{
				// A missing id is filled from the held RoleType, copying both its id and its data,
				// so later reads skip this branch; with neither one present the getter throws
				// NoInfoException.
				if (Data.roleTypeId == null) {
					if (_roleType == null)
						throw new NoInfoException("Role Type");

					Data.roleTypeId = _roleType.Id;
					Data.roleTypeData = _roleType.Data;
				}

                return (int)Data.roleTypeId;
			}
		}

        public RoleType RoleType
		{
			get	{
				// An absent or uninitialized RoleType is rebuilt from the stored roleTypeData,
				// copying roleTypeId into that data first if the data has no id of its own.
				if (_roleType == null || ! _roleType.IsInit) {
                    if (Data.roleTypeData.id == null) {
                        if (Data.roleTypeId == null)
                            throw new NoInfoException("Role Type");

                        Data.roleTypeData.id = Data.roleTypeId;
                    }

					_roleType = new RoleType(Data.roleTypeData);
				}

				return _roleType;
			}
			set {
				_roleType = value;

                if (value != null) {
					Data.roleTypeData = value.Data;
					Data.roleTypeId = value.Id;
				}
				else {
					// Clearing the type also replaces the data with an empty RoleTypeData and
					// marks this role uninitialized, so it must be loaded or set again before use.
					Data.roleTypeId = null;
					Data.roleTypeData = new RoleTypeData();
					isInit = false;
				}

				updatePending = true;
			}
		}

        public int ParentRoleId
		{
			get	{
				if (Data.parentRoleId == null) {
                    // Unlike ParentRole, which returns null, this getter throws
                    // NoParentRoleException when there is neither a stored id nor a held parent.
                    if (_parentRole == null)
                        throw new NoParentRoleException((int)Data.id);

					Data.parentRoleId = _parentRole.Id;
				}

                return (int)Data.parentRoleId;
			}
		}

		public Role ParentRole
		{
			get	{
				if (_parentRole == null || ! _parentRole.IsInit) {
					// With no stored id there is no parent; otherwise the parent is made as a
					// search-only Role holding just its id, not loaded from the database.
					if (Data.parentRoleId == null) 
						return null;

					_parentRole = new Role((int)Data.parentRoleId);
				}

				return _parentRole;
			}
			set {
				_parentRole = value;

				if (value != null) {
					Data.parentRoleId = value.Id; 
				}
				else {
					Data.parentRoleId = null;
				}

				updatePending = true;
			}
		}

		//-----------------------------------------------------------------
		// Default Pool

		public Pool DefaultPool
		{
            get { return _defaultPool; }
		}

		//-----------------------------------------------------------------
		// Constructors

		public Role() 
		{ 
			tableName = "Role";
			selectTableName = "Role_View";
			
			data = new RoleData(); 
		}

        /// <summary>
        /// A null roleType is rejected before any field is written; a successful call leaves the
        /// role initialized and pending a write.
        /// </summary>
        public Role(int id, string name, string roleData, RoleType roleType, Role parentRole) : this()
		{
            // roleType must be initialized - we use it in the setting
            if (roleType == null)
                throw new RoleNotInstantiatableException(name, id, "RoleType object must be initialized.");

			Data.id = id;
			Data.name = name;
			Data.roleData = roleData;
			Data.roleTypeId = roleType.Id;
			Data.roleTypeData = roleType.Data;
			_roleType = roleType;

			if (parentRole != null) {
                Data.parentRoleId = parentRole.Id;
                _parentRole = parentRole;
            }
            else {
                Data.parentRoleId = null;
				_parentRole = null;
			}

			isInit = true;
			updatePending = true;
		}

		public Role(int id, string name, string roleData, RoleType roleType) : this()
		{
            // roleType must be initialized - we use it in the setting
            if (roleType == null)
                throw new RoleNotInstantiatableException(name, id, "RoleType object must be initialized.");

			Data.id = id;
			Data.name = name;
			Data.roleData = roleData;
			Data.roleTypeId = roleType.Id;
			Data.roleTypeData = roleType.Data;
			_roleType = roleType;
			_parentRole = null;

			isInit = true;
			updatePending = true;
		}

		// searching
		public Role(int id) : this()
		{
			// Search constructors set only the lookup key, leaving the role uninitialized and with
			// no pending update until GetFromDB fills it.
			Data.id = id;
			isInit = false;
			updatePending = false;
		}

		public Role(string name) : this()
		{
			Data.name = name;
			isInit = false;
			updatePending = false;
		}
		
		// copy constructor - shallow copy
		public Role(Role role) : base(role)
		{
			// Shallow: both objects share one RoleData and the same sub-objects, so a change
			// through either is seen by both.
			data = role.Data;
			_roleType = role._roleType;
			_parentRole = role._parentRole;
		}

        public Role(Hashtable hash, bool fromDB, bool createSubObjects)
            : base("Role", "Role_View", new RoleData(), hash, fromDB)
		{
            // The RoleTypeId getter can throw NoInfoException when the row gives no type id; only
            // FromHashtableException is caught, and it leaves the type unset.
            if (createSubObjects) {
                try {
					_roleType = (RoleType)ResourceManager.RoleTypeCache[RoleTypeId];
                    Data.roleTypeData = _roleType.Data;
                }
				catch (FromHashtableException) {
                    _roleType = null;
                }
            }
		}

		public Role(RoleData roleData) : this()
		{
			// We do not make a copy of roleData, instead we keep a reference
			// to it. This allows classes like AllocData to keep up with any 
			// updates to roleData.

            data = roleData;

            // The RoleType wraps the nested roleTypeData, and any parent is a search-only Role
            // built from parentRoleId.
            _roleType = new RoleType(roleData.roleTypeData);

            if (roleData.parentRoleId != null)
                _parentRole = new Role((int)roleData.parentRoleId);
        }

        public static implicit operator Role(RoleData roleData)
        {
            // Null maps to null; otherwise the role wraps the given data by reference.
            return roleData == null ? null : new Role(roleData);
        }

        protected override void checkStructure(DBManager dbconn)
        {
            // Missing ids are filled by loading the held objects first, so the HasParent checks
            // below see final values. Example: a RoleType with HasParent true and parentRoleId
            // still null after this step throws.
            if (Data.roleTypeId == null) {
                _roleType.GetFromDB(dbconn);
                Data.roleTypeData = _roleType.Data;
                Data.roleTypeId = _roleType.Id;
            }

            if (Data.parentRoleId == null && _parentRole != null) {
                _parentRole.GetFromDB(dbconn);
                Data.parentRoleId = _parentRole.Id;
            }

            // just some sanity checks, let's make sure that when we
            // create roles, there are parentIds where there should
            // be, and no parentIds where there shouldn't be

            if (! _roleType.HasParent && Data.parentRoleId != null)
                throw new RoleNotInstantiatableException(Data.name, (int)Data.id, "This RoleType cannot have parent roles.");

            if (_roleType.HasParent && Data.parentRoleId == null)
                throw new RoleNotInstantiatableException(Data.name, (int)Data.id, "This RoleType must have parent roles.");
        }

        private int? parentRoleIdOrNull()
        {
            // Returns null only when there is neither an id nor a parent object; otherwise
            // ParentRoleId may fill the id from the object.
            if (Data.parentRoleId == null && _parentRole == null)
                return null;

            return ParentRoleId;
        }

        protected override void checkUpdates(DBUpdateObject dbData)
        {
            Role r = (Role)dbData;

            // Compares this role with the stored copy; for example a stored parent id 5 against
            // null here, or differing type ids, throws.
            if (parentRoleIdOrNull() != r.parentRoleIdOrNull() || RoleTypeId != r.RoleTypeId)
                throw new RMInvalidOperationException("Can't change Role Type or Parent Role");
        }

		public override Hashtable GetFromDB(DBManager dbconn)
		{
            // The base call gives back the row, or null when none is returned; the branch below
            // chooses between the cache lookup and a direct load of the role type.
            Hashtable row = base.GetFromDB(dbconn);

			if (_roleType == null || ! _roleType.IsInit) {
				if (row != null) {
					_roleType = (RoleType)ResourceManager.RoleTypeCache[RoleTypeId];
                    Data.roleTypeData = _roleType.Data;
				}
				else {
					// With no row, the type is loaded by the id already in the data, and the
					// loaded data is linked back so role and type share one RoleTypeData.
					Data.roleTypeData.id = Data.roleTypeId;

					if (_roleType == null)
						_roleType = new RoleType(Data.roleTypeData);
					
					_roleType.GetFromDB(dbconn);

					Data.roleTypeData = _roleType.Data;  // link roleType to role
				}
			}
			
			if (_parentRole == null || ! _parentRole.IsInit) {
				// A parent is created only when none is held; an existing uninitialized parent is
				// kept and is not loaded here.
				if (Data.parentRoleId != null && _parentRole == null) {
					_parentRole = new Role((int)Data.parentRoleId);
				}
			}

			SearchObject defaultPoolSearch = new SearchObject();
			defaultPoolSearch.AddComparison(new Comparison("PoolIsDefault", 1));
			defaultPoolSearch.AddComparison(new Comparison("RoleId", CompareType.Equal, Id));
			PoolCollection pc = new PoolCollection(defaultPoolSearch);
			pc.GetFromDB(dbconn);

			// Exactly one default pool is required; both zero and two matches throw
			// InternalErrorException.
			if (pc.Pools.Length != 1)
				throw new InternalErrorException("Role has less than or more than 1 default pool");

			_defaultPool = pc.Pools[0];

			return row;
		}

		public override int InsertInDBAndReturnId(DBManager dbconn)
		{
			// The role row is written first so the default pool can refer to this role; the pool
			// is then inserted through the same connection.
			int roleId = base.InsertInDBAndReturnId(dbconn);

			_defaultPool = new Pool();
			_defaultPool.Name = "Base Pool";
			_defaultPool.IsDefault = true;
			_defaultPool.Role = this;
			_defaultPool.WarningLevel = 80.0;
			_defaultPool.InsertInDBAndReturnId(dbconn);

			return roleId;
		}

		public override void DeleteFromDB(DBManager dbconn)
		{
			// Loading first fills _defaultPool, and it throws if there is not exactly one; the
			// pool is deleted before the role row.
			GetFromDB(dbconn);

			_defaultPool.DeleteFromDB(dbconn, true);
            base.DeleteFromDB(dbconn, ToPrimaryKeyDict(false));
		}

		public RoleCollection GetChildRoles(DBManager dbconn) 
		{
			// Loads the role first so that Id is taken from the database copy before it is used in
			// the search.
			GetFromDB(dbconn);

			SearchObject so = new SearchObject();
			so.AddComparison(new Comparison("ParentId", CompareType.Equal, Id));

			RoleCollection rc = new RoleCollection(so);
			rc.GetFromDB(dbconn);

			return rc;
		}

		public PoolCollection GetPools(DBManager dbconn, SearchObject so)
		{
			GetFromDB(dbconn);

			// A caller's SearchObject is changed in place, so reusing it adds another RoleId
			// comparison each call.
			if (so == null)
				so = new SearchObject();

			so.AddComparison(new Comparison("RoleId", CompareType.Equal, Id));
			PoolCollection pc = new PoolCollection(so);
			pc.GetFromDB(dbconn, true);

			return pc;
		}

		public ResourceCollection GetResources(DBManager dbconn, SearchObject so, 
											   bool nonAllocatedOnly, bool nonDelegatedOnly)
		{
			// Unlike GetPools this does not load the role, so Data.id must already be set for the
			// Id cast to succeed.
			if (so == null)
				so = new SearchObject();

			so.AddComparison(new Comparison("RoleId", CompareType.Equal, Id));
			
            // The optional filters keep only resources with NumAllocations equal to 0 and,
            // separately, those with a null ChildId.
            if (nonAllocatedOnly)
				so.AddComparison(new Comparison("NumAllocations", CompareType.Equal, 0));
				
			if (nonDelegatedOnly)
				so.AddComparison(new Comparison("ChildId", CompareType.Equal, null));

			ResourceCollection rc = new ResourceCollection(so);
			rc.GetFromDB(dbconn, true);

			return rc;
		}
	}	
}
