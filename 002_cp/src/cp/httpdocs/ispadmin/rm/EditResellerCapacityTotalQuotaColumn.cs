/*
 * Edit column that prefills its box with the quota's current limit instead of the "0" used by
 * EditTotalQuotaColumn. It still registers the box under "X" + id in the shared dictionary and
 * adds the same regex validator.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections;
using LanmeFen.UI.Controls;
using LanmeFen.UI.FormTable;
using Minonex.CP.Lib;
using Minonex.ResourceManager;

namespace Minonex.CP.ispadmin.rm.capacity {
public class EditResellerCapacityTotalQuotaColumn:EditTotalQuotaColumn
{
	public EditResellerCapacityTotalQuotaColumn(string header, IDictionary quotaControls)
		:base(header, quotaControls)
	{}

	public override void InitializeCell( QuotaData qdata, TableCell cell )
	{	
		// Held as a TextBox, so the TextBox branch of GetQuotaValue can read it.
		System.Web.UI.WebControls.TextBox tbox = new InfiniteNumericTextBox();

		cell.Controls.Add( tbox);

		tbox.ID = "X" + qdata.id.ToString();
		// A null limit counts as 0. A non-finite quota, or one equal to QUOTA_INFINITY_LIMIT, is
		// shown as "-1", the marker getQuota reads back as infinite. A finite 50 shows "50".
		double limit = ( qdata.limit == null)?0:(double)qdata.limit;
		string limitStr = limit.ToString();
		if ( ! ( (bool) qdata.isFinite) 
			|| limit == QuotaData.QUOTA_INFINITY_LIMIT  )
		{
			limitStr = "-1";
		}
		tbox.Text = limitStr;
		m_QuotaControls[tbox.ID] = tbox;
		
		string errorMessage = string.Format( _("MSGID_327"),		
			qdata.quotaTypeData.description);

		RegexValidator validator = new RegexValidator(tbox,
			"(-1)|([0-9]*)",errorMessage);
		cell.Controls.Add(validator);
	}	
}
}
