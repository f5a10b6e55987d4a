using System;
using System.Web.Services;
using System.Data.SqlClient;
using System.Collections;

using WVHException = Minonex.WVH.WVHException;

using DBManager = LanmeFen.DataBase.DBManager;
using SearchObject = LanmeFen.DataBase.SearchObject;
using Comparison = LanmeFen.DataBase.Comparison;
using CompareType = LanmeFen.DataBase.CompareType;


namespace Minonex.ResourceManager
{
	/// <summary>
	/// Resource that is located inside a Pool object.
	/// </summary>
	public class Resource : DBUpdateObject
	{
		protected Pool pool;
		protected ResourceType resourceType;
		protected QuotaGroup quotaGroup;
		protected Resource parent;
		protected Resource root;

		/// <summary>
		/// Resource Data object
		/// </summary>
		public ResourceData Data
		{
			get
			{
				return (ResourceData)data;
			}
		}

		/// <summary>
		/// An internally used Unique ID
		/// </summary>
		public int Id
		{
			get
			{
				return (int)Data.id;
			}
		}

		/// <summary>
		/// Name of the resource.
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
		/// Configuration data associated with the resource.
		/// </summary>
		public LanmeFen.WVH.EDictionary Config
		{
			get
			{ 
				return Data.config; 
			}
			set
			{ 
				Data.config = value;
				updatePending = true;
			}
		}

		/// <summary>
		/// Warning level set on the resource.
		/// </summary>
		public double WarningLevel
		{
			get
			{
				return (double)Data.warningLevel;
			}
			set
			{
				if (((double)value > 100.0) || ((double)value < 0.0))
				{
					throw new WVH.QuotaValueOutOfRangeException("WarningLevel has to be between 0 and 100", value);
				}

				Data.warningLevel = value;
				updatePending = true;
			}
		}

		/// <summary>
		/// Tells whether a delegate has been created for this resource.
		/// </summary>
		public bool HasDelegate
		{
			get
			{
				if (Data.childId == null)
				{
					return false;
				}
				else
				{
					return true;
				}
			}
		}

		/// <summary>
		/// The Pool that contains the resource.
		/// </summary>
		public int ParentPoolId
		{
			get
			{
				if (Data.parentPoolId == null)
				{
					throw new WVH.NoInfoException("Parent Pool");
				}
				return (int)Data.parentPoolId;
			}
			set
			{
				Data.parentPoolId = value;
			}
		}
		
		public string ParentPoolName
		{
			get
			{
				return Data.parentPoolName;
			}
			set
			{
				Data.parentPoolName = value;
			}
		}
		
		/// <summary>
		/// The Role of the delegate.
		/// </summary>
		public int ChildId
		{
			get
			{
				if (Data.childId == null)
				{
					throw new WVH.NoInfoException("delegate");
				}
				return (int)Data.childId;
			}
			set
			{
				Data.childId = value;
			}
		}
		/// <summary>
		/// Number of allocations made using the resource.
		/// </summary>
		public int NumAllocations
		{
			get
			{
				if (Data.numAllocations == null)
				{
					throw new WVH.AllocationsUnknownException();
				}
				else
				{					
					return (int)Data.numAllocations;
				}
			}
			set
			{
				Data.numAllocations = value;
			}
		}
				
		public string ChildName
		{
			get
			{
				return Data.childName;
			}
			set
			{
				Data.childName = value;
			}
		}
		public int ChildPoolId
		{
			get
			{
				if (Data.childPoolId == null)
				{
					throw new WVH.NoInfoException("delegate");
				}
				return (int)Data.childPoolId;
			}
			set
			{
				Data.childPoolId = value;
			}
		}
		public string ChildPoolName
		{
			get
			{
				return Data.childPoolName;
			}
			set
			{
				Data.childPoolName = value;
			}
		}
		public int ChildRoleId
		{
			get
			{
				if (Data.childRoleId == null)
				{
					throw new WVH.NoInfoException("delegate");
				}
				return (int)Data.childRoleId;
			}
			set
			{
				Data.childRoleId = value;
			}
		}
		public string ChildRoleName
		{
			get
			{
				return Data.childRoleName;
			}
			set
			{
				Data.childRoleName = value;
			}
		}
		
