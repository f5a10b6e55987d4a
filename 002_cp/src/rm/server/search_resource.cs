namespace Minonex.CP.ispadmin.rm
{
    using System;
    using System.Data;
	using System.Collections;
	using System.Collections.Specialized;
	using LanmeFen;
	using System.Web.UI.WebControls;
	using System.Web.UI;
	using Minonex.CP.services;
	using LanmeFen.UI.FormTable;
	using Minonex.CP.ispadmin;
	using Minonex.WVH;
	using Minonex.CP;
	using Minonex.CP.Lib;
	using Minonex.ResourceManager;
	using Minonex.WVH.ServiceFrontendPlugin;

    /// <summary>
    /// DataProvider for the Fliplist on the search resource page
    /// </summary>
    public class SearchResourceDataSource : DBDataSource
    {
        private ResourceDetailsList m_ResourceDetails;
        protected LanmeFen.DataBase.SearchObject m_Search;

        /// <summary>
        /// returns the list of resources to display
        /// </summary>
        /// <returns>returns the list of resources to display</returns>
        protected virtual ResourceDetailsList getServerList()
        {
            IProvEngineConn pe = ConnectionManager.CurrentProvEngine();
            ResourceDetailsList list = ((IProvEngine)pe).ListResources(m_Search, true, true, true);
            return list;
        }

        /// <summary>
        /// lazy initializes the resource list.
        /// </summary>
        private ResourceDetailsList ResourceDetails
        {
            get
            {
                if (m_ResourceDetails == null)
                {
                    try
                    {
                        m_ResourceDetails = this.getServerList();
                    }
                    catch (Exception ex)
                    {
                        SetErrorMessage(_("MSGID_408"), ex);
                        m_ResourceDetails = new ResourceDetailsList();
                        m_ResourceDetails.items = new ResourceDetails[0];
						m_ResourceDetails.totalCount = 0;
                    }
                }
                return m_ResourceDetails;
            }
        }

        /// <summary>
        /// returns the data to bind to the control
        /// </summary>
        /// <returns>the data to bind to the control</returns>
        protected override DataView GetData(LanmeFen.DataBase.SearchObject search)
        {
            m_Search = search;
            DataTable dataTable = new DataTable("Fliplist Data Table");
            dataTable.Columns.Add(new DataColumn("uid", typeof(Int32)));
            dataTable.Columns.Add(new DataColumn("ResourceName", typeof(String)));
            dataTable.Columns.Add(new DataColumn("PoolName", typeof(String)));
            dataTable.Columns.Add(new DataColumn("ResourceService", typeof(String)));
			dataTable.Columns.Add(new DataColumn("ResourceState", typeof(String)));
			dataTable.Columns.Add(new DataColumn("ChildRoleName", typeof(String)));
			dataTable.Columns.Add(new DataColumn("ResourceID", typeof(String)));
			dataTable.Columns.Add(new DataColumn("PoolID", typeof(String)));
            DataRow dataRow = null;

            this.itemCount = ResourceDetails.totalCount;

            for (int i = 0; i < ResourceDetails.items.Length; i++)
            {
                ResourceDetails resourceDetails = ResourceDetails.items[i];
                ResourceData resource = resourceDetails.Resource;
                ResourceDataAccessor rda = new ResourceDataAccessor(resource);

                dataRow = dataTable.NewRow();
                dataRow["uid"] = i;
                dataRow["ResourceName"] = resource.name;
                dataRow["PoolName"] = resource.poolData.name;
                ServiceComponentID scid = new ServiceComponentID(resourceDetails.Service.Name, resourceDetails.Service.Version);
                object obj = ServiceManager.GetVirtualService(scid);
                if (obj != null)
                {
                    IPageNavigation serviceIcon = (IPageNavigation) obj;
                    LanmeFen.UI.Fliplist.MinonexIconsList icons = new LanmeFen.UI.Fliplist.MinonexIconsList();
                    icons += new LanmeFen.UI.Fliplist.MinonexIcon(serviceIcon.IconURL, String.Format("{0} {1}", _((resourceDetails.Service.DisplayName)), resourceDetails.Service.Version));
                    dataRow["ResourceService"] = icons;
                }
                else
                {
                    dataRow["ResourceService"] = "";
                }

				switch (rda.State)
				{
					case ResourceDataAccessor.ResourceState.Dedicated:
						dataRow["ResourceState"] = _("MSGID_694");	//Not For Sale
						dataRow["ChildRoleName"] = resource.childRoleName;
						break;
					case ResourceDataAccessor.ResourceState.Free:
						dataRow["ResourceState"] = _("MSGID_144");	//Not Sold
						dataRow["ChildRoleName"] = "";
						break;
					case ResourceDataAccessor.ResourceState.Shared:
						dataRow["ResourceState"] = _("MSGID_385");	//Sold
						dataRow["ChildRoleName"] = "";
						break;
				}


				dataRow["ResourceID"] = resource.id.ToString();
				dataRow["PoolID"] = resource.poolId.ToString();
                
                dataTable.Rows.Add(dataRow);
            }
            
            return dataTable.DefaultView;
        }

        /// <summary>
        /// Given a resource ID, returns the corresponding ResourceData object
        /// </summary>
        /// <param name="RID">the target resource id</param>
        /// <returns>the corresponding ResourceData object</returns>
        public ResourceData GetResourceData(string RID)
        {
			foreach (ResourceDetails i in ResourceDetails.items)
            {
                if(i.Resource.id.ToString().Equals(RID))
                    return i.Resource;
            }
            return null;
        }

        /// <summary>
        /// Overridden to provide a URL if we are in single_item view
        /// </summary>
        /// <returns></returns>
        public override string GetSingleItemViewURL()
        {
            if (DataView != null && DataView.Table != null && DataView.Table.Rows[0] != null)
            {
                string url = String.Format("resource_overview.aspx?ResourceID={0}", 
                    DataView.Table.Rows[0]["ResourceID"].ToString());
                return url;
            }
            return null;
        }
    }

    /// <summary>
    /// shows the resources in the given resource pool
    /// </summary>
    public class PoolResourcesDataSource : SearchResourceDataSource
    {
        private int _poolID;
        /// <summary>
        /// the id of the pool
        /// </summary>
        public int PoolID
        {
            get
            {
                return _poolID;
            }
            set
            {
                _poolID = value;
            }
        }

        /// <summary>
        /// initializes the datasource as wel as the pooid field
        /// </summary>
        /// <param name="poolid">the pool id</param>
        public PoolResourcesDataSource(int poolid)
        {
            this.PoolID = poolid;
        }

		/// <summary>
		/// returns the list of resources in the pool to display
		/// </summary>
		/// <returns>returns the list of resources to display</returns>
		protected override ResourceDetailsList getServerList()
		{
			IProvEngineConn pe = ConnectionManager.CurrentProvEngine();
			PoolData pool = new PoolData();
			pool.id = PoolID;
			ResourceDetailsList list = pe.ListResourcesInPool(m_Search, pool, true, true, true);
			return list;
		}

    }

	/// <summary>
	/// form with the general settings of a resource
	/// </summary>
    public class ResourceGeneralForm : LanmeFen.UI.FormTable.FormTable
    {
        protected int _poolID = 0;
		protected bool _poolNotEditable = false;
        
		/// <summary>
        ///  constructor 
        /// </summary>
		/// <param name="poolID">the pool ID</param>
		/// <param name="poolNotEditable">whether the pool is shown read-only</param>
		public ResourceGeneralForm(int poolID, bool poolNotEditable)
		{
			_poolID = poolID;
			_poolNotEditable = poolNotEditable;
		}

        /// <summary>
        ///  constructor 
        /// </summary>
		/// <param name="poolID">the pool ID</param>
        public ResourceGeneralForm(int poolID) : this(poolID, false) {}

        /// <summary>
        /// Renders the control with a parent
        /// </summary>
        protected override void OnInit(System.EventArgs e)
        {
            StoreFQDNListRow nameRow = new StoreFQDNListRow("ResourceName", _("MSGID_1035")); //Resource name
			if ( !Globals.IsISP ) {
				nameRow.EditStyle = FormTableRowStyle.Display;
			}
            Rows.Add(nameRow);
            Rows.Add(new TextBoxRow("ResourceDesc", _("MSGID_535")));	//Description
            WarningRow resourcewarn = new WarningRow("ResourceWarningLevel", _("MSGID_862"));
            resourcewarn.Unit = LanmeFen.UI.FormTable.Units.Percent;
            Rows.Add(resourcewarn);

            if (Mode == FormTableMode.ReadOnly || _poolNotEditable)
            {
                string poolURL = string.Format(@".\..\pool\pool_overview.aspx?PoolID={0}", _poolID);
                HyperLinkRow row = new HyperLinkRow("ResourcePoolName", _("MSGID_617"), poolURL); //Resource Pool Name
                row.EditStyle = FormTableRowStyle.Display;
                Rows.Add(row);
            }
            else
            {
                DropDownListRow poolrow = new DropDownListRow("ResourcePool", _("MSGID_617"), FormTableFlags.NotEmpty); //Resource Pool Name
                Rows.Add(poolrow);

                foreach (PoolData pool in PoolList)
                    poolrow.AddItem(pool.id.ToString(), pool.name);
            }
			
				TextBoxRow spaceused = new TextBoxRow("ResourceState", _("MSGID_699"));	//Space used
				spaceused.EditStyle = FormTableRowStyle.Display;
				Rows.Add(spaceused);

				TextBoxRow customer = new TextBoxRow("ResourceCustomer", _("MSGID_990"));	//Customer
				customer.EditStyle = FormTableRowStyle.Display;
				Rows.Add(customer);

				Rows.Add(new SubtitleRow(_("MSGID_235")));	//Server Settings

				FQDNListRow isaip = new FQDNListRow("isa_ip_address", _("MSGID_564"));	//ISA IP Address
				isaip.EmbeddedHelpMsg = _("MSGID_146A9510");
				Rows.Add(isaip);
        }

        /// <summary>
        /// the list of Resource Pools
        /// </summary>
        protected PoolData[] PoolList
        {
            get
            {
                try
                {
                    return ConnectionManager.CurrentProvEngine().ListPools(null).items;
                }
                catch (Exception e)
                {
                    string msg = _("MSGID_1016"); //Failed to retrieve Resource Pool List 
                    throw new InternalErrorException(msg, e);
                }
            }
        }

        /// <summary>
        /// prepopulates the fields with the old data
        /// </summary>
        /// <param name="info">old resource data</param>
        public void LoadForm(ResourceData info)
        {
            ResourceDataAccessor da = new ResourceDataAccessor(info);            
            ListDictionary values = new ListDictionary();

            values["ResourceName"] = info.name;
            values["ResourceDesc"] = da.Description;
            values["ResourcePool"] = da.PoolID; 
            values["ResourcePoolName"] = da.PoolName;
            values["ResourceState"] = da.StateString;
            values["ResourceCustomer"] = da.Owner;
            values["isa_ip_address"] = da.ISAIPAddress;
            values["ResourceWarningLevel"] = da.WarningLevel;

            this.SetFormProperties(values);
        }

        public void UpdatePoolInfo(ResourceData info)
        {
			ResourceDataAccessor da = new ResourceDataAccessor(info);            
            ListDictionary values = new ListDictionary();
            values["ResourcePool"] = da.PoolID; 
            values["ResourcePoolName"] = da.PoolName;

            this.SetFormProperties(values);
        }

        /// <summary>
        /// Gets the user input data in an object
        /// </summary>
        /// <param name="olddata">existing data</param>
        /// <returns>updated object</returns>
        public ResourceData GetData(ResourceData olddata)
        {
            IDictionary fields = GetFormProperties();
            ResourceDataAccessor da = new ResourceDataAccessor(olddata);

            da.ResourceName = (string)fields["ResourceName"];
            da.Description = (string)fields["ResourceDesc"];
            da.ISAIPAddress = (string)fields["isa_ip_address"];
            da.WarningLevel = fields["ResourceWarningLevel"].ToString();
            
			if (fields.Contains("ResourcePool"))
			{
				olddata.poolId = Int32.Parse(fields["ResourcePool"].ToString());
				olddata.poolData = new PoolData((int)olddata.poolId);
			}

            return olddata;
        }
    }
}
