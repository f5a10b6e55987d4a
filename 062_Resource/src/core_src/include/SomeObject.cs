using System;
using System.Collections;
using LanmeFen.DataBase;

#region Namespace Minonex.ResourceManager
namespace Minonex.ResourceManager
{
	#region Class Pool
	/// <summary>
	/// A resource pool owned by a role, stored in the database.
	/// </summary>
	/// 
	public class Pool : DBUpdateObject
	{
		// the subobject pointers
		protected Role role = null;

		#region Data Fields

		/// <summary>
		/// A data structure which contains all the internal data of the Pool class
		/// </summary>
		public PoolData Data
		{
			get
			{
				return (PoolData) data;
			}
		}

		/// <summary>
		/// ID is an int which can uniquely identify pool
		/// </summary>
		public int Id
		{
			get
			{
				return (int) Data.id;
			}
		}

		/// <summary>
		/// Name is a string which can be used to uniquely identify the pool
		/// </summary>
		public string Name
		{
			get
			{
				return Data.name;
			}
			set
			{
				Data.name = value;
				updatePending = true;
			}
		}

		/// <summary>
		/// Descrption of the pool
		/// </summary>
		public string Description
		{
			get
			{
				return Data.description;
			}
			set
			{
				Data.description = value;
				updatePending = true;
			}
		}

		/// <summary>
		/// Is this a default pool for the role?
		/// </summary>
		public bool IsDefault
		{
			get
			{
				return (bool) Data.isDefault;
			}
			set
			{
				Data.isDefault = value;
				updatePending = true;
			}
		}

		/// <summary>
		/// The percentage at which the server generates warnings to the admin. Warning field
		/// </summary>
		public double WarningLevel
		{
			get
			{
				return (double) Data.warningLevel;
			}
			set
			{
				if ((value > 100) || (value < 0))
				{
					throw new Minonex.WVH.QuotaValueOutOfRangeException("WarningLevel has to be between 0 and 100", value);
				}
				Data.warningLevel = value;
				updatePending = true;
			}
		}

		/// <summary>
		/// The roleId which is used to looked up for a pool. foreign key
		/// </summary>
		public int RoleId
		{
			get
			{
				if (Data.roleId == null)
				{
					if (role == null)
					{
						throw new Minonex.WVH.NoInfoException("Role");
					}
					Data.roleId = role.Id;
					Data.roleData = role.Data;
				}
				return (int) Data.roleId;
			}
		}

		/// <summary>
		/// One pool will have only one roleId where as roleId will map to multiple pools
		/// </summary>
		public Role Role
		{
			get
			{
				if (this.role == null || !role.IsInit)
				{
					if (Data.roleData.id == null)
					{
						if (Data.roleId == null)
						{
							throw new Minonex.WVH.NoInfoException("Role");
						}
						Data.roleData.id = Data.roleId;
					}
					role = new Role(Data.roleData);
				}
				return role;
			}
			set
			{
				role = value;
				if (value != null)
				{
					Data.roleId = value.Id;
					Data.roleData = value.Data;
				}
				else
				{
					Data.roleId = null;
					Data.roleData = new RoleData();
					isInit = false;
				}
				updatePending = true;
			}
		}

	#endregion

		#region Constructors
		/// <summary>
		/// This is the default constructor for the object
		/// </summary>
		public Pool() : base()
		{
			tableName = "Pool";
			selectTableName = "Pool_View";
			data = new PoolData();
		}

		/// <summary>
		/// Construct a Pool object, all information is specified
		/// </summary>
		/// <param name="id">Pool id</param>
		/// <param name="name">name</param>
		/// <param name="description">description</param>
		/// <param name="isDefault">if this is default pool</param>
		/// <param name="warningLevel">at what percentage to warn</param>
		/// <param name="role">associated role</param>
		public Pool(int id, string name, string description, bool isDefault, float warningLevel, Role role): this()
		{
			if (role == null)
			{
				throw new Minonex.WVH.NotInitializedException("Role");
			}
			Data.id = id;
			Data.name = name;
			Data.description = description;
			Data.isDefault = isDefault;
			Data.warningLevel = warningLevel;
			Data.roleId = role.Id;
			Data.roleData = role.Data;
			this.role = role;

			isInit = true;
			updatePending = true;
		}