		/// <summary>
		/// Id of the contained pool.
		/// </summary>
		public int PoolId
		{
			get
			{
				if (Data.poolId == null)
				{
					if (pool == null)
					{
						throw new WVH.NoInfoException("Pool");
					}
					Data.poolId = pool.Id;
					Data.poolData = pool.Data;
				}
				return (int)Data.poolId;

			}
		}
		/// <summary>
		/// Pool that contains the resource.
		/// </summary>
		public Pool Pool
		{
			get
			{
				if ((pool == null) || (pool.IsInit == false))
				{
					if (Data.poolData.id == null)
					{
						if (Data.poolId == null)
						{
							throw new WVH.NoInfoException("Pool");
						}
						Data.poolData.id = Data.poolId;
					}
					pool = new Pool(Data.poolData);
				}
				return pool;
			}
			set
			{
				pool = value;
				if (value != null)
				{
					Data.poolId = value.Id;
					Data.poolData = value.Data;
				}
				else
				{
					Data.poolId = null;
					Data.poolData = new PoolData();
					isInit = false;
				}
				updatePending = true;
			}
		}
		/// <summary>
		/// Role of the Resource.
		/// </summary>
		public Role Role
		{
			get
			{
				return Pool.Role;
			}
		}
		/// <summary>
		/// Id of the type of resource
		/// </summary>
		public int ResourceTypeId
		{
			get
			{
				if (Data.resourceTypeId == null)
				{
					if (resourceType == null)
					{
						throw new WVH.NoInfoException("Resource Type");
					}
					Data.resourceTypeId = resourceType.Id;
					Data.resourceTypeData = resourceType.Data;
				}
				return (int)Data.resourceTypeId;
			}
		}
		/// <summary>
		/// Type of resource
		/// </summary>
		public ResourceType ResourceType
		{
			get
			{
				if ((resourceType == null) || (resourceType.IsInit == false))
				{
					if (Data.resourceTypeData.id == null)
					{
						if (Data.resourceTypeId == null)
						{
							throw new WVH.NoInfoException("Resource Type");
						}
						Data.resourceTypeData.id = Data.resourceTypeId;
					}

					resourceType = new ResourceType(Data.resourceTypeData);
				}
				return resourceType;
			}
			set 
			{
				resourceType = value;
				if (value != null)
				{
					Data.resourceTypeData = value.Data;
					Data.resourceTypeId = value.Id;
				}
				else
				{
					Data.resourceTypeId = null;
					Data.resourceTypeData = new ResourceTypeData();
					isInit = false;
				}
				updatePending = true;
			}
		}
		/// <summary>
		/// Id of the quota group of the resource.
		/// </summary>
		public string QuotaGroupId
		{
			get
			{
				if (Data.quotaGroupId == null)
				{
					if (quotaGroup == null)
					{
						throw new WVH.NoInfoException("Quota Group");
					}
					Data.quotaGroupId = quotaGroup.Id;
					Data.quotaGroupData = quotaGroup.Data;
				}
				return Data.quotaGroupId;
			}
		}
		/// <summary>
		/// Quota group of the resource.
		/// </summary>
		public QuotaGroup QuotaGroup
		{
			get
			{
				if ((quotaGroup == null) || (quotaGroup.IsInit == false))
				{
					if (Data.quotaGroupData.id == null)
					{
						if (Data.quotaGroupId == null)
						{
							throw new WVH.NoInfoException("Quota Group");
						}
						Data.quotaGroupData.id = Data.quotaGroupId;
					}
					quotaGroup = new QuotaGroup(Data.quotaGroupData);
				}
				return quotaGroup;
			}
			set
			{
				quotaGroup = value;
				if (value != null)
				{
					Data.quotaGroupId = value.Id;
					Data.quotaGroupData = value.Data;
				}
				else
				{
					Data.quotaGroupId = null;
					Data.quotaGroupData = new QuotaGroupData();
					isInit = false;
				}
				updatePending = true;
			}
		}
		/// <summary>
		/// Id of the parent resource this is derived from
		/// </summary>
		public int ParentId
		{
			get
			{
				if (Data.parentId == null)
				{
					if (parent == null)
					{
						throw new WVH.NoInfoException("Parent");
					}
					Data.parentId = parent.Id;
				}
				return (int)Data.parentId;
			}
		}
		/// <summary>
		/// Parent resource this is derived from
		/// </summary>
		public Resource Parent
		{
			get
			{
				if ((parent == null) || (parent.IsInit == false))
				{
					if (Data.parentId == null)
					{
						throw new WVH.NoInfoException("Parent");
					}
					parent = new Resource((int)Data.parentId);
				}
				return parent;
			}
			set
			{
				parent = value;
				if (value != null)
				{
					Data.parentId = value.Id;
					Data.parentPoolId = value.PoolId;
					Data.parentPoolName = null;
				}
				else
				{
					Data.parentId = null;
					Data.parentPoolId = null;
					Data.parentPoolName = null;
				}
				updatePending = true;
			}
		}
		/// <summary>
		/// Id of the root resource this is derived from
		/// </summary>
		public int RootId
		{
			get
			{
				if (Data.rootId == null)
				{
					if (root == null)
					{
						return this.Id;
					}
					Data.rootId = root.Id;
				}
				return (int)Data.rootId;
			}
		}
		/// <summary>
		/// Root resource this is derived from
		/// </summary>
		public Resource Root
		{
			get
			{
				if ((root == null) || (root.IsInit == false))
				{
					if (Data.rootId == null)
					{
						return this;
					}
				}
				root = new Resource((int)Data.rootId);
				return root;
			}
			set
			{
				root = value;
				if (value != null)
				{
					Data.rootId = value.Id;
				}
				else
				{
					Data.rootId = null;
				}
				updatePending = true;
			}
		}

