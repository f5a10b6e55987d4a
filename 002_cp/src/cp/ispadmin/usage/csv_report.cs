/*
 * Produces CSV usage reports as downloadable files. CVSReport turns a list of quota records into
 * comma-separated lines with limit, available, allocated and usage columns; which of these appear
 * depends on appliance mode and the reseller view. csv_options shows links to the report pages.
 * csv_organizations asks the provisioning engine for a prepared organizations report, polls until
 * it is done and sends it after localizing each field. csv_overview builds a summary and
 * per-service quota report itself, either for the current login or for one site or reseller chosen
 * by role ID. Both download pages replace the response with an attachment holding the report text.
 */
using System;
using System.Collections;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Minonex.WVH;
using Minonex.CP;

using LanmeFen.WVH;
using LanmeFen.DataBase;
using LanmeFen.UI.HTML;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using Minonex.CP.KnowledgeBase;
using LanmeFen;

using Minonex.ResourceManager;
using Minonex.CP.Lib;

using LanmeFen.UI.I18N;

namespace Minonex.CP.ispadmin.usage
{
    internal class CVSReport
    {
        /// <summary>
        /// Looks up the localized text for a message ID, giving these static helpers the same _
        /// shorthand the pages use.
        /// </summary>
        public static string _(string str)
        {
            return GlobalStrings.GetString(str);

        }


        #region generates CSV output for servicecomponent quotas
        /// <summary>
        /// Same rows without the leading name and domain columns; csv_overview uses this form.
        /// </summary>
        public static ArrayList RenderSingleComponentQuota(string service, string servicecomponent, QuotaData[] qlist, bool isReseller)
        {
            return RenderSingleComponentQuota("", "", service, servicecomponent, qlist, isReseller);
        }

        public static ArrayList RenderSingleComponentQuota(string name, string domain, string service, string servicecomponent, QuotaData[] qlist, bool isReseller)
        {
            ArrayList a = new ArrayList();
            // An empty or missing quota list yields null rather than an empty list, so callers
            // must check for null before iterating.
            if (qlist == null || qlist.Length == 0)
                return null;

            string output;
            double limit;
            string strLimit;
            double alloc;
            string strAlloc;
            double available;
            string strAvailable;
            double usage;
            string strUsage;
            foreach (QuotaData q in qlist)
            {
                output = "";
                // Name and domain columns are added only when non-empty, so the column count
                // changes with them.
                if (name != "")
                    output = output + name + ",";

                if (domain != "")
                    output = output + domain + ",";

                output = output + service + "," + servicecomponent + ",";
                output = output + q.quotaTypeData.description + ",";
                output = output + q.quotaTypeData.units + ",";

                // A null limit counts as 0; for an unlimited quota the number is replaced by the
                // MSGID_977 text.
                limit = (q.limit == null) ? 0 : (long)q.limit;

                if (q.isFinite)
                    strLimit = limit.ToString();
                else
                    strLimit = _("MSGID_977");

                output = output + strLimit + ",";

                // A reseller view reports subAllocated, what was handed on, while other views
                // report their own allocated amount; null counts as 0.
                if (isReseller)
                    alloc = (q.subAllocated == null) ? 0 : (long)(q.subAllocated);
                else
                    alloc = (q.allocated == null) ? 0 : (long)(q.allocated);

                // Appliance installs never get the available column. Example: limit 100 and
                // allocation 30 give 70; with isFinite false the MSGID_977 text is used instead.
                if (!Globals.IsAppliance)
                {
                    if (q.isFinite)
                    {
                        available = limit - alloc;
                        strAvailable = available.ToString();
                    }
                    else
                    {
                        strAvailable = _("MSGID_977");
                    }

                    output = output + strAvailable + ",";
                }

                // A negative allocation is written as the MSGID_977 text rather than a number.
                strAlloc = _("MSGID_977");
                if (alloc >= 0)
                {
                    strAlloc = alloc.ToString();
                }

                // The allocation column is dropped only for non-reseller views on an appliance.
                if (!Globals.IsAppliance || isReseller)
                    output = output + strAlloc + ",";

                usage = (q.usage == null) ? 0 : (long)(q.usage);
                strUsage = usage.ToString();

                output += strUsage;

                // Each row ends with CRLF, so callers can concatenate the strings directly.
                output += "\r\n";
                a.Add(output);

            }
            return a;
        }
        #endregion
        
    }
#region csv options page
    public class csv_options : UsagePage
    {
        private void Page_Load(object sender, System.EventArgs e)
        {
            // Builds the child controls only on the first request, not on postbacks.
            if (!Page.IsPostBack)
            {
                this.EnsureChildControls();
            }
        }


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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion

