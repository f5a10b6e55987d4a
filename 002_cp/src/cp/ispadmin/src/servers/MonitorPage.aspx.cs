/*
 * Base for monitor pages. RenderForm builds the left-side monitor toolbar, hands it to
 * SetDiveInToolbar, and then lets the subclass fill the page content through RenderCanvas before
 * the HTML is set.
 */
namespace Minonex.CP.ispadmin.servers
{
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.HtmlControls;
	using System.Web.UI.WebControls;
	using System.Web.UI.WebControls.WebParts;


	using Minonex.CP.common.widgets;
	using LanmeFen.UI;

	/// <summary>
	/// Summary description for MonitorPage.
	/// </summary>
	abstract public class MonitorPage : ISPAdminPage
	{
		protected MonitorToolbar toolbar;

		/// <summary>
		/// The ref parameter lets a subclass replace html outright, as monitor.aspx does with html
		/// = html + flist.
		/// </summary>
		abstract protected void RenderCanvas(ref Html html);

		public override void RenderForm()
		{
			Html html = new Html();
			toolbar = new MonitorToolbar(LanmeFen.UI.IEToolbar.Position.Left);
			SetDiveInToolbar(toolbar);

			RenderCanvas(ref html);
			SetHtml(html);
	
		}
	}
}
