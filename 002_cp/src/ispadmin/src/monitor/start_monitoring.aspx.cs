namespace Minonex.CP.ispadmin.monitor 
{
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Minonex.CP.Lib;

using Minonex.WVH;

	/// <summary>
	/// 		Summary description for start_monitoring.
	/// </summary>
	public class start_monitoring : ISPAdminPage
	{
		#region Event Handlers
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here
				
			IProvEngineConn provEngine = ConnectionManager.CurrentProvEngine();
			string Url = provEngine.AsyncUpdateServersStatus();
			Minonex.CP.Lib.ISPAdminGlobals.RedirectToAsyncStatusPage(Url,"monitor.aspx");
		}
		#endregion

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
