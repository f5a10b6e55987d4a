/*
 * Supplies the IP-address grid of one scope. GetData asks the provisioning engine for the scope's
 * addresses under the grid's search, records the engine's total count, and turns each address into
 * a row with its text form, a display status and its description. A failed query gives an empty
 * table and sets an error message instead of throwing. The single-letter status codes are the same
 * ones ScopesIPList's filters compare against.
 */
using System;
using System.Data;
using System.Web.UI;
using Minonex.CP.Lib;
using LanmeFen.DataBase;
using LanmeFen.UI;
using LanmeFen.UI.Fliplist;
using LanmeFen.UI.FormTable;
using Minonex.WVH;
using LanmeFen;

namespace Minonex.CP.ispadmin.ip_manager
{
	/// <summary>
	/// Summary description for IPListDataSource.
	/// </summary>
	internal class IPListDataSource:DBDataSource
	{
		private IPAddressDataCollection ipCollection;
		private int scopeID;
		/// <summary>
		/// Set to 0 when the engine query fails.
		/// </summary>
		private int found = 1;

		public IPListDataSource(int sid)
		{
			this.scopeID = sid;            
		}

		protected override DataView GetData(SearchObject search)
		{
			IPAddressData[] items;
			try
			{
				IProvEngineConn provEngine = ConnectionManager.CurrentProvEngine();
				ipCollection = provEngine.GetIPAddressDataCollection(search, new ScopeKey(scopeID));
				items = ipCollection.items;
				// itemCount is taken from the engine's totalCount, not from the length of items.
				itemCount = ipCollection.totalCount;
			}
			catch (Exception excp)
			{
				found = 0;
				// An empty array lets the table below be built with its columns but no rows.
				items = new IPAddressData[0];
				SetErrorMessage(_("MSGID_464"), excp);
			}

			DataTable dt = new DataTable("Fliplist Data Table");
			dt.Columns.Add(new DataColumn("ipaddress", typeof(System.String)));
			dt.Columns.Add(new DataColumn("status", typeof(System.String)));
			dt.Columns.Add(new DataColumn("description", typeof(System.String)));
			foreach (IPAddressData ip in items)
			{
				DataRow r = dt.NewRow();
				r["ipaddress"] = new System.Net.IPAddress(ip.IPAddress).ToString();
				// An address with an OUID counts as assigned ("A") even when it is also reserved.
				// Otherwise it is reserved ("R") or unused ("U").
				string status = ip.OUID != null ? "A" : (ip.Reserved ? "R" : "U");
				r["status"] = getDisplayStatus(status);
				r["description"] = ip.Description;
				dt.Rows.Add(r);
			}
			return dt.DefaultView;
		}

		public string getDisplayStatus(string status) 
		{
			// Codes other than R, A and U display as an empty string.
			switch(status)
			{
                case "R":
                    return _("MSGID_756");
                case "A":
                    return _("MSGID_404");
                case "U":
                    return _("MSGID_227");
				default:
					return "";
			}
		}
	}
}