		/// <summary>
		/// Copy constructor for Pool object
		/// </summary>
		/// <param name="pool">the object to be copied. Since this is a shallow copy</param>
		public Pool(Pool pool) : base(pool)
		{
			data = pool.Data;
			role = pool.role;
		}

		/// <summary>
		/// Construct an Pool object with only id specified
		/// </summary>
		/// <param name="id">the id of the Pool</param>
		public Pool(int id) : this()
		{
			Data.id = id;
			isInit = false;
			updatePending = false;
		}

		/// <summary>
		/// Construct an Pool object with name and role
		/// </summary>
		/// <param name="name">name of the Pool</param>
		/// <param name="role">the Role</param>
		public Pool(string name, Role role) : this()
		{
			Data.name = name;
			if (role != null)
			{
				Data.roleId = role.Id;
				Data.roleData = role.Data;
			}
			this.role = role;
			isInit = false;
			updatePending = false;
		}

		/// <summary>
		/// Construct a Pool object from hastable
		/// </summary>
		/// <param name="hash">hasttable containing the information about object</param>
		/// <param name="fromDB">this param specifies that hashtable has been selected from db,
		/// it would look for the fields with the table name ahead of filed name delimited by "_"
		/// </param>
		/// <param name="createSubObjects">if to create the subobjects</param>
		public Pool(Hashtable hash, bool fromDB, bool createSubObjects)
			: base("Pool", "Pool_View", new PoolData(), hash, fromDB)
		{
			if (createSubObjects)
			{
				try
				{
					role = new Role(hash, fromDB, true);
					Data.roleData = role.Data;
				}
				catch (Minonex.WVH.FromHashtableException)
				{
					role = null;
				}
			}

		}
		public Pool(PoolData poolData) : this()
		{
			data = poolData;
			role = new Role(poolData.roleData);
			checkIsInit();
		}

		public static implicit operator Pool (PoolData poolData)
		{
			if (poolData == null)
			{
				return null;
			}
			else
			{
				return new Pool(poolData);
			}
		}
		#endregion

		#region Overloaded methods

		/// <summary>
		/// Make sure that an object can be initialized from internal state
		/// </summary>
		/// <param name="dbconn">An initialized database conenction</param>
		protected override void checkStructure(DBManager dbconn)
		{
			if (Data.roleId == null)
			{
				role.GetFromDB(dbconn);
				Data.roleId = role.Id;
			}
		}

		/// <summary>
		/// Make Sure that the constant fields haven't changed
		/// </summary>
		/// <param name="dbData">Current data from the database</param>
		protected override void checkUpdates(DBUpdateObject dbData)
		{
			Pool dbPool = (Pool) dbData;
			// role can't be changed from the client side
			if (RoleId != dbPool.RoleId)
			{
				throw new Minonex.WVH.RMInvalidOperationException("Can't change Role for a Pool");
			}
		}

		/// <summary>
		/// GetFromDB
		/// This method selects database information from the database
		/// and sets the corresponding fields
		/// </summary>
		/// <param name="dbconn">A constructed dbconn object</param>
		/// <returns>A hashtable which contains all the information got from database</returns>
		public override Hashtable GetFromDB(DBManager dbconn)
		{
			Hashtable hash = base.GetFromDB(dbconn);
			if (role == null || !role.IsInit)
			{
				if (hash != null)
				{
					// we got the information from the view. we can create
					// the childs now
					role = new Role(hash, true, true);
					Data.roleData = role.Data;
				}
				else
				{
					// we have to get it from the database. we will
					// get it from the database.
					Data.roleData.id = Data.roleId;
					if (role == null)
					{
						role = new Role(Data.roleData);
					}
					role.GetFromDB(dbconn);
					Data.roleData = role.Data;
				}
			}
			return hash;
		}

