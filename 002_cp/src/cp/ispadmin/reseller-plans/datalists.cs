/*
 * Builds the rows of a fliplist of reseller plan templates fetched from the provisioning engine.
 * GetData loads the plan list into m_ResellerPlansList and writes one table row per plan, each row
 * keyed by its array position. It also renders the service components of each plan as a strip of
 * icon links.
 */
using System;
using System.Data;
using Minonex;
using LanmeFen;
using LanmeFen.DataBase;
using LanmeFen.UI;
using LanmeFen.UI.Fliplist;
using LanmeFen.WVH;
using Minonex.WVH;
using Minonex.WVH.ServiceFrontendPlugin;
using Minonex.CP.Lib;
using Minonex.CP.services;

namespace Minonex.CP.ispadmin.resellerplans
{
	public class ResellerPlansDataList : DataSource 
	{
		/// <summary>
		/// GetData fills this on each call. Row uid values are indexes into this array, so it must
		/// not be replaced between building the view and resolving a chosen row.
		/// </summary>
		public ResellerPlanInfo[] m_ResellerPlansList;
		protected SearchObject _searchObject = null;

		public ResellerPlansDataList() 
		{
		}

		/// <summary>
		/// With enabledFilter true, the search asks only for plans whose Enabled field equals 1.
		/// Otherwise _searchObject stays null and is passed to the engine as null.
		/// </summary>
		public ResellerPlansDataList(bool enabledFilter) : this() 
		{
			if(enabledFilter) {
				_searchObject = new SearchObject();
				_searchObject.AddComparison
					(new Comparison("Enabled", 1));
			}
		}

		protected override DataView GetData()
		{
			DataTable planTable = new DataTable("Fliplist Data Table");
			
			planTable.Columns.Add(new DataColumn("uid", typeof(int)));
			planTable.Columns.Add(new DataColumn("name", typeof(string)));
			planTable.Columns.Add(new DataColumn("desc", typeof(string)));
			planTable.Columns.Add(new DataColumn("status", typeof(bool)));
			planTable.Columns.Add(new DataColumn("select", typeof(string)));
			planTable.Columns.Add(new DataColumn("servicecomp", typeof(string)));
			
			try 
			{
				IProvEngineConn iprovEngineConn = ConnectionManager.CurrentProvEngine();
				m_ResellerPlansList = iprovEngineConn.GetResellerTemplateInfoList
					(_searchObject).plans;
			}
			catch(Exception)
			{
				// Any failure while fetching is swallowed and yields an empty array, so the view
				// has no rows instead of the page failing.
				m_ResellerPlansList = new ResellerPlanInfo[0];
			}
			
			for(int i = 0; i < m_ResellerPlansList.Length;i++)
			{
				ResellerPlanData data = m_ResellerPlansList[i].ResellerPlan;
				DataRow datarow = planTable.NewRow();
				// The uid is the position in m_ResellerPlansList, not an identifier from the
				// engine; the third plan gets uid 2.
				datarow["uid"] = i;
				datarow["name"] = data.Name;
				datarow["desc"] = data.Description;
				datarow["status"] = data.Enabled; 
				datarow["select"] = data.Name;
					
				string tmpStr = "";
					
				ServicePlanConfigInfo[] servicecomponentList = (ServicePlanConfigInfo[])m_ResellerPlansList[i].ServicePlanConfigs;

				foreach (ServicePlanConfigInfo curServiceComponent in servicecomponentList)
				{
					ServiceComponentPlanConfigData[] servicecomponents= curServiceComponent.ServiceComponentPlanConfigs;
					foreach (ServiceComponentPlanConfigData curComponent in servicecomponents)
					{
						ServiceComponentID scid = new ServiceComponentID(curComponent.Name, curComponent.Version);
						IVirtualServiceComponent svc = ServiceManager.GetVirtualServiceComponent(curComponent);
						// Components with no registered virtual component get no icon. A plan with
						// two components, one of them unknown, shows one link.
						if(svc != null)
						{
							tmpStr = tmpStr + "<a href=\"edit.aspx?resellerplan="+data.Name+"\"><img border=0 src=\""+svc.IconURL+"\" alt=\""+curComponent.Name+" "+curComponent.Version+"\"></a>&nbsp;&nbsp;";
						}
					}
				}					
					
				datarow["servicecomp"] = tmpStr;
				planTable.Rows.Add(datarow);
					
			}
				
			return planTable.DefaultView;
		}
	}//ResellerPlansDataList
}//namespace Minonex.CP.ispadmin.resellerplans
