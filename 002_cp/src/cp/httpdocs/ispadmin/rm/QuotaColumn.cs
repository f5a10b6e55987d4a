/*
 * Base class for quota table columns: each subclass fills one TableCell for one QuotaData in
 * InitializeCell. The static helpers format values and read limits, using -1 as the infinite
 * marker.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Minonex.ControlPanel;
using LanmeFen.UI;
using LanmeFen.UI.I18N;
using Minonex.CP.Lib;
using LanmeFen.UI.Controls;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.Fliplist;
using Minonex.ResourceManager;

namespace Minonex.CP.ispadmin.rm {
public abstract class QuotaColumn {
	
	public string Header;

	public abstract void InitializeCell( QuotaData qdata, TableCell cell );
	
	public QuotaColumn(string header) {
		Header = header;
	}
	
	/// <summary>
	/// -1 becomes the MSGID_977 string. A finite non-zero limit adds a percentage, e.g. 30 of 200
	/// gives "30 (15%)". Anything else prints plainly, e.g. 2.5 gives "2.5".
	/// </summary>
	protected static EncLabel RenderQuotaValue( double val, double limit, bool limitIsFinite )
	{
		string str;

		if (val == -1) {
			str = _( "MSGID_977" );
		} else if (limitIsFinite && (limit != 0)) {
			// if the limit is finite then rather show percentage used
			double ratio = (double) val / limit;
			str = string.Format("{0:0.###} ({1:##0}%)", val, ratio * 100);
		} 
		else 
		{
			str = val.ToString("0.###");
		}

		return new EncLabel(str);
	}
	
	/// <summary>
	/// A null limit reads as 0; a non-finite quota reads as -1 whatever its stored limit.
	/// </summary>
	protected static double GetLimit(QuotaData qdata)
	{
		double limit = (qdata.limit == null) ? 0 : (double) qdata.limit;
		if (! ((bool) qdata.isFinite) )
		{
			limit = -1;			
		}
		return limit;
	}

	/// <summary>
	/// A null real_limit reads as 0.
	/// </summary>
	protected static double GetRealLimit(QuotaData qdata)
	{
		double real_limit = (qdata.real_limit == null) ? 0 : (double) qdata.real_limit;
		return real_limit;
	}
	
	/// <summary>
	/// Static so the static helpers and subclasses can look up strings through
	/// GlobalStrings.GetString.
	/// </summary>
	public static string _(string str)
	{
		return GlobalStrings.GetString(str);
	}
}
}