		/// <summary>
		/// InsertInDB
		/// insert self into the database
		/// </summary>
		/// <param name="dbconn">An initialized database connection</param>
		/// <returns>Inserted id</returns>
		public override int InsertInDBAndReturnId(DBManager dbconn)
		{
			return base.InsertInDBAndReturnId(dbconn);
		}

		/// <summary>
		/// Delete the object from the database
		/// </summary>
		/// <param name="dbconn">An Initialized database connection</param>
		public override void DeleteFromDB(DBManager dbconn)
		{
			DeleteFromDB(dbconn, false);
		}

		/// <summary>
		/// Delete the object from the database. Allows deletion of default pool too.
		/// </summary>
		/// <param name="dbconn">An Initialized database connection</param>
		public void DeleteFromDB(DBManager dbconn, bool allowDefault)
		{
			if (!allowDefault)
			{
				GetFromDB(dbconn);
				if (this.IsDefault)
				{
					throw new Minonex.WVH.PoolNotRemovableException(Name, "Default Pool for the role cannot be deleted.");
				}
			}
			base.DeleteFromDB(dbconn);
		}
		#endregion

		#region Relationship Retrieval methods

		/// <summary>
		/// Retrieves object info related to this object
		/// </summary>
		/// <param name="dbconn">an initialized database connection</param>
		public ResourceCollection GetResources(DBManager dbconn, SearchObject so, bool nonAllocatedOnly, bool nonDelegatedOnly)
		{
			if (so == null)
			{
				so = new SearchObject();
			}
			so.AddComparison(new Comparison("PoolId", CompareType.Equals, Id));

			// check for non allocated only, and non delegated only.
			if (nonAllocatedOnly)
			{
				so.AddComparison(new Comparison("NumAllocations", CompareType.Equals, 0));
			}
			if (nonDelegatedOnly)
			{
				so.AddComparison(new Comparison("ChildId", CompareType.Equals, null));
			}
			ResourceCollection rc = new ResourceCollection(so);
			rc.GetFromDB(dbconn, true);
			return rc;
		}

		/// <summary>
		/// Retrieve added capacities to this parent of this pool
		/// </summary>
		/// <param name="dbconn">Initialized dbconnection</param>
		/// <param name="so">search object on top of which restrictions might be added</param>
		public CapacityCollection GetAddedCapacities(DBManager dbconn, SearchObject so)
		{
			if (so == null)
			{
				so = new SearchObject();
			}
			so.AddComparison(new Comparison("PoolId", CompareType.Equals, Id));
			CapacityCollection capacityColl = new CapacityCollection(so);
			capacityColl.GetFromDB(dbconn, true);
			return capacityColl;
		}

		/// <summary>
		/// Retreive capacities debited against this pool
		/// </summary>
		/// <param name="dbconn">Initialized dbconnection</param>
		/// <param name="so">Search object on top of which restriction might be used</param>
		public CapacityCollection GetUsedCapacities(DBManager dbconn, SearchObject so)
		{
			if (so == null)
			{
				so = new SearchObject();
			}
			so.AddComparison(new Comparison("CapacityDebitPoolId", CompareType.Equals, Id));
			CapacityCollection capacityColl = new CapacityCollection(so);
			capacityColl.GetFromDB(dbconn, true);
			return capacityColl;
		}


		/// <summary>
		/// Get all the quotas associated with the pool
		/// </summary>
		/// <param name="dbconn">Initialized dbConnection</param>
		/// <returns>QuotaCollection object</returns>
		public QuotaCollection GetPoolQuotas(DBManager dbconn)
		{
			return GetPoolQuotas(dbconn, null, false);
		}

		/// <summary>
		/// Get all the quotas associated with the pool, where the parent is srcPool
		/// </summary>
		/// <param name="dbconn">Initialized dbConnection</param>
		/// <returns>QuotaCollection object</returns>
		public QuotaCollection GetPoolQuotas(DBManager dbconn, Pool srcPool)
		{
			return GetPoolQuotas(dbconn, srcPool, false);
		}