		/// <summary>
		/// Is a root resource
		/// </summary>
		public bool IsRoot
		{
			get
			{
				return !IsDelegate;
			}
		}

		/// <summary>
		/// Is a delegate resource
		/// </summary>
		public bool IsDelegate
		{
			get
			{
				if (Data.parentId != null)
				{
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Is a root resource which is currently not delegated.
		/// </summary>
		public bool IsCurrentOwner
		{
			get
			{
				if (Data.childId != null) 
					return false;
				return true;
			}
		}

		public Resource() : base()
		{
			tableName = "Resource";
			selectTableName = "ResourceNDelegate_View";
			data = new ResourceData();
		}

		public Resource(int id, string name, LanmeFen.WVH.EDictionary config, ResourceType resourceType, QuotaGroup quotaGroup, Pool pool, Resource parent, Resource root) : this()
		{
			if (resourceType == null)
			{
				throw new WVH.NotInitializedException("Resource Type");
			}
			if (quotaGroup == null)
			{
				throw new WVH.NotInitializedException("Quota Group");
			}
			if (pool == null)
			{
				throw new WVH.NotInitializedException("Pool");
			}

			Data.id = id;
			Data.name = name;
			Data.config = config;
			Data.resourceTypeId = resourceType.Id;
			Data.resourceTypeData = resourceType.Data;
			this.resourceType = resourceType;
			Data.quotaGroupId = quotaGroup.Id;
			Data.quotaGroupData = quotaGroup.Data;
			this.quotaGroup = quotaGroup;
			Data.poolId = pool.Id;
			Data.poolData = pool.Data;
			this.pool = pool;
			if (parent != null)
			{
				Data.parentId = parent.Id;
				this.parent = parent;

				Data.parentPoolId = parent.PoolId;
				
				Data.rootId = root.Id;
				this.root = root;
			}
			isInit = true;
			updatePending = true;
		}

		public Resource(int id) : this()
		{
			Data.id = id;
			isInit = false;
			updatePending = false;
		}

		public Resource(string name, ResourceType resourceType, Pool pool) : this()
		{
			Data.name = name;
			if (resourceType != null)
			{
				Data.resourceTypeId = resourceType.Id;
				Data.resourceTypeData = resourceType.Data;
			}
			this.resourceType = resourceType;
			if (pool != null)
			{
				Data.poolId = pool.Id;
				Data.poolData = pool.Data;
			}
			this.pool = pool;
			isInit = false;
			updatePending = false;
		}

		public Resource(Resource resource, bool isParent) : base(resource)
		{
			if (!isParent)
			{
				data = (ResourceData)resource.Data.Clone();
				resourceType = resource.resourceType;
				quotaGroup = resource.quotaGroup;
				pool = resource.pool;
				parent = resource.parent;
				root = resource.root;
			}
			else
			{
				data = (ResourceData)resource.Data.Clone();
				Data.parentId = resource.Id;
				parent = resource;
				if (!resource.IsDelegate)
				{
					Data.rootId = resource.Id;
					root = resource;
				}
				else
				{
					Data.rootId = resource.RootId;
					root = resource.Root;
				}
				Data.id = null;
				Data.poolId = null;
				pool = null;
				
				isInit = false;
				updatePending = true;
			}
		}

		public Resource(Hashtable hash, bool fromDB, bool createSubObjects) :
			base("Resource", "ResourceNDelegate_View", new ResourceData(), hash, fromDB)
		{
			if (hash.ContainsKey("ChildId") && !(hash["ChildId"] is DBNull))
			{
				ChildId = (int)hash["ChildId"];
				ChildName = (string)hash["ChildName"];
				ChildPoolId = (int)hash["ChildPoolId"];
				ChildPoolName = (string)hash["ChildPoolName"];
				ChildRoleId = (int)hash["ChildRoleId"];
				ChildRoleName = (string)hash["ChildRoleName"];
			}
			if (hash.ContainsKey("ParentPoolId") && !(hash["ParentPoolId"] is DBNull))
			{
				ParentPoolId = (int)hash["ParentPoolId"];
				ParentPoolName = (string)hash["ParentPoolName"];
			}
			if (hash.ContainsKey("NumAllocations"))
			{
				NumAllocations = (int)hash["NumAllocations"];
			}
			if (createSubObjects)
			{
				try
				{
					quotaGroup = ResourceManager.GetQuotaGroup(QuotaGroupId);
					Data.quotaGroupData = quotaGroup.Data;
				}
				catch (WVH.FromHashtableException)
				{
					quotaGroup = null;
				}
				try
				{
					resourceType = (ResourceType)ResourceManager.ResourceTypeCache[ResourceTypeId];
					Data.resourceTypeData = resourceType.Data;
				}
				catch (WVH.FromHashtableException)
				{
					resourceType = null;
				}
				try
				{
					pool = new Pool(hash, fromDB, true);
					Data.poolData = pool.Data;
				}
				catch (WVH.FromHashtableException)
				{
					pool = null;
				}
			}
		}

		public Resource(ResourceData resData) : this()
		{
			data = resData;
			resourceType = new ResourceType(resData.resourceTypeData);
			if ((resData.resourceTypeId != null) && (resData.resourceTypeData.id != null) &&
				(ResourceTypeId != (int)resData.resourceTypeData.id))
			{
				throw new WVH.InternalErrorException("Incompatible data and id field for Resource Type");
			}
			quotaGroup = new QuotaGroup(resData.quotaGroupData);
			if ((resData.quotaGroupId != null) && (resData.quotaGroupData.id != null) &&
				(string.Compare(QuotaGroupId, resData.quotaGroupData.id, true) != 0))
			{
				throw new WVH.InternalErrorException("Incompatible data and id field for Quota Group");
			}
			pool = new Pool(resData.poolData);
			if ((resData.poolId != null) && (resData.poolData.id != null) &&
				(PoolId != (int)resData.poolData.id))
			{
				throw new WVH.InternalErrorException("Incompatible data and id field for Pool");
			}
			if (resData.parentId != null)
			{
				parent = new Resource((int)resData.parentId);
				root = new Resource((int)resData.rootId);
			}

			checkIsInit();
		}

		public static implicit operator Resource(ResourceData resData)
		{
			if (resData == null)
			{
				return null;
			}
			else
			{
				return new Resource(resData);
			}
		}

		protected override void checkStructure(DBManager dbconn)
		{
			if (Data.resourceTypeId == null)
			{
				resourceType.GetFromDB(dbconn);
				Data.resourceTypeId = resourceType.Id;
			}
			if (Data.quotaGroupId == null)
			{
				quotaGroup.GetFromDB(dbconn);
				Data.quotaGroupId = quotaGroup.Id;
			}
			if (Data.poolId == null)
			{
				pool.GetFromDB(dbconn);
				Data.poolId = pool.Id;
			}
			if (((Data.parentId != null) && (Data.rootId == null)) ||
				((Data.parentId == null) && (Data.rootId != null)))
			{
				throw new WVH.InternalErrorException("Incorrect Resource Data. Parent and Root must both be defined or both undefined");
			}
			if ((Data.parentId == null) && (parent != null))
			{
				parent.GetFromDB(dbconn);
				Data.parentId = parent.Id;
			}
			if ((Data.rootId == null) && (root != null))
			{
				root.GetFromDB(dbconn);
				Data.rootId = root.Id;
			}
		}

		protected override void checkUpdates(DBUpdateObject dbData)
		{
			Resource res = (Resource)dbData;
			if ((ResourceTypeId != res.ResourceTypeId) ||
				(string.Compare(QuotaGroupId, res.QuotaGroupId, true) != 0))
			{
				throw new WVH.RMInvalidOperationException("Can't change the Resource Type or Quota Group of a Resource");
			}
			if (IsDelegate != res.IsDelegate)
			{
				throw new WVH.RMInvalidOperationException("Can't change Delegate to Resource or vice versa");
			}
			if (IsDelegate)
			{
				if ((ParentId != res.ParentId) ||
					(RootId != res.RootId))
				{
					throw new WVH.RMInvalidOperationException("Can't change the parent or root Resource of a delegate");
				}
			}
		}

		public override Hashtable GetFromDB(DBManager dbconn)
		{
			Hashtable data = base.GetFromDB(dbconn);
			if (data != null)
			{
				if (!(data["ChildId"] is DBNull))
				{
					ChildId = (int)data["ChildId"];
					ChildName = (string)data["ChildName"];
					ChildPoolId = (int)data["ChildPoolId"];
					ChildPoolName = (string)data["ChildPoolName"];
					ChildRoleId = (int)data["ChildRoleId"];
					ChildRoleName = (string)data["ChildRoleName"];
				}
				if (!(data["ParentPoolId"] is DBNull))
				{
					ParentPoolId = (int)data["ParentPoolId"];
					ParentPoolName = (string)data["ParentPoolName"];
				}
				NumAllocations = (int)data["NumAllocations"];
				if (!(data["ResourceWarningLevel"] is DBNull))
				{
					WarningLevel = (float)data["ResourceWarningLevel"];
				}
			}
			if ((resourceType == null) || (resourceType.IsInit == false))
			{
				if (data != null)
				{
					resourceType = (ResourceType)ResourceManager.ResourceTypeCache[ResourceTypeId];
					Data.resourceTypeData = resourceType.Data;
				}
				else
				{
					Data.resourceTypeData.id = Data.resourceTypeId;
					if (resourceType == null)
					{
						resourceType = new ResourceType(Data.resourceTypeData);
					}
					resourceType.GetFromDB(dbconn);
					Data.resourceTypeData = resourceType.Data;
				}
			}
			if ((quotaGroup == null) || (quotaGroup.IsInit == false))
			{
				if (data != null)
				{
					quotaGroup = ResourceManager.GetQuotaGroup(QuotaGroupId);
					Data.quotaGroupData = quotaGroup.Data;
				}
				else
				{
					Data.quotaGroupData.id = Data.quotaGroupId;
					if (quotaGroup == null)
					{
						quotaGroup = new QuotaGroup(Data.quotaGroupData);
					}
					quotaGroup.GetFromDB(dbconn);
					Data.quotaGroupData = quotaGroup.Data;
				}
			}
			if ((pool == null) || (pool.IsInit == false))
			{
				if (data != null)
				{
					pool = new Pool(data, true, true);
					Data.poolData = pool.Data;
				}
				else
				{
					Data.poolData.id = Data.poolId;
					if (pool == null)
					{
						pool = new Pool(Data.poolData);
					}
					pool.GetFromDB(dbconn);
					Data.poolData = pool.Data;
				}
			}
			if (Data.parentId != null) // undefined if root
			{
				if ((parent == null) || (parent.IsInit == false))
				{
					if (parent == null)
					{
						parent = new Resource((int)Data.parentId);
					}
					parent.GetFromDB(dbconn);
				}
			}
			if (Data.rootId != null) // undefined if root
			{
				if ((root == null) || (root.IsInit == false))
				{
					if (root == null)
					{
						root = new Resource((int)Data.rootId);
					}
					root.GetFromDB(dbconn);
				}
			}

			return data;
		}

		/// <summary>
		/// Get Quotas for Resource from database respecting delegateship.
		/// </summary>
		/// <param name="dbconn"></param>
		/// <param name="minusAllocations"></param>
		/// <returns></returns>
		/// <exception cref="System.Data.SqlClient.SqlException">
		/// Various errors from SQl Server.
		/// </exception>
		public ResourceQuotaCollection GetQuotas(DBManager dbconn, bool minusAllocations)
		{
			GetFromDB(dbconn);
			ResourceQuotaCollection quotas;
			if (IsDelegate)
			{
				quotas = root.GetQuotas(dbconn, false);
			}
			else
			{
				quotas = new ResourceQuotaCollection(this, new Quota[0]);
				quotas.GetFromDB(dbconn);
			}

			// if object includes usage, update quota usage while getting
			if (minusAllocations)
			{
				QuotaCollection allocatedQuotas = GetAllocatedQuotas(dbconn);
				quotas.AddQuotaList(allocatedQuotas.Quotas, false, true);
			}
			return quotas;
		}

		/// <summary>
		/// Gets the Delegate Resource of this Resource
		/// </summary>
		/// <param name="dbconn"></param>
		public Resource GetDelegate(DBManager dbconn)
		{
			GetFromDB(dbconn);
			if (HasDelegate)
			{
				return new Resource(ChildId);
			}
			else
			{
				throw new WVH.NoDelegatePresentException();
			}
		}

		public CapacityCollection GetAllocations(DBManager dbconn, SearchObject so)
		{
			GetFromDB(dbconn);

			if (so == null)
			{
				so = new SearchObject();
			}
			so.AddComparison(new Comparison("CapacityResourceId", CompareType.Equal, Id));
			so.AddComparison(new Comparison("CapacityDebitPoolId", CompareType.Equal, PoolId));

			CapacityCollection capacities = new CapacityCollection(so);
			capacities.GetFromDB(dbconn, true);
			return capacities;
		}

		public QuotaCollection GetAllocatedQuotas(DBManager dbconn)
		{
			SearchObject so = new SearchObject();
			so.AddComparison("CapacityResourceId", Id);
			so.AddComparison("CapacityDebitPoolId", PoolId);
			DBManager.SearchString search = so;

			so.SetGroupBy("QuotaGroupId","QuotaTypeId");
			DBManager.HashSelect select = new DBManager.HashSelect(RMDBConstants.RM_TABLE_PREFIX+
				"CapacityQuota_View", new DBManager.DBVar("0 as Id"), "QuotaGroupId",
				"QuotaTypeId",  new DBManager.DBVar("Sum(QuotaLimit) AS QuotaLimit"), 
                 new DBManager.DBVar("Min(QuotaIsFinite) AS QuotaIsFinite"), 
                 new DBManager.DBVar("Sum(QuotaUsage) AS QuotaUsage"), 
                 new DBManager.DBVar("Min(QuotaTypeName) AS QuotaTypeName"),  
                 new DBManager.DBVar("Min(QuotaTypeUnits) AS QuotaTypeUnits"),  
                 new DBManager.DBVar("Min(QuotaTypeDescription) AS QuotaTypeDescription"),
                 new DBManager.DBVar("Min(QuotaTypeResourceTypeId) AS QuotaTypeResourceTypeId"),
                 new DBManager.DBVar("Min(QuotaGroupName) AS QuotaGroupName"),  
				 new DBManager.DBVar("Min(QuotaGroupDescription) AS QuotaGroupDescription"),
				 new DBManager.DBVar("0 as QuotaGroupAllowOversell"), // Updated through Stored Procedure by calling GetQuotaGroup
				 new DBManager.DBVar("Min(ResourceTypeId) as ResourceTypeId"),
				 new DBManager.DBVar("Min(ResourceTypeName) as ResourceTypeName"),
				 new DBManager.DBVar("1 as ResourceTypeIsDelegatable"), // Updated through Stored Procedure by calling GetQuotaGroup
				 new DBManager.DBVar("0 as ResourceTypeIsSystem"), // Updated through Stored Procedure by calling GetQuotaGroup
				 search);

			dbconn.ExecuteBatch(new DBManager.SQLStatement[]{select});
			
			// Convert hash table into quotaCollection
			QuotaCollection withUsage = new QuotaCollection(select.result);
			return withUsage;
		}

		public override void InsertInDB(DBManager dbconn)
		{
			InsertInDBAndReturnId(dbconn, (Quota[])null);
		}

		public override int InsertInDBAndReturnId(DBManager dbconn)
		{
			return InsertInDBAndReturnId(dbconn, null);
		}

		/// <summary>
		/// For non-delegates, copy quotas of QuotaGroup with indicated
		/// ResourceTypeId and update according to the given quotas.
		/// It is required that all quotas end up defined.
		/// For delegates, quotas cannot be defined.
		/// </summary>
		/// <param name="dbconn"></param>
		/// <param name="quotas">An array of quotas which update those
		///								  copied from the quota group if IsDelegate is false.
		///								  Should be null if IsDelegate is true.</param>
		/// <returns></returns>
		public int InsertInDBAndReturnId(DBManager dbconn, Quota[] quotas)
		{
			int id = base.InsertInDBAndReturnId(dbconn);
			if (!IsDelegate)
			{
				ResourceQuotaCollection resQuotas = new ResourceQuotaCollection(this, null);
				resQuotas.CreateQuotaList(dbconn, QuotaGroup, true);
				if ((quotas != null) && (quotas.Length > 0))
				{
					resQuotas.UpdateList(quotas);
				}
				if (!resQuotas.IsDefined)
				{
					throw new WVH.ResourceNeedsQuotaException(
						"Can't add resource with some quotas undefined."); 
				}
				resQuotas.InsertInDB(dbconn);
			}
			else if (IsDelegate && (quotas != null))
			{
				throw new WVH.RMInvalidOperationException("Can't create Resource Delegate with Quotas of its own");
			}
			return id;
		}

		/// <summary>
		/// Update database according to new data after verifying
		/// that quotas etc. will stay the same or become adequate
		/// if changed.
		/// </summary>
		/// <param name="dbconn"></param>
		public override void UpdateDB(DBManager dbconn)
		{
			UpdateDB(dbconn, null);
		}

		/// <summary>
		/// Update database according to new data after verifying
		/// that quotas etc. will stay the same or become adequate
		/// if changed.
		/// </summary>
		/// <param name="dbconn"></param>
		public void UpdateDB(DBManager dbconn, Quota[] quotas)
		{
			/* DEPENDENCIES: UpdateDB of QuotaManager, PoolManager relies upon name not changing 
			 * on change of old resource. This reduces updates. */

			Resource dbResource = new Resource(Id);
			dbResource.GetFromDB(dbconn);
			
			Pool firstPool = dbResource.Pool;
			Pool secondPool = null;

			// Check if the configuration, name and warningLevel are changing. If not, don't bother updating them.
			if (PoolId != dbResource.PoolId)
			{
				if (dbResource.NumAllocations != 0 || dbResource.HasDelegate)
				{
					throw new WVH.ResourceNotAvailableException(Name);
				}
				secondPool = this.Pool;
			}
			else
			{
				string thisConfigStr = Config == null ? "" : Config.ToString();
				string otherConfigStr = dbResource.Config == null ? "" : dbResource.Config.ToString();
				if (thisConfigStr == otherConfigStr && this.Name == dbResource.Name && this.Data.warningLevel == dbResource.Data.warningLevel)
				{
					updatePending = false;
				}
			}

			ResourceQuotaCollection dbRQC = null;

			// Check if the quotas are changing. If not, don't bother updating them.
			if (quotas != null && quotas.Length > 0)
			{
				dbRQC = dbResource.GetQuotas(dbconn, false);
				if (!dbRQC.Equals(quotas))
				{
					//  Quotas can oly be updated by the current owner of this resource and the isFinite and limit values can only be updated by the pool who owns this. So make sure that this pool/owner is updating all the values from the database that can't be updated by them.
					if (IsRoot || IsCurrentOwner)
					{
						if (!IsRoot)
						{
							// must be the current owner, so the real limit is kept from the database
							foreach (Quota dbQuota in dbRQC.Quotas)
							{
								for (int j = 0; j < quotas.Length; j++)
								{
									if (quotas[j].Equivalent(dbQuota))
									{
										quotas[j].Data.real_limit = dbQuota.Data.real_limit;
										
										break;
									}
								}
							}
						}
						if (IsRoot && !IsCurrentOwner)
						{
							// must be a pool, or else exception should have been generated
							// means isFinite and limit can't be updated
							foreach (Quota dbQuota in dbRQC.Quotas)
							{
								for (int j = 0; j < quotas.Length; j++)
								{
									if (quotas[j].Equivalent(dbQuota))
									{
										quotas[j].Data.limit = dbQuota.Data.limit;
										quotas[j].Data.isFinite = dbQuota.Data.isFinite;
										break;
									}
								}
							}
						}
						// else there are no restrictions - update all values from the complete resource object since the person updating is root and not current owner (or else exception should have been generated)
					
						dbRQC.UpdateList(quotas);

						if (!dbRQC.IsDefined)
						{
							throw new WVH.ResourceNeedsQuotaException(
								"Can't update resource such that some quotas remain undefined.");
						}

						// Check if quotas dont conflict with DB
						QuotaCollection allocatedQuotas = dbResource.GetAllocatedQuotas(dbconn);

						try
						{
							dbRQC.ContainsAdequateFor(dbconn, allocatedQuotas.Quotas);
						}
						catch(WVH.QuotaNotAdequateException e)
						{
							throw new WVH.ResourceQuotasNotUpdatableException(Name, Id,
								"New quotas are below the allocated quotas for the resource", e);
						}

						dbRQC.UpdateDB(dbconn);
					}
					else
					{
						throw new WVH.RMInvalidOperationException(
							"Updates only allowed by the current owner of resource");
					}
				}
			}

			base.UpdateDB(dbconn); // to update name if changed and stuff

			try
			{
				firstPool.GetPoolQuotas(dbconn);
			}
			catch(WVH.QuotaSoldExceededException e)
			{
				if (secondPool != null)
				{
					throw new WVH.ResourceQuotasNotUpdatableException(Name, Id,
						"Resource is committed to the first Pool", e);
				}
				else
				{
					throw new WVH.ResourceQuotasNotUpdatableException(Name, Id,
						"New quotas for Resource are below Pool needs", e);
				}
			} 
			catch(WVH.QuotaEquivNotFoundException e)
			{
				if (secondPool != null)
				{
					throw new WVH.ResourceQuotasNotUpdatableException(Name, Id,
						"Resource is committed to the first Pool", e);
				}
				else
				{
					throw new WVH.ResourceQuotasNotUpdatableException(Name, Id,
						"New quotas for Resource are below Pool needs", e);
				}
			}
			
			// In case pool ids were changed...
			if (secondPool != null)
			{
				try
				{
					secondPool.GetPoolQuotas(dbconn);
				}
				catch(WVH.QuotaSoldExceededException e)
				{
					throw new WVH.InternalErrorException("Resource quotas are not enough for new Pool but the new Pool is getting more than it has",e);
				}
				catch(WVH.QuotaEquivNotFoundException e)
				{
					throw new WVH.InternalErrorException("Resource quotas are not enough for new Pool but the new Pool is getting more than it has",e);
				}
			}
		}

		/// <summary>
		/// Delete from database indicated resource.
		/// Cannot be performed if the resource has delegates or allocations.
		/// Subsequently check quota availability and adequacy for
		/// parent pool of indicated resource. Delete quotas if all
		/// is ok.
		/// </summary>
		/// <param name="dbconn"></param>
		public override void DeleteFromDB(DBManager dbconn)
		{
			GetFromDB(dbconn);
			Pool dbPool = this.Pool;
			if (NumAllocations != 0 || HasDelegate)
			{
				throw new WVH.ResourceNotAvailableException(Name);
			}
			if (!IsDelegate) // don't store quotas for delegates
			{
				SearchObject so = new SearchObject();
				so.AddComparison(new Comparison("ResourceId",CompareType.Equal,Id.ToString()));
				so.AddComparison(new Comparison("QuotaGroupId", CompareType.Equal,QuotaGroupId.ToString()));
				ResourceQuotaCollection rqc = new ResourceQuotaCollection(so);
				rqc.DeleteFromDB(dbconn);
				// allocations don't need deletion due to on delete cascade in DB
			}						
			
			base.DeleteFromDB(dbconn);
			
			// Disallow deletion which would make pool quotas go below committed quotas
			try
			{
				dbPool.GetPoolQuotas(dbconn);
			}
			catch(WVH.QuotaSoldExceededException e)
			{
				throw new WVH.ResourceNotAvailableException(Name,e);
			}
			catch(WVH.QuotaEquivNotFoundException e)
			{
				throw new WVH.ResourceNotAvailableException(Name,e);
			}
			// these exceptions will cause a transaction roll back
			// exception left to be thrown straight if needed.
		}

	} // Resource class ends


	/// <summary>
	/// Collection class for DBObject derived Resource class
	/// Contains RM wrappers. Use DBObjectCollection for non-RM purposes.
	/// </summary>
	public class ResourceCollection : DBObjectCollection
	{
		/// <summary>
		/// Gets contents of collection as Resource[]
		/// </summary>
		public Resource[] Resources
		{
			get
			{
				if (IsInit)
				{
					return (Resource[])eleArray.ToArray(typeof(Resource));
				}
				else
				{
					return null;
				}
			}
		}	

		/// <summary>
		/// Gets contents of collection as ResourceData[]
		/// </summary>
		public ResourceData[] ResourceDatas
		{
			get
			{
				if (IsInit)
				{
					int count = eleArray.Count;
					ResourceData[] datas = new ResourceData[count];
					int i = 0;
					foreach (Resource res in eleArray)
					{
						datas[i++] = res.Data;
					}
					return datas;
				}
				else
				{
					return null;
				}
			}
		}

		/// <summary>
		/// Gets contents of collection as ResourceDataList object
		/// </summary>
		public ResourceDataList ResourceDataList
		{
			get
			{
				ResourceDataList data = new ResourceDataList();
				data.items = ResourceDatas;
				data.totalCount = Count;
				return data;
			}
		}

		public ResourceCollection() : base()
		{
			selectTableName = "ResourceNDelegate_View";
			editTableName = "Resource";
			containedType = typeof(Resource);
		}

		public ResourceCollection(params Resource[] resources) : this()
		{
			eleArray = new ArrayList();
			foreach (Resource res in resources)
			{
				eleArray.Add(res);
			}
		}

		public ResourceCollection(params int[] resourceIds) : this()
		{
			eleArray = new ArrayList();
		}

		public ResourceCollection(SearchObject so) : this()
		{
			search = so;
		}
		
		public ResourceCollection(Pool pool) : this()
		{
			search = new SearchObject();
			search.AddComparison(new Comparison("PoolId", CompareType.Equal, pool.Id));
		}
	} // ResourceCollection class ends

} // namespace Minonex.ResourceManager ends
