namespace Minonex.CP.ispadmin.usage
{
	using System;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Threading;
	using LanmeFen;
	using LanmeFen.UI;
	using LanmeFen.DataBase;
	using LanmeFen.UI.Fliplist;
	using Minonex.WVH;
	using Minonex.CP.Lib;
	using Minonex.CP.Utils;
	using Minonex.WVH.ServiceFrontendPlugin;
	using Minonex.ResourceManager;


	/// <summary>
	/// This page is used for showing CVS overview summary page.
	/// </summary>
	public class cvs_resellers : UsagePage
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
			LocalLog.Log("Downloading CSV Report for all resellers.");

			if (IsFileReady())
				SendFile();
			else
				throw new Exception(@_("MSGID_434"));
		}

		private bool IsFileReady()
		{
			int timeLimit = 10;
			IProvEngineConn conn = ConnectionManager.CurrentProvEngine();
			string urn = conn.AsyncGetCSVReport(ReportType.Reseller);
			while(timeLimit-- > 0)
			{
				if (conn.CheckCompletion(urn) == true)
					return true;
				System.Threading.Thread.Sleep(10000);
			}

			return false;
		}

		protected override void RenderCanvas(ref Html html)
		{
		}

		/// <summary>
		/// Convert the column name of an csv report into i18n character.
		/// </summary>
		/// <param name="cvs_report">csv report for translation.</param>
		/// <returns>the csv report with I18N transformed column names.</returns>
		private string I18NConvert(string cvs_report)
		{
			string src = cvs_report;

			string [] col_ary = src.Split(',');
			string dest = null;

			for(int i = 0; i < col_ary.Length; i++)
			{
				if (i == col_ary.Length - 1)
					dest+= @_(col_ary[i]);
				else
					dest += @_(col_ary[i]) + ",";
			}

			return dest;
		}


		private void SendFile()
		{
			try
			{
				this.EnsureChildControls();
				
				IProvEngine conn = ConnectionManager.CurrentProvEngine();
				string report = conn.GetCSVReport(ReportType.Reseller);
				report = I18NConvert( report );
				/// send out the report
				Page.Response.ClearHeaders();
				Page.Response.Clear();
				Page.Response.Expires = -1;
				Page.Response.Buffer = true;
				Page.Response.AddHeader("Pragma", "no-store");
				Page.Response.ContentType="application/octet-stream";
				Page.Response.AppendHeader("Content-Disposition","attachment; filename=resellers_csv_report.txt");
				Page.Response.Flush();
                Page.Response.Write(report);
                Page.Response.End();
			}
			catch(Exception e)
			{
				SetErrorMessage("An error was encountered while generating the report : " + e.Message); 
			}
		}
	}
}
