/*
 * Supplies a data view listing one reseller's services, one row per entry of the Services array
 * captured at construction. GetData rebuilds the table on each call and marks every row as
 * editable and removable but not addable.
 */
namespace Minonex.CP.ispadmin.reseller
{
	using System.Data;
	using LanmeFen.DataBase;
	using LanmeFen.UI.FormTable;
	using Minonex.WVH;
	using Minonex.CP.Lib;
	using Minonex.CP.Lib.Widgets;

	public class SvcsListData : LanmeFen.DataSource
	{
	    private Minonex.WVH.ResellerServiceInfo[] m_editServiceList;
	    private Minonex.WVH.ResellerInfo resellerinfo;
	    public SvcsListData (Minonex.WVH.ResellerInfo resellerinfo)
	    {
	        this.resellerinfo = resellerinfo;
	        m_editServiceList = resellerinfo.Services;
	    }
	    protected override System.Data.DataView GetData ()
	    {
	        System.Data.DataTable dt = new System.Data.DataTable ("Fliplist Data Table");
	        dt.Columns.Add (new System.Data.DataColumn ("uid", typeof (int)));
	        dt.Columns.Add (new System.Data.DataColumn ("ServiceName", typeof (string)));
	        dt.Columns.Add (new System.Data.DataColumn ("ServiceVersion", typeof (string)));
	        dt.Columns.Add (new System.Data.DataColumn ("ServiceID", typeof (int)));
	        dt.Columns.Add (new System.Data.DataColumn ("addsvc", typeof (bool)));
	        dt.Columns.Add (new System.Data.DataColumn ("editsvc", typeof (bool)));
	        dt.Columns.Add (new System.Data.DataColumn ("removesvc", typeof (bool)));
            dt.Columns.Add ("movesvc", typeof (bool));
            
	        // An empty service array yields a table with columns but no rows.
	        for (int i = 0; i < m_editServiceList.Length; i++) {
	            Minonex.WVH.ResellerServiceInfo svc = m_editServiceList[i];
	            System.Data.DataRow row = dt.NewRow ();
	            // uid is the row's array index, so the first service gets 0 and the second gets 1.
	            row["uid"] = i;
	            row["ServiceName"] = _ (svc.Service.ServiceDisplayName);
	            row["ServiceVersion"] = svc.Service.ServiceVersion;
	            // Only the numeric ID of the service key is stored.
	            row["ServiceID"] = ((Minonex.WVH.Key)svc.Service.ServiceID).ID;
	            row["addsvc"] = false;
	            row["editsvc"] = true;
	            row["removesvc"] = true;
	            dt.Rows.Add (row);
	        }
	        return dt.DefaultView;
	    }
	}
}
