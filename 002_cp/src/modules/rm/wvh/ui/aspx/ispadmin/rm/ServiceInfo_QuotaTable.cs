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

namespace Minonex.CP.ispadmin.rm {
	/// <summary>
	/// Generic QuotaTable for ServiceInfo to render all the services and their service components.
	/// </summary>
	public class ServiceInfo_QuotaTable : GenericServiceQuotaTable {
		protected ServiceInfo _ServiceInfo;

		/// <summary>
		/// the member variable in ServiceInfo is static.
		/// </summary>
		/// <param name="rsinfo"></param>
		public ServiceInfo_QuotaTable(ServiceInfo rsinfo) {
			_ServiceInfo = rsinfo;
		}

		protected override string GetServiceName() {
			return _(_ServiceInfo.Service.DisplayName);
		}

		protected override QuotaData[] GetServiceQuotaDatas() {
			// for this service level,
			// there may be multiple quota group.
			// we enumerated and accumulate on the same list.
			ArrayList result = new ArrayList();
			QuotaData[] svc_qdatalist;
			foreach(QuotaGroupDetails quotaGroupDetails in _ServiceInfo.QuotaGroups) {
				svc_qdatalist = MapQuotaTypes2QuotaData(quotaGroupDetails.quotaGroup.id, quotaGroupDetails.quotaTypes);
				foreach(QuotaData qd in svc_qdatalist) { result.Add(qd); }
			}
			return (QuotaData[])result.ToArray(typeof(QuotaData));
		}

		protected override object[] GetServiceComponentObjects() {
			return _ServiceInfo.ServiceComponents;
		}
		protected override string GetServiceComponentName(object svccomp) {
			ServiceComponentData data = (ServiceComponentData)svccomp;
			return _(data.DisplayName);
		}
		protected override QuotaData[] GetServiceComponentQuotaDatas(object svccomp) {
			ServiceComponentData data = (ServiceComponentData)svccomp;
			return MapQuotaTypes2QuotaData(
				data.QuotaGroupID,
				data.QuotaTypes);
		}

		/// <summary>
		/// helper to convert a given QuotaGroupID and an array of QuotaTypeData into an array of Quota
		/// The returned array's allocated/limit is initialized to be 0 and given infinitie is set to false.
		/// </summary>
		/// <param name="quotaGroupID"></param>
		/// <param name="qtlist"></param>
		/// <returns></returns>
		protected virtual QuotaData[] MapQuotaTypes2QuotaData(string quotaGroupID, QuotaTypeData[] qtlist) {
			QuotaData[] qdlist = new QuotaData[qtlist.Length];
			int i = 0;
			foreach(QuotaTypeData qt in qtlist) {
				QuotaData qdata = new QuotaData();
				qdata.quotaGroupId	= quotaGroupID;
				qdata.quotaTypeId	= qt.id;
				qdata.quotaTypeData	= qt;

				// follow the default initialization for Quota, which seems to be wrong
				// at this moment.
				qdata.allocated		= 0.0;
				qdata.usage			= 0.0;
				qdata.limit			= 0.0;
				qdata.isFinite		= true;
				qdlist[i++] = qdata;
			}
			return qdlist;
		}
	}
}
