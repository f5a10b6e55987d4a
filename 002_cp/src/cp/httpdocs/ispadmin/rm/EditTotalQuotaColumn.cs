/*
 * Turns each total cell into an editable FiniteInfiniteBox starting at "0". The box is registered
 * under "X" + quota id in the dictionary handed in by the owning table. A regex validator
 * accepting "-1" or digits is attached.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections;
using LanmeFen.UI.FormTable;
using Minonex.CP.Lib;
using Minonex.ResourceManager;

namespace Minonex.CP.ispadmin.rm {
public class EditTotalQuotaColumn:TotalQuotaColumn
{
	protected IDictionary m_QuotaControls;
	public EditTotalQuotaColumn(string header, IDictionary quotaControls): base(header)
	{
		m_QuotaControls = quotaControls;
	}

	public override void InitializeCell( QuotaData qdata, TableCell cell )
	{	
		FiniteInfiniteBox tbox = new FiniteInfiniteBox();
			
		cell.Controls.Add( tbox);
		
		// The ID must equal the key GetQuotaValue looks up, or the entered value reads back as 0.
		tbox.ID = "X" + qdata.id.ToString();
		tbox.Text = "0";
		m_QuotaControls[tbox.ID] = tbox;

		string errorMessage = string.Format( _("MSGID_327"),		
			qdata.quotaTypeData.description);

		RegexValidator validator = new RegexValidator(tbox, "(-1)|([0-9]*)",errorMessage);
		cell.Controls.Add(validator);
	}
}
}
