using System;
using System.Collections;
using System.Web.UI;
using System.Web.UI.WebControls;
using Minonex.BusinessLogic;
using Minonex.BusinessLogic.VDC;
using Minonex.Interfaces;
using Minonex.Interfaces.Resellers;
using LanmeFen.UI;
using LanmeFen.UI.Converters;
using Minonex.ResourceManager;
using Minonex.Singletons;
using Minonex.Utils.Lib;
using Minonex.Utils.Lib.Exceptions;
using Minonex.WVH;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.Controls;
using Minonex.CP.ispadmin.rm;

namespace Minonex.CP.ispadmin.reseller {
	public class SpecialServiceInfo_QuotaTable : Minonex.CP.ispadmin.rm.ServiceInfo_QuotaTable {

		protected Hashtable _capacity;

		public SpecialServiceInfo_QuotaTable(ServiceInfo sinfo, ResellerServiceInfo rsinfo) : base(sinfo) {
			_capacity = new Hashtable();
			DigestCapacity(rsinfo);
		}

		public SpecialServiceInfo_QuotaTable(ServiceInfo sinfo, ResellerServiceInfo[] Capacity) : base(sinfo) {
			_capacity = new Hashtable();
			foreach(ResellerServiceInfo rsinfo in Capacity) {
				DigestCapacity(rsinfo);
			}
		}

		//
		// Since ResellerServiceInfo is able to provide structured info,
		// we no longer need to rely on "Label."
		//
		protected virtual void DigestCapacity(ResellerServiceInfo rsinfo) {
			if (rsinfo == null) { return; }
			// make it easier to find.

			// service self.
			if(rsinfo.Quotas!=null) {
				foreach(QuotaData qd in rsinfo.Quotas) {
					_capacity[QGQT2String(qd)] = qd;
				}
			}
			// and each of the service components
			foreach(ResellerServiceComponentData rcd in rsinfo.ServiceComponents) {
				if(rcd.Quotas!=null) {
					foreach(QuotaData qd in rcd.Quotas) {
						_capacity[QGQT2String(qd)] = qd;
					}
				}
			}
		}


		/// <summary>
		/// override this to return quota data, which reflect the "sold" state.
		/// </summary>
		/// <param name="quotaGroupID"></param>
		/// <param name="qtlist"></param>
		/// <returns></returns>
		protected override QuotaData[] MapQuotaTypes2QuotaData(string quotaGroupID, QuotaTypeData[] qtlist) {
			QuotaData[] qdlist = base.MapQuotaTypes2QuotaData(quotaGroupID, qtlist);
			// take care of the details ourselves.
			for(int idx=0; idx<qdlist.Length; ++idx) {
				QuotaData q = _capacity[QGQT2String(qdlist[idx])] as QuotaData;
				if(q!=null){
					qdlist[idx] = q;
				}
			}
			return qdlist;
		}

		protected static string QGQT2String(QuotaData qd) {
			return String.Format("{0};{1}", qd.quotaGroupId, qd.quotaTypeId).ToUpper();
		}
	}

}
