/*
 * Gives the reseller edit table its own column layout. The columns are description, then usage
 * only when ShowUsage is true, then the current total, then a TransferTotalQuotaColumn. That last
 * column shares m_QuotaControls, which the inherited getQuota reads.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using LanmeFen.UI;
using LanmeFen.UI.Fliplist;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.Controls;
using LanmeFen.DataBase;
using Minonex.CP.Lib;
using Minonex.WVH;
using Minonex.ResourceManager;

namespace Minonex.CP.ispadmin.rm.capacity
{
	/// <summary>
	/// EditResellerCapacityServiceQuotaTable can be used to edit a
	/// capacity by a reseller.
	/// </summary>
	public class EditResellerCapacityServiceQuotaTable:
		EditCapacityServiceQuotaTable
	{
		public EditResellerCapacityServiceQuotaTable(CapacityDetails capacity):base(capacity)
		{}

		
		protected override void InitializeQuotaColumns()
		{
			QuotaColumns.Add(new DescriptionQuotaColumn( ));
			// The flag is read when this method runs; the base constructor sets it true.
			if (ShowUsage)
			{
				QuotaColumns.Add(new UsageQuotaColumn());
			}
			QuotaColumns.Add(new TotalQuotaColumn(_("MSGID_227")));
			QuotaColumns.Add(new TransferTotalQuotaColumn(_("MSGID_430") , m_QuotaControls));
		}		
	}
}
