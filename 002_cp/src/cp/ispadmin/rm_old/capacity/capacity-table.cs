using System;
using System.Collections;

using Minonex.Interfaces.Provisioning;
using LanmeFen;
using LanmeFen.WVH;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using Minonex.ProvisioningEngine.ExternalTypes.ServiceYVersions.UsEn;
using Minonex.WVH;
using Minonex.ResourceManager;

namespace Minonex.CP.ispadmin.rm.capacity
{
#region Info Form
	public class CapacityInfoForm : FormTable
	{
		private int _poolID;

		public CapacityInfoForm(int poolid)
		{
			_poolID = poolid;
		}

		protected override void OnInit(EventArgs e)
		{
			Rows.Add(new TextBoxRow("Service",
				_("MSGID_980")));
			Rows.Add(new TextBoxRow("SourcePool",
				_("MSGID_168")));
		}

		public void LoadForm(CapacityData info)
		{
			SortedList sl = new SortedList();

			// description of the service for which this capacity applies
			sl["Service"] = info.quotaGroupData.description;

			// Debit side is the source of the capacity
			sl["SourcePool"] = info.debitPoolName;

			// if this pool is the capacity holding pool
			if((int) info.poolId == _poolID)
			{
				Rows.Add(new TextBoxRow("CurrentPool",
					_("MSGID_965")));
				// current pool is the capacity holding pool
				sl["CurrentPool"] = info.poolData.name;
			}

			// if this pool is the source of the capacity
			if((int) info.debitPoolId == _poolID)
			{
				Rows.Add(new TextBoxRow("SoldTo",
					_("MSGID_495")));
				// the capacity went to the role of the holding pool
				sl["SoldTo"] = info.poolData.roleData.name;
			}

			if(info.resourceId != null)
			{
				Rows.Add(new TextBoxRow("ProvisionedOn",
					_("MSGID_518")));
				sl["ProvisionedOn"] = info.resourceName;
			}

			SetFormProperties(sl);
		}
	}
#endregion
}
