/*
 * Supplies certificate rows to a list control. The constructor stores the certificate list and the
 * key table. ItemCount reports the list's size, or zero when the list is null. GetPage turns each
 * certificate into a row of a five-column table.
 */
namespace Minonex.Services.w3svc
{
	using System;
	using System.Data;
	using System.Collections;
	using System.Security.Principal;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	using Minonex.WVH.ServiceFrontendPlugin;
    using LanmeFen;
    using LanmeFen.UI;
	using LanmeFen.WVH;

	public class ISPSSLRecordListData : DataSource
	{
		
		private ArrayList AllCerts = null;
		private Hashtable CertTable = null;

		public ISPSSLRecordListData(ArrayList Certificates, Hashtable ct)
		{
			try
			{
				AllCerts = Certificates;
			        CertTable = ct;

		        }
			catch(Exception e)
			{
				string strErr=@_("MSGID_WVH_1D00F81F");
				SetErrorMessage(strErr,e);
			}
		}
		public override void SetActualDataSource()
		{
		}

		public override int ItemCount
		{
		    get
		    {
			    if (AllCerts != null)
				        return AllCerts.Count;
			    else
				        return 0;
		    }
		}

		public override DataView GetPage(int page)
		{
			DataTable dt = new DataTable("Fliplist Data Table");
			dt.Columns.Add(new DataColumn("KeyId", typeof(System.Int32)));
			dt.Columns.Add(new DataColumn("CommonName", typeof(System.String)));
			dt.Columns.Add(new DataColumn("Issuer", typeof(System.String)));
			dt.Columns.Add(new DataColumn("ValidFrom", typeof(System.String)));
			dt.Columns.Add(new DataColumn("ValidTill", typeof(System.String)));

			ArrayList Act_KeyArray = new ArrayList();
			// With no list, an empty table that still has all five columns is returned, so the
			// view keeps its schema.
			if (AllCerts == null) return dt.DefaultView;
			foreach (String key in CertTable.Keys) {
			    Act_KeyArray.Add(key.Substring("certificate".Length));
			}
			
			

			// KeyId is the certificate's position in the list, not a key from the certificate. For
			// example, the third certificate gets KeyId 2, so the value only identifies a
			// certificate within this list's order.
			for (int cCount = 0; cCount < AllCerts.Count; ++cCount)
			{
				
				W3SVCSSLCertificate ct = (W3SVCSSLCertificate)AllCerts[cCount];

				DataRow dr = dt.NewRow(); 
	 			
				dr["KeyId"] = cCount;
				dr["CommonName"] = ct.CommonName; 
				dr["Issuer"] = ct.Issuer;
				dr["ValidFrom"] = ct.ValidFrom;
				dr["ValidTill"] = ct.ValidTill;

				dt.Rows.Add(dr);
					
			}
			return dt.DefaultView;

		}
	}
}
