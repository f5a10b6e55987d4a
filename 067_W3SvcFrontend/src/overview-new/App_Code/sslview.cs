/*
 * Supplies the rows for an SSL certificate list. GetData builds the whole table in one pass from a
 * Hashtable of certificates keyed by ID, with one row per entry giving the key, common name,
 * issuer and validity dates.
 */
using System.Collections;
using LanmeFen;
using LanmeFen.UI.Fliplist;
using System.Data;

namespace Minonex.Services.w3svc
{
	public class SSLRecordListData : DataSource
	{
        private W3SvcVSCBackend _backend;
        private Hashtable _certTable = null;

        public SSLRecordListData(W3SvcVSCBackend backend, Hashtable certTable)
        {
            _backend = backend;
            // The table is held by reference, so the rows reflect its contents at the time GetData
            // runs.
            _certTable = certTable;
        }

		#region Datasource GetData()
		protected override DataView GetData()
		{
			// Create the data table for the list.
			DataTable dataTable = new DataTable("Fliplist Data Table");
			dataTable.Columns.Add(new DataColumn("KeyId", typeof(string)));
			dataTable.Columns.Add(new DataColumn("CommonName", typeof(string)));
			dataTable.Columns.Add(new DataColumn("Issuer", typeof(string)));
            dataTable.Columns.Add(new DataColumn("ValidFrom", typeof(string)));
            dataTable.Columns.Add(new DataColumn("ValidTill", typeof(string)));
            string key;
            W3SVCSSLCertificate cert;
            DataRow  dr;
            
            // Rows follow Hashtable enumeration order, which is unspecified. Each key must be a
            // string and each value a W3SVCSSLCertificate, or the casts fail.
            foreach (string addItemTuple in _certTable.Keys)
            {
                key = addItemTuple;
                cert = (W3SVCSSLCertificate)_certTable[key];
                dr = dataTable.NewRow();
                dr["KeyId"] = key;
                dr["CommonName"] = cert.CommonName;
                dr["Issuer"] = cert.Issuer;
                dr["ValidFrom"] = cert.ValidFrom;
                dr["ValidTill"] = cert.ValidTill;
                dataTable.Rows.Add(dr);
            }
			return dataTable.DefaultView;
		}
		#endregion
	}
}
