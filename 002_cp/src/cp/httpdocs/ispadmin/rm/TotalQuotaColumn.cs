/*
 * Read-only column that shows a quota's limit.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Minonex.CP.Lib;
using LanmeFen.UI.Controls;
using LanmeFen.UI.FormTable;
using Minonex.ResourceManager;

namespace Minonex.CP.ispadmin.rm {
public class TotalQuotaColumn : QuotaColumn
{
	public TotalQuotaColumn() : this(_("MSGID_337"))
	{}
	
	public TotalQuotaColumn(string header):base(header)
	{}
	
	public override void InitializeCell(QuotaData qdata, TableCell cell)
	{
		double limit = GetLimit(qdata);		
		// Passing false skips the percentage: -1 gets the infinite text and other limits print
		// plainly.
		cell.Controls.Add( RenderQuotaValue( limit, 0 , false ));	
	}
}
}