		/// <summary>
		/// Get all the quotas associated with the pool, where the parent is srcPool
		/// </summary>
		/// <param name="dbconn">Initialized dbConnection</param>
		/// <param name="getSystem">Only system pools or only delelatable pools</param>
		/// <returns>QuotaCollection object</returns>
		public QuotaCollection GetPoolQuotas(DBManager dbconn, Pool srcPool, bool getSystem)
		{
			GetFromDB(dbconn);
			Role.GetFromDB(dbconn);
			QuotaCollection quotaColl = new QuotaCollection(new Quota[]{});

			SearchObject so = new SearchObject();
			SearchObject so1 = new SearchObject();
			SearchObject so2 = new SearchObject();
			if (getSystem)
			{
				so.AddComparison("QuotaGroupId","5F671E64-B612-42a2-B573-76C96A0D45A1");
				so1.AddComparison("QuotaGroupId","5F671E64-B612-42a2-B573-76C96A0D45A1");
				so2.AddComparison("QuotaGroupId","5F671E64-B612-42a2-B573-76C96A0D45A1");
			}
			else
			{
				so.AddComparison(new Comparison("QuotaGroupId", CompareType.NotEquals, "5F671E64-B612-42a2-B573-76C96A0D45A1"));
				so1.AddComparison(new Comparison("QuotaGroupId", CompareType.NotEquals, "5F671E64-B612-42a2-B573-76C96A0D45A1"));
				so2.AddComparison(new Comparison("QuotaGroupId", CompareType.NotEquals, "5F671E64-B612-42a2-B573-76C96A0D45A1"));
			}
			
			//Initialize the SearchObject for getting the child quotas. To do sum etc.
			string[] groupStr =  new string[] {"QuotaGroupId", "QuotaTypeId"};
			so1.SetGroupBy(groupStr);
			so2.SetGroupBy(groupStr);

			if (srcPool != null)
			{
				srcPool.GetFromDB(dbconn);
				so.AddComparison("ParentPoolId", srcPool.Id);
				so1.AddComparison("CapacityDebitPoolId", srcPool.Id);
			}

			//Get all the pool quotas, which have the resources delegated to us.
			Resource[] parentResources = GetResources(dbconn, so, false, true).Resources;
			foreach (Resource resource in parentResources)
			{
				QuotaCollection parentQuotaColl = resource.GetQuotas(dbconn, false);
				if (parentQuotaColl.IsDefined)
					quotaColl.AddQuotaList(parentQuotaColl.Quotas, true, false);
			}

			object[] colArr = new object[]
				{
					new DBManager.DBVar("0 as Id"),
					"QuotaGroupId", 
					"QuotaTypeId",
					new DBManager.DBVar("Sum(QuotaLimit) AS QuotaLimit"), 
					new DBManager.DBVar("Min(QuotaIsFinite) AS QuotaIsFinite"),
					new DBManager.DBVar("Sum(QuotaUsage) AS QuotaUsage"),

					new DBManager.DBVar("Min(QuotaTypeName) AS QuotaTypeName"),
					new DBManager.DBVar("Min(QuotaTypeUnits) AS QuotaTypeUnits"),
					new DBManager.DBVar("Min(QuotaTypeDescription) AS QuotaTypeDescription"),
					new DBManager.DBVar("Min(QuotaTypeResourceTypeId) AS QuotaTypeResourceTypeId"),

					new DBManager.DBVar("Min(QuotaGroupName) AS QuotaGroupName"),
					new DBManager.DBVar("Min(QuotaGroupDescription) AS QuotaGroupDescription"),
					new DBManager.DBVar("0 as QuotaGroupAllowOversell"),

					new DBManager.DBVar("Min(ResourceTypeId) as ResourceTypeId"), 
					new DBManager.DBVar("Min(ResourceTypeName) as ResourceTypeName"),
					new DBManager.DBVar("1 as ResourceTypeIsDelegatable"),
					new DBManager.DBVar("0 as ResourceTypeIsSystem"),

					new DBManager.DBVar("Min(QuotaAllocated) AS QuotaAllocated")
				};

			if (Role.RoleType.HasParent)
			{
				so1.AddComparison("CapacityPoolId", Id);

				DBManager.HashSelect childResourceSql = new DBManager.HashSelect(RMDBConstants.RM_TABLE_PREFIX+"CapacityQuota_View", colArr, so1);

				dbconn.ExecuteBatch(childResourceSql);
				QuotaCollection childQuotaColl = new QuotaCollection(childResourceSql.result);
				quotaColl.AddQuotaList(childQuotaColl.Quotas, true, false);
			}

			if (srcPool == null)
			{
				so2.AddComparison("CapacityDebitPoolId", Id);

				DBManager.HashSelect childResourceSql = new DBManager.HashSelect(RMDBConstants.RM_TABLE_PREFIX+"CapacityQuota_View", colArr, so2);

				dbconn.ExecuteBatch(childResourceSql);
				QuotaCollection childQuotaColl = new QuotaCollection(childResourceSql.result);
				quotaColl.AddQuotaList(childQuotaColl.Quotas, false, true);
			}
			return quotaColl;
		}
		#endregion
	}
	#endregion

