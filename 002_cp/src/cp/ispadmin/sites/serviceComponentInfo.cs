/*
 * Supplies the component rows for one service of one site. The constructor loads the site from the
 * provisioning engine, keeps the components of the service whose ID matches, and stores them as
 * the data source; on any failure it records an error and uses an empty list. GetPage cuts one
 * page out of that list and turns each component into a row, packing the service and component IDs
 * into the "servicecomp" string that the page's action handler decodes. The loaded SiteInfo stays
 * public so the page can reuse it for status changes and removal.
 */
namespace Minonex.CP.ispadmin.sites
{
	using System;
	using System.Data;
	using Minonex.CP.Lib;
	using Minonex.WVH;
	using LanmeFen;
	using LanmeFen.DataBase;
	using LanmeFen.UI.Fliplist;
	using LanmeFen.UI;
	using Minonex.CP.services;
	using Minonex.WVH.ServiceFrontendPlugin;

	internal class ServiceComponentsListData : LanmeFen.DataSource
	{
		private VirtualServiceComponentData[] m_serviceList;
        private string siteName;
		private ServiceKey serviceID;

		/// <summary>
		/// Read by service_component_list when suspending, resuming or removing, so the site is not
		/// fetched a second time.
		/// </summary>
		public SiteInfo siteinfo;

        public ServiceComponentsListData(string siteName, int serviceID)
		{
			this.siteName = siteName;
			this.serviceID = new ServiceKey(serviceID);
			try
			{
				siteinfo = ConnectionManager.CurrentProvEngine().GetSiteInfo(new OUKey(siteName));
			
				foreach(VirtualServiceInfo vsinfo in siteinfo.Services)
				{
					// If several services match, the last one wins; if none does, m_serviceList
					// stays null and ItemCount reports 0.
					if(serviceID == vsinfo.VirtualService.ServiceID.ID)
					{
						LocalLog.Log("Got list of service components for serviceID=" + serviceID);
						m_serviceList = vsinfo.VirtualServiceComponents;
					}
				}
				m_DataSource = m_serviceList;
			}
			catch(Exception e)
			{
				this.SetErrorMessage("Failed to get the list of service components", e);
				// An empty array lets the list render with no rows after a failed load.
				m_serviceList = new VirtualServiceComponentData[]{};
				m_DataSource = m_serviceList;
			}
		}

		override public void SetActualDataSource() 
		{ 
			// Rebuilds a typed array from m_DataSource, which must be an object[] of
			// VirtualServiceComponentData or the casts throw.
			m_serviceList = new VirtualServiceComponentData[((object[])m_DataSource).Length];
			//copy over
			for (int i = 0; i < ((object[])m_DataSource).Length; i++ ) {
				m_serviceList[i] = (VirtualServiceComponentData)(((object[])m_DataSource)[i]);
			}
			m_DataSource = m_serviceList;
		}

		override public int ItemCount
		{
			get 
			{ 
				int count = 0;
				try
				{
					// A null list makes this throw; the empty catch turns that into 0.
					count = m_serviceList.Length;
				}
				catch (Exception)
				{
				}
				return count;
			}
		}
		override public DataView GetPage(int page)
		{
			DataTable mytblFlipData = new DataTable("Fliplist Data Table");
			DataRow myslFlipDataRow;
			mytblFlipData.Columns.Add(new DataColumn("uid", typeof(System.Int32) ));
			mytblFlipData.Columns.Add(new DataColumn("ServiceComponentName",	typeof(System.String)));
			mytblFlipData.Columns.Add(new DataColumn("Version", typeof(System.String)));
			mytblFlipData.Columns.Add(new DataColumn("servicecomp" ,typeof(System.String)));
			mytblFlipData.Columns.Add(new DataColumn("status", typeof(System.Boolean)));
			mytblFlipData.Columns.Add(new DataColumn("servicestatus", typeof(System.Boolean)));
			mytblFlipData.Columns.Add(new DataColumn("removestatus", typeof(System.Boolean)));

			// Example: page 2, page size 10, 25 items gives begin 20 and end min(30, 25) = 25, so
			// rows 20 to 24; "uid" keeps that absolute index.
			int begin	= Math.Max(0, page * m_PageSize);
			int end		= Math.Min(begin + m_PageSize, ItemCount); 
			for(int count = begin; count < end; count++)
			{
				VirtualServiceComponentData vscinfo = m_serviceList[count];

				myslFlipDataRow = mytblFlipData.NewRow();
				myslFlipDataRow["uid"] = count;
				myslFlipDataRow["ServiceComponentName"] = _(vscinfo.DisplayName);
				myslFlipDataRow["Version"]				= vscinfo.Version;

				// Non-startable components keep these defaults: removable, status taken from
				// CurrentServiceStatus, toggle disabled.
				myslFlipDataRow["removestatus"]		=	true;
				myslFlipDataRow["status"]			=	vscinfo.CurrentServiceStatus;
				myslFlipDataRow["servicestatus"]	=	false;
				if (vscinfo.IsStartable)
				{
					// Startable components can be removed only while stopped, and the toggle is
					// enabled only while the service itself is running.
					myslFlipDataRow["removestatus"]		=	!vscinfo.CurrentStatus;
					myslFlipDataRow["status"]			=	vscinfo.CurrentStatus;
					myslFlipDataRow["servicestatus"]	=	vscinfo.CurrentServiceStatus;
				}

				// Create bundle
				ComponentIdentifierBundle identifiers = new ComponentIdentifierBundle();
				// Service ID comes from the constructor argument, not from the component.
				identifiers.serviceID = serviceID.ID;
                identifiers.componentID = vscinfo.ComponentID.ID;				
				
				// servicecomp is the CommandArgument
				myslFlipDataRow["servicecomp"] = ComponentIdentifierBundle.Serialize(identifiers);			
				mytblFlipData.Rows.Add(myslFlipDataRow);
			}
			return mytblFlipData.DefaultView;
		}
	}
}
