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
	/// <summary>
	/// Summary description for EditCapacityTable.
	/// </summary>
	public class EditCapacityQuotaTable : Minonex.CP.ispadmin.reseller.SpecialServiceInfo_QuotaTable, System.Web.UI.INamingContainer {
		// HoldQuotaFields in the variable among post back.
		protected IDictionary _QuotaFields;
		protected string _header;
		protected bool _isRevoke = false;

		/// <summary>
		///
		/// </summary>
		/// <param name="sinfo">information of service;</param>
		/// <param name="header">header of the edit column</param>
		/// <param name="capacity">the capacity of this reseller</param>
		public EditCapacityQuotaTable(ServiceInfo sinfo, string header, ResellerServiceInfo capacity)
			: base(sinfo, capacity) {
			_header		= header;
		}

		public EditCapacityQuotaTable(ServiceInfo sinfo, string header, ResellerServiceInfo capacity, bool isRevoke)
			: this(sinfo, header, capacity) {
			_isRevoke = isRevoke;
		}

		/// <summary>
		/// very interesting that we discovered that quota 99% quota related structure are static.
		/// </summary>
		protected override void InitializeQuotaColumns() {
			base.InitializeQuotaColumns();	// let base table to have its save
			// the IDictionary holds control with QGQT as key
			_QuotaFields = new Hashtable();
			QuotaColumns.Add(new EditServiceTotalQuotaColumn(_header, _QuotaFields, _isRevoke));
		}

		/// <summary>
		/// because the quotas are not quite static.
		/// We need to go through the list of HoldQuotaField ourselves.
		/// </summary>
		public QuotaData[] Quotas {
			get {
				EnsureChildControls();	// again force reinitialization.
				// very similar to the iteration on the ServiceInfo
				ArrayList result;	// quota list
				result = new ArrayList();
				foreach(QuotaGroupDetails qgd in _ServiceInfo.QuotaGroups) {
					ReadQuotasFromFields(qgd.quotaGroup.id, qgd.quotaTypes, result);
				}
				foreach(ServiceComponentData svccomp in _ServiceInfo.ServiceComponents) {
					ReadQuotasFromFields(svccomp.QuotaGroupID, svccomp.QuotaTypes, result);
				}
				return (QuotaData[])result.ToArray(typeof(QuotaData));
			}
		}
		private void ReadQuotasFromFields(string quotaGroupId, QuotaTypeData[] templates, ArrayList result) {
			foreach(QuotaTypeData qt in templates) {
				double aValue = GetQuotaValue(quotaGroupId, qt.id);
				QuotaData qd = new QuotaData();
				qd.quotaTypeId		= qt.id;
				qd.quotaGroupId		= quotaGroupId;
				qd.limit			= (aValue!=-1) ? aValue : 0;
				qd.isFinite			= (aValue!=-1) ? true : false;
				result.Add(qd);
			}
		}

		/// <summary>
		/// Check validity of reseller capacities.
		/// We throw the exception when we encoutner something wrong.
		/// </summary>
		protected double GetQuotaValue(string quotaGroupID, string quotaTypeID) {
			// call this function to reset everything properly
			string qgqt = QGQT2String(quotaGroupID, quotaTypeID);
			FiniteInfiniteBox fib = _QuotaFields[qgqt] as FiniteInfiniteBox;
			if (fib == null) {
				throw new InternalErrorException(_("MSGID_1129"));
			}
			string s;
			double aValue;
			if (fib != null && fib.Text != null) {
				try {
					aValue = double.Parse(fib.Text);
				}
				catch (FormatException e) {
					s = String.Format(_("MSGID_984"), fib.Text);
					throw new InternalErrorException(s, e);
				}
			}
			else  {
				return 0;	// not an issue becuase it is infinite
			}
			return aValue;
		}
		protected static string QGQT2String(string quotaGroupID, string quotaTypeID) {
			return String.Format("{0};{1}", quotaGroupID, quotaTypeID).ToUpper();
		}
	}
}