        /// <summary>
        /// Shows a view-only titled form with no buttons, followed by the table of report links.
        /// </summary>
        protected override void RenderCanvas(ref Html html)
        {
            FormTable myform = new FormTable();
            myform.Title = _("MSGID_82");
            myform.Mode = FormTableMode.View;
            myform.HasButtons = false;
            this.HelpId = "csv_usage_report_page";
            html = html + myform;

            html = html + _CreateLinksTable();

        }

        private Table _CreateLinksTable()
        {
            Table table = new Table();
            table.CssClass = "fliplist";
            table.Width = Unit.Percentage(100);
            table.BorderWidth = Unit.Pixel(1);
            table.CellPadding = 3;
            table.CellSpacing = 0;

            // The overview and resellers links appear only when sub-resellers are enabled; the
            // organizations link is always added. Rows alternate between the a and b divider
            // styles.
            if (ResellerAdminGlobals.SubResellersEnabled)
            {
                table.Rows.Add(_CreateLinkRow(_("MSGID_1052"), "csv_overview.aspx", "tableContent-rowDivider-a"));

                table.Rows.Add(_CreateLinkRow(_("MSGID_83"), "csv_resellers.aspx", "tableContent-rowDivider-b"));
            }

            table.Rows.Add(_CreateLinkRow(_("MSGID_84"), "csv_organizations.aspx", "tableContent-rowDivider-a"));
           
            return table;

        }

        /// <summary>
        /// Builds one two-cell row: the title takes 90 percent of the width, and a link opens the
        /// URL in the top frame.
        /// </summary>
        private TableRow _CreateLinkRow(string title, string url, string cssclass)
        {
            TableRow trow = new TableRow();
            trow.CssClass = cssclass;

            //create td for the title text
            TableCell tcell = new TableCell();
            tcell.Text = title; ;
            tcell.Width = Unit.Percentage(90);
            trow.Cells.Add(tcell);

            //create td for the link
            tcell = new TableCell();
            HyperLink linkcontrol = new HyperLink();
            linkcontrol.NavigateUrl = url;
            linkcontrol.Target = "_top";
            linkcontrol.Text = _("MSGID_517");
            linkcontrol.Style.Add("color", "#0000ff");
            tcell.Controls.Add(linkcontrol);
            trow.Cells.Add(tcell);

            return trow;
        }

    }
#endregion

#region csv organizations page
    public class csv_organizations : UsagePage
    {

        /// <summary>
        /// The report is sent when the engine finishes within the wait; otherwise an exception with
        /// a localized message is thrown.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            
            LocalLog.Log("Downloading CSV Report for all organizations.");

            if (IsFileReady())
            {
                SendFile();
            }
            else
            {
                throw new Exception(_("MSGID_434"));
            }

		}

        /// <summary>
        /// Requests a new organizations report and checks completion up to 10 times, with 10
        /// seconds between checks, so the request waits at most about 100 seconds.
        /// </summary>
        private bool IsFileReady()
        {
            //wait for a max of 100 seconds

            int max_count = 10;
            
            IProvEngineConn conn = ConnectionManager.CurrentProvEngine();
            // The ID returned here names the job whose completion is checked in the loop.
            string fid = conn.AsyncGetCSVReport(ReportType.SITES);
            while ( max_count-- > 0 )
            {
                if ( conn.CheckCompletion(fid) )
                {
                    return true;
                }
                System.Threading.Thread.Sleep(10000);
            }

            return false;
        }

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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion

        /// <summary>
        /// Empty because this page writes the file straight to the response from Page_Load.
        /// </summary>
        protected override void RenderCanvas(ref Html html)
        {
            
        }

        /// <summary>
        /// translates the .net csv strings to localized csv strings
        /// </summary>
        /// <param name="cvs_report"></param>
        /// <returns></returns>
        private string I18NConvert(string cvs_report)
        {
            //translate resourcenames into appropriate language
            string[] lines = cvs_report.Split(',');
                        
            // Starting from null works because string concatenation treats null as empty. Every
            // comma-separated piece is passed through the localizer and rejoined with commas;
            // since the split is on commas only, a line break stays inside its piece and is looked
            // up with it.
            string localizedReport = null;
            for (int i = 0; i < lines.Length; i++)
            {
                // The last piece gets no trailing comma, so a report "a,b" comes back as the two
                // localized pieces joined by one comma.
                if (i == lines.Length - 1)
                    localizedReport = localizedReport + _(lines[i]);
                else
                    localizedReport = localizedReport + _(lines[i]) + ",";
            }
            return localizedReport;
        }

