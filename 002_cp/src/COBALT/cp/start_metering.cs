namespace Minonex.CP.ispadmin.usage
{
	using System;
	using System.Web;
	using Minonex.CP.Lib;
	using LanmeFen;
	using LanmeFen.UI;
	using Minonex.WVH;

	/// <summary>
	/// This page will be diaplyed after starting metering. Then will switch to report page.
	/// </summary>
	public class start_metering  : ISPAdminPage
	{
		#region web form designer generated code
		protected override void OnInit(EventArgs e)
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

		private void Page_Load(object sender, System.EventArgs e)
		{
			try
			{
				IProvEngineConn conn = ConnectionManager.CurrentProvEngine();
				string urn = conn.AsyncCollectUsage();
				// the rest of the method will not get executed on RedirectToAsyncStatusPage is called
				// since the function will perform a Response.End()
				ISPAdminGlobals.RedirectToAsyncStatusPage(urn, "overview.aspx");	
			}
			catch (System.Threading.ThreadAbortException ex)
			{
				// we have to rethrow this exception since it is a workflow execution
				// control mechanism that is unaffected by the call to Response.End()
				throw ex;
			}
			catch(Exception err)
			{
				SetSessionErrorMessage(@_("MSGID_216"), err);
				Response.Redirect("overview.aspx");
				throw;
			}
		}
	}
}