	#region Class PoolCollection

	/// <summary>
	/// A collection of Pool objects.
	/// </summary>
	public class PoolCollection : DBObjectCollection
	{
		/// <summary>
		/// This is the accessor for getting the Pool objects
		/// </summary>
		public Pool[] Pools
		{
			get
			{
				if (IsInit)
				{
					return (Pool[]) eleArray.ToArray (typeof (Pool));
				}
				return null;
			}
		}

		/// <summary>
		/// This is the accessor for getting the Pool objects
		/// </summary>
		public PoolData[] PoolDatas
		{
			get
			{
				if (this.IsInit)
				{
					int numPools = eleArray.Count;
					PoolData[] poolDatas = new PoolData[numPools];
					int curPos = 0;
					foreach (Pool pool in eleArray)
					{
						poolDatas[curPos++] = pool.Data;
					}
					return poolDatas;
				}
				return null;
			}
		}

		/// <summary>
		/// The pool data together with the total count.
		/// </summary>
		public PoolDataList PoolDataList
		{
			get
			{
				PoolDataList poolDataList = new PoolDataList();
				poolDataList.items = this.PoolDatas;
				poolDataList.totalCount = this.Count;
				return poolDataList;
			}
		}

		/// <summary>
		/// Default constructor
		/// </summary>
		public PoolCollection() : base()
		{
			selectTableName = "Pool_View";
			editTableName = "Pool";
			containedType = System.Type.GetType("Minonex.ResourceManager.Pool", true);
		}

		/// <summary>
		/// Constructor with parameters.
		/// </summary>
		/// <param name="pools">An array of Pool.</param>
		public PoolCollection(params Pool[] pools) : this()
		{
			eleArray = new ArrayList();
			foreach (Pool pool in pools)
			{
				eleArray.Add(pool);
			}
		}

		/// <summary>
		/// Constructor with parameters.
		/// </summary>
		/// <param name="poolIds">An array of poolIds.</param>
		public PoolCollection(params int[] poolIds) : this()
		{
			eleArray = new ArrayList();
			foreach (int poolId in poolIds)
			{
				eleArray.Add(new Pool(poolId));
			}
		}

		/// <summary>
		/// This accepts a search object type
		/// </summary>
		/// <param name="so">the search object</param>
		public PoolCollection(SearchObject so) : this()
		{
			search = so;
		}

		/// <summary>
		/// This constructor takes a role
		/// </summary>
		/// <param name="role">Role object</param>
		public PoolCollection(Role role) : this()
		{
			search = new SearchObject();
			search.AddComparison(new Comparison("PoolRoleId", CompareType.Equals, role.Id));
		}

	}
	#endregion
}
#endregion
