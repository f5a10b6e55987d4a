/*
 * Lists application pools in a paged Fliplist. listApplicationPools defines a linked name column
 * and a modify action, and both open configureAppPools.aspx with the pool name. AppPoolsListData
 * serves the rows page by page from a Hashtable of pool names.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using LanmeFen;
using LanmeFen.UI.Fliplist;
using LanmeFen.WVH;
using Minonex.WVH;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.I18N;
using Minonex.WVH.ServiceFrontendPlugin;

namespace Minonex.Services.w3svc
{
	public class listApplicationPools : Fliplist
	{
		protected override void OnInit(EventArgs e)
		{
			this.ID = "listApplicationPools";
			this.Title = _("MSGID_WVH_3AF8BD2A");

			HLinkColumn apppool = new HLinkColumn("apppool", _("MSGID_WVH_3AF8BD2A"));
			apppool.DataNavigateUrlField = "apppool";
			apppool.DataNavigateUrlFormatString = "configureAppPools.aspx?poolName={0}";
			AddColumn(apppool, true, true, false);

			ActionsColumn colIApplive = new ActionsColumn("apppool", _("MSGID_892"));
			colIApplive.Actions += new ActionLink(ActionType.Modify, "configureAppPools.aspx?poolName={0}");
			colIApplive.Command += new CommandEventHandler(this.ParentCommandHandler);
			colIApplive.ItemStyle.Width = new Unit(100, UnitType.Pixel);
			AddColumn(colIApplive);
		}
	}




	public class AppPoolsListData : DataSource
	{

		private System.Collections.Hashtable m_appPoollist;
		
		public AppPoolsListData(EDictionary data)
		{
			// The cast needs the passed object to be a Hashtable at run time; null gives an empty
			// list.
			if (data != null) 
				m_appPoollist = (Hashtable) data;
			else 
				m_appPoollist = new Hashtable();
		}

		public override DataView GetPage(int page)
		{
			DataTable dataTable = new DataTable("Fliplist Data Table");
			dataTable.Columns.Add(new DataColumn("apppool", typeof(string)));
			// With a page size of 10, page 2 starts at item 20 and stops at the lesser of 30 and
			// ItemCount; a negative page starts at 0.
			int startFrom = Math.Max(0,page * m_PageSize);
			for (int i = startFrom, pageCountFrom = Math.Min(startFrom + m_PageSize, ItemCount); i < pageCountFrom && i < m_appPoollist.Count; i++)
			{
				DataRow dataRow = dataTable.NewRow();
				// Entries are looked up by the integer key i, not by position, so the table is
				// expected to hold keys 0 through Count-1.
				dataRow["apppool"] = (string) m_appPoollist[i].ToString();
				dataTable.Rows.Add(dataRow);
			}
			return dataTable.DefaultView;
		}

		override public int ItemCount
		{
			get 
			{
				try
				{
					return m_appPoollist.Count;
				}
				catch (Exception)
				{
					return 0;
				}
			}
		}
	}
}
