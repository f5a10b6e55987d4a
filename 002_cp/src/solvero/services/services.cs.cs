/*
 * Builds the data view behind a service list. It asks the current provisioning engine for every
 * service and turns each into one table row holding its translated name, version, numeric ID,
 * status, whether overview and edit pages exist, and an icon list of its components. If the engine
 * call fails, an error message is set and an empty table is returned, so the page still renders.
 */
using System;
using System.Data;
using Minonex.WVH;
using Minonex.WVH.ServiceFrontendPlugin;
using LanmeFen;
using LanmeFen.UI;
using LanmeFen.UI.Fliplist;
using Minonex.CP.Lib;
using Minonex.CP.services;

namespace Minonex.CP.ispadmin.services
{
	public class ServiceListData : DataSource
	{
		protected override DataView GetData()
		{
			DataTable table = new DataTable("Fliplist Data Table");
			table.Columns.Add(new DataColumn("uid", typeof(System.Int32)));
			table.Columns.Add(new DataColumn("ServiceName", typeof(System.String)));
			table.Columns.Add(new DataColumn("ServiceVersion", typeof(System.String)));
			table.Columns.Add(new DataColumn("ServiceID", typeof(System.Int32)));
			table.Columns.Add(new DataColumn("servicecomp", typeof(System.String)));
			table.Columns.Add("hasoverview", typeof(bool));
			table.Columns.Add("hasedit", typeof(bool));
			table.Columns.Add("ServiceStatus", typeof(bool));

			ServiceInfo[] list;
			try
			{
			    list = ConnectionManager.CurrentProvEngine().GetServiceInfoList();
			}
			catch (Exception e)
			{
				SetErrorMessage(_("MSGID_893"), e);
				// With an empty array the loop below adds no rows, so the view is empty but valid.
				list = new ServiceInfo[0];
			}

			for (int i=0; i<list.Length; ++i)
			{
				DataRow row = table.NewRow();

				ServiceInfo info = list[i];
				ServiceData servdata = info.Service;
				// uid is the row's position in the returned list, not a stored service key.
				row["uid"] = i;
				row["ServiceName"] = _(servdata.DisplayName);
				row["ServiceVersion"] = servdata.Version;
				row["ServiceID"] = ((Key)servdata.ServiceID).ID;
				row["ServiceStatus"] = servdata.ServiceStatus;

				// Both flags stay false unless a frontend service object is registered for this
				// service and exposes the matching page URL.
				row["hasoverview"] = false;
				row["hasedit"] = false;
				IService service = ServiceManager.GetService(info.Service);
				if (service != null)
				{
					row["hasoverview"] = service.OverviewPageURL      != null;
					row["hasedit"]     = service.EditPageURL          != null;
				}

				// A component gets an icon only when it resolves to a virtual component with an
				// icon URL. The label joins the translated name and version, so a component "X" at
				// version "1.2" is shown as "X 1.2".
				MinonexIconsList clist = new MinonexIconsList();
				foreach (ServiceComponentData cdata in info.ServiceComponents)
				{
					ServiceComponentID componentid = new ServiceComponentID(cdata.Name, cdata.Version);
					IVirtualServiceComponent cinstance = ServiceManager.GetVirtualServiceComponent(cdata);
					if (cinstance != null && cinstance.IconURL != null)
						clist += new MinonexIcon(cinstance.IconURL, String.Format("{0} {1}", _(cdata.DisplayName), cdata.Version));
				}
				row["servicecomp"] = clist;

				table.Rows.Add(row);
			}

			return table.DefaultView;
		}
	}
}
