/*
 * Lists parked domains in a paged Fliplist with name and host columns and an action column.
 * ParkedDomainListData splits each stored colon-separated string into a host and a name. It keeps
 * the whole string in pdtuple for the action column, which passes commands on to
 * ParentCommandHandler.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using LanmeFen;
using LanmeFen.UI.Fliplist;
using Action = LanmeFen.UI.Fliplist.Action;
using LanmeFen.WVH;
using Minonex.WVH;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.I18N;
using Minonex.WVH.ServiceFrontendPlugin;
using Minonex.WVH.ServiceFrontendPlugin.ExceptionPropagation;

namespace Minonex.Services.w3svc
{
	public class ParkedDomainList : Fliplist
	{
		protected override void OnInit(EventArgs e)
		{
			this.ID = "parkeddomains";
			this.Title = _("MSGID_WVH_32A99921");

			AddColumn("name", _("MSGID_WVH_1B8C70B0"), true, true, false);
			AddColumn("host", _("MSGID_WVH_36FECDA9"), true, true, false);
            ActionsColumn colIApplive = new ActionsColumn("pdtuple");
            colIApplive.Actions += new Action(ActionType.Other, false);
            colIApplive.Command += new CommandEventHandler(this.ParentCommandHandler);
            colIApplive.ItemStyle.Width = new Unit(120, UnitType.Pixel);
            AddColumn(colIApplive);
		}	
	}
	
	public class ParkedDomainListData : DataSource
	{

		private System.Collections.Hashtable m_parkeddomainlist;
		
		public ParkedDomainListData(EDictionary data)
		{
			// Null data gives an empty list; any other value must be a Hashtable at run time.
			if (data != null) 
				m_parkeddomainlist = (Hashtable) data;
			else 
				m_parkeddomainlist = new Hashtable();
		}

		public override DataView GetPage(int page)
		{
			DataTable dataTable = new DataTable("Fliplist Data Table");
			dataTable.Columns.Add(new DataColumn("Name", typeof(string)));
			dataTable.Columns.Add(new DataColumn("Host", typeof(string)));
			dataTable.Columns.Add(new DataColumn("pdtuple", typeof(string)));
			int startFrom = Math.Max(0,page * m_PageSize);
			for (int i = startFrom, pageCountFrom = Math.Min(startFrom + m_PageSize, ItemCount); i < pageCountFrom && i < m_parkeddomainlist.Count; i++)
			{
				DataRow dataRow = dataTable.NewRow();
				// Values are looked up by the integer key i, so entries are expected under keys 0
				// through Count-1.
				string processed = (string) m_parkeddomainlist[i];
				string [] str = processed.Split(':');
				dataRow["pdtuple"] = processed;
				// Each entry needs at least three colon-separated parts: "x:example.com:shop"
				// gives host "example.com" and name "shop", and the first part is kept only in
				// pdtuple.
				dataRow["host"] = str[1];
                // "name" and "host" find the Name and Host columns because DataTable column lookup
                // ignores case when only one column matches.
                dataRow["name"] = str[2];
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
					return m_parkeddomainlist.Count;
				}
				catch (Exception)
				{
					return 0;
				}
			}
		}
	}
}