        /// <summary>
        /// Fetches the finished report, localizes it and replaces the whole response with it.
        /// </summary>
        private void SendFile()
        {
			try {

                this.EnsureChildControls();
                
                IProvEngine conn = ConnectionManager.CurrentProvEngine();

				string fileContent = conn.GetCSVReport(ReportType.SITES);
                fileContent = I18NConvert(fileContent);

			    this.Page.Response.ClearHeaders(); 
				this.Page.Response.Clear();
				this.Page.Response.Expires = -1;
				this.Page.Response.Buffer = true; 
				this.Page.Response.AddHeader("Pragma", "no-store");
				this.Page.Response.ContentType = "application/octet-stream";
				this.Page.Response.AppendHeader("Content-Disposition", "attachment; filename=organizations_csv_report.txt");
			    this.Page.Response.Flush(); 

				this.Page.Response.Write(fileContent);
			    this.Page.Response.End(); 

			}catch(System.Exception e){                
                // A failure while fetching or sending is shown as an error message on the page
                // instead of propagating.
                SetErrorMessage("An error was encountered while generating the report : "+ e.Message);
			}
		}
	}
#endregion

#region csv_overview page
    public class csv_overview : UsagePage
    {
        private void Page_Load(object sender, System.EventArgs e)
        {

			LocalLog.Log("Downloading Report.");

            // roleid selects one site or reseller and type says which kind; each one present is
            // also kept in the session, and a missing one becomes an empty string.
            String roleid = Request.QueryString["roleid"];
            String reporttype = Request.QueryString["type"];

            if (roleid != null)
            {
                Session["selectedRoleId"] = Request.QueryString["roleid"];
            }
			else
            {
                roleid = "";
			}

            if (reporttype != null)
            {
                Session["csv_reporttype"] = Request.QueryString["type"];
            }
            else
            {
                reporttype = "";
            }

            SendFile(roleid, reporttype);
		}

		protected override void RenderCanvas(ref Html html)
		{
		}

        /// <summary>
        /// Builds the whole CSV text. It writes a header line and a values line of counts, then a
        /// header for quota rows, then the quota rows of every service followed by those of each of
        /// its components.
        /// </summary>
        private string getCSVReport(String roleid, String type)
        {


            IProvEngineConn conn = ConnectionManager.CurrentProvEngine();

            string dname = "";
            string name = "";
            bool resellers_enabled = false;
            bool isReseller;

            // if site or reseller
            string domain_info = "";

            OUKey roleOUID;

            // With a role ID the report covers one entity; int.Parse throws on a non-numeric
            // value, which SendFile catches.
            if (roleid != "")
            {
                SearchObject s;
                int rid;
                RoleData role;
                s = new SearchObject();
                rid = int.Parse(roleid);

                role = new RoleData(rid);

                // type "org" looks up a site by role ID; any other value looks up a reseller.
                // Either way only the first match is used, its OUID scopes the capacity and
                // summary calls below, and a role name is stored in the login level data.
                if (type == "org")
                {
                    //sites
                    s.AddComparison("RoleID", rid);
                    SiteDataList slist = conn.GetSiteDataList(s);
                    dname = slist.sites[0].DisplayName;
                    name = slist.sites[0].Name;
                    roleOUID = slist.sites[0].OUID;
                    Globals.LoginLevelData["RoleName"] = name;

                    isReseller = false;
                }
                else
                {
                    //resellers;
                    s.AddComparison("RoleID", rid);
                    ResellerDataList rlist = conn.GetResellerDataList(s);
                    dname = rlist.resellers[0].DisplayName;
                    name = rlist.resellers[0].Name;
                    roleOUID = rlist.resellers[0].OUID;

                    resellers_enabled = rlist.resellers[0].EnableSubResellers;
                    Globals.LoginLevelData["RoleName"] = "SubReseller (" + name + ")";

                    isReseller = true;
                }
            }
            else
            {
                //siteadmin(overview) or resellers(overview)
                isReseller = true;
                // No role ID means the current login's own overview: a null OUID, reseller-style
                // allocation and the login's own sub-reseller setting.
                roleOUID = null;
                resellers_enabled = ResellerAdminGlobals.SubResellersEnabled;
                Globals.LoginLevelData["RoleName"] = Globals.WorkingDomain;
            }

            //resellersummary

            // RETURNS THE RESELLER INFO INCLUDING THE SUMMARY INFORMATION
            ResellerServiceInfo[] sinfoList = conn.GetResellerCapacity(roleOUID, null);
            LanmeFen.WVH.EDictionary summary = conn.GetResellerUsageSummary(roleOUID);

            // First header line: name and domain columns only when a type was given, then services
            // and components, resellers when sub-resellers are enabled, and organizations unless
            // the report is for a single organization.
            if (type != "")
            {
                domain_info = domain_info + _("MSGID_1035") + "," + _("MSGID_821") + ",";
            }
            domain_info = domain_info + _("MSGID_577") + "," + _("MSGID_1060");

            if (resellers_enabled)
            {

                domain_info = domain_info + "," + _("MSGID_512");
            }
            if (type != "org") {
                domain_info = domain_info + "," + _("MSGID_184");
            }
            domain_info = domain_info + "\r\n";

            if (type != "")
            {
                //print the name
                domain_info = domain_info + dname + "," + name + ",";
            }

            // Values line in the same order. Example: 2 services with 3 and 1 components give
            // "2,4", followed by the reseller and site counts from the summary when those columns
            // are present.
            int ncomponents = 0;
            for (int i = 0; i < sinfoList.Length; i++)
            {
                ncomponents += sinfoList[i].ComponentList.Length;
            }

            string summarystr = sinfoList.Length + "," + ncomponents;
            if (resellers_enabled) {
                int nresellers = (int)(summary["resellers"]);
                summarystr = summarystr + "," + nresellers;
            }
            if (type != "org") {
                int my_nous = (int)(summary["sites"]);
                summarystr = summarystr + "," + my_nous;
            }

            domain_info = domain_info + summarystr;

            domain_info = domain_info + "\r\n";

            // Quota header kept in step with RenderSingleComponentQuota: service, component,
            // description, units, limit, available off appliances, allocation, usage. For an
            // organization the allocation column is headed MSGID_908 and appears only off
            // appliances; otherwise it is headed MSGID_471. This matches that method's isReseller
            // rule.
            domain_info = domain_info + _("MSGID_980") + "," + _("MSGID_1108")
                                      + "," + _("MSGID_357") + "," + _("MSGID_1080") + "," + _("MSGID_483") + ",";

            if (!Minonex.CP.Lib.Globals.IsAppliance)
                domain_info = domain_info + _("MSGID_227") + ",";
            
            if (type == "org") {
                if (!Minonex.CP.Lib.Globals.IsAppliance)
                    domain_info = domain_info + _("MSGID_908") + ",";
            }
            else {
                domain_info = domain_info + _("MSGID_471") + ",";
            }

            domain_info = domain_info + _("MSGID_318");

            domain_info = domain_info + "\r\n";

            // GENERATE THE STRING FROM THE SERVICE INFORMATION

            for (int i = 0; i < sinfoList.Length; i++)
            {
                ResellerServiceInfo sinfo = sinfoList[i];

                // Service-level quotas are written with the MSGID_1013 text in the component
                // column; a null result, meaning no quotas, adds nothing.
                ArrayList a = CVSReport.RenderSingleComponentQuota(_(sinfo.Service.ServiceDisplayName), _("MSGID_1013"), sinfo.Quotas, isReseller);

                if (a != null)
                {
                    foreach (string l in a)
                        domain_info = domain_info + l;
                }


                // Then each component's quotas follow under its own localized name.
                foreach (ResellerServiceComponentData servicecomponent in sinfo.ServiceComponents)
                {
                    a = CVSReport.RenderSingleComponentQuota(_(sinfo.Service.ServiceDisplayName), _(servicecomponent.DisplayName), servicecomponent.Quotas, isReseller );

                    if (a != null)
                    {
                        foreach (string l in a)
                            domain_info = domain_info + l;
                    }
                }
            }
            return domain_info;



        }

		/// <summary>
		/// Builds the report before touching the response, so a failure while building leaves the
		/// page to show the error instead of a partial download.
		/// </summary>
		private void SendFile(String roleid, String type)
		{
			try {

                this.EnsureChildControls();
                String output = getCSVReport(roleid, type);
				
				// Return the file
			    this.Page.Response.ClearHeaders(); 
				this.Page.Response.Clear();
				this.Page.Response.Expires = -1;
				this.Page.Response.Buffer = true; 
				this.Page.Response.AddHeader("Pragma", "no-store");
				this.Page.Response.ContentType = "application/octet-stream";
				// Same no-cache attachment headers as the organizations download, under a
				// different file name.
				this.Page.Response.AppendHeader("Content-Disposition", "attachment; filename=csv_report.txt");
			    this.Page.Response.Flush(); 

				this.Page.Response.Write(output);
			    this.Page.Response.End(); 

			}catch(System.Exception e){                
                SetErrorMessage("An error was encountered while generating the report : "+ e.Message);
			}
		}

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
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
    }
#endregion

}
