/*
 * Sends the site's capacity and quota figures as a downloadable comma-separated text file. On
 * load, SendFile builds the report and writes it as an attachment. _getCSVReport writes a header
 * line, then one line per quota of each capacity entry from the provisioning engine.
 * RenderSingleComponentQuota formats each quota line. The allocated column appears in the header
 * and in each line only when Globals.IsAppliance is false, so the column counts stay aligned.
 */
namespace Minonex.CP.siteadmin.summary {
	using System;

	using LanmeFen;
	using LanmeFen.UI;
	using Minonex.WVH;
	using Minonex.CP.Lib;
	public class cvsreport : SiteAdminPage {
		private void Page_Load(object sender, EventArgs e) {
			SendFile();
		}
		
		private string _getCSVReport() {

			System.Text.StringBuilder reportInitialString = new System.Text.StringBuilder();
			
			// Write the column headers
			reportInitialString.Append(_("MSGID_980"));
			reportInitialString.Append(",");
			// This header is the only one passed through HtmlUtil.Encode.
			reportInitialString.Append(HtmlUtil.Encode(_("MSGID_1108")));
			reportInitialString.Append(",");
			reportInitialString.Append(_("MSGID_357"));
			reportInitialString.Append(",");
			reportInitialString.Append(_("MSGID_1080"));
			reportInitialString.Append(",");
			reportInitialString.Append(_("MSGID_483"));
			reportInitialString.Append(",");
			
			if (!Globals.IsAppliance) 
			{
				reportInitialString.Append(_("MSGID_908"));
				reportInitialString.Append(",");
			}
			
			reportInitialString.Append(_("MSGID_318"));
			reportInitialString.Append("\r\n");
			
			// Convert it to a string
			string report = reportInitialString.ToString();
			
			Minonex.WVH.IProvEngineConn peConn = ConnectionManager.CurrentProvEngine();
			// Each capacity entry is a service. Each of its quotas gives one line, labelled with
			// the service name and the component name.
			foreach(CapacityDetails csq in peConn.GetSiteCapacity(null, null)) {
				foreach(QuotaExtData qd in csq.CapacityQuotas) {
					string tmp;
					if(qd.ServiceComponent == null) {
						// A quota without a service component gets a fixed label in the component
						// column.
						tmp = RenderSingleComponentQuota(_(csq.Service.DisplayName), _("MSGID_1013"), qd.QuotaData);
					} else {
						tmp = RenderSingleComponentQuota(_(csq.Service.DisplayName), _(qd.ServiceComponent.DisplayName), qd.QuotaData);
					}
					// A null result from a missing quota appends nothing, because concatenating
					// null leaves the string unchanged.
					if(tmp != "") {
						report += tmp;
					}
				}
			}
			return report;
		}
		
		private string RenderSingleComponentQuota(string service, string servicecomponent, Minonex.ResourceManager.QuotaData qdata) {
			if (qdata == null)
				return null;
			string res = "";
			res += service+",";
			res += servicecomponent+",";
			res += (qdata.quotaTypeData.description) +",";
			res += qdata.quotaTypeData.units + ",";
			// A null limit, allocation or usage is reported as 0.
			double limit = (qdata.limit == null ? 0 : (double)qdata.limit);
			string limitstr;
			// Infinite quotas show a translated word instead of the number.
			if((bool)(object)qdata.isFinite) {
				limitstr = limit.ToString();
			} else {
				limitstr = _("MSGID_977");
			}
			res += limitstr +",";
			
			if (!Minonex.CP.Lib.Globals.IsAppliance) 
			{
				double allocated = (qdata.allocated == null ? 0 : (double)qdata.allocated);
				string allocatedstr = allocated.ToString();
				res += allocatedstr+",";

			}
			
			double usage = (qdata.usage == null ? 0 : (double)qdata.usage);
			
            string usagestr = usage.ToString();
			res += usagestr ;
			
			// For example, limit 100, allocated 40 and usage 25 end the line with "100,40,25" and
			// CRLF; on an appliance, with "100,25".
			res += "\r\n";
			return res;

		}

		private void SendFile() 
		{
    		try 
    		{
      			EnsureChildControls();
      			string csvReport = _getCSVReport();
      			
      			Page.Response.ClearHeaders();
      			Page.Response.Clear();
      			Page.Response.Expires = -1;
				Page.Response.Buffer = true;

				Page.Response.AddHeader("Pragma", "no-store");
				Page.Response.ContentType = "application/octet-stream";
				// The attachment disposition makes the browser save the response as csv_report.txt
				// rather than display it.
				Page.Response.AddHeader("Content-Disposition", "attachment; filename=csv_report.txt");
				
				Page.Response.Flush();
				Page.Response.Write(csvReport);			
				Page.Response.End();
    }
    catch(Exception error) 
    {
    	SetErrorMessage ("An error was encountered while generating the report : " + error.Message);
    }
  }
    
        override protected void OnInit(EventArgs e) { 
			InitializeComponent();
			base.OnInit(e);
		}
		
		
		private void InitializeComponent() { 
			this.Load += new System.EventHandler(Page_Load);
		}

	}
}
