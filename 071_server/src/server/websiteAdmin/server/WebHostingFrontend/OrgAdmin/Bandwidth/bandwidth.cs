/*
 * Shows an organization's bandwidth usage for a date range the user picks. On the first request,
 * Page_Load fills the date form with today as both bounds. On a postback, RenderForm also builds a
 * read-only usage form. A "submit" command then parses and checks the two dates, fetches daily
 * bandwidth data for the current site's organization key and loads it into that usage form. Date
 * and retrieval errors are reported through SetErrorMessage.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Minonex.CP.siteadmin;
using LanmeFen;
using LanmeFen.UI;
using FormTable = LanmeFen.UI.FormTable;
using LanmeFen.WVH;
using Minonex.WVH;
using LanmeFen.UI.Controls;

namespace Minonex.CP.orgadmin.usage
{
	public class bandwidth : VirtualServicePage
	{
        private BandwidthForm m_bandwidth;
        private BandwidthUsage m_usage;
	
        /// <summary>
        /// Runs only on the first request. EnsureChildControls is called before m_bandwidth is
        /// used, because m_bandwidth is created in RenderForm. For example, on a given day both
        /// bounds get that day's short date string.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            if(!Page.IsPostBack)
            {
                LocalLog.Log(_("MSGID_WVH_89574A3"));
                EnsureChildControls();
                string dt = DateTime.Today.ToShortDateString();
                m_bandwidth.LoadData(dt,dt);
            }
        }

        /// <summary>
        /// Builds the page markup. The date form is always added, and its Command event routes
        /// button clicks to OnClick.
        /// </summary>
        public override void RenderForm()
        {
            Html tHtm = new Html();

            // Bandwidth Form
            m_bandwidth = new BandwidthForm();
            m_bandwidth.Mode = FormTable.FormTableMode.Edit;
            HelpId = "wvh_collecting_bandwidth_information_for_an_organization";
            m_bandwidth.Title = _("MSGID_WVH_5EEFCB3");
            m_bandwidth.Command += new CommandEventHandler(OnClick);
            tHtm += m_bandwidth;

            // Add some space..
            tHtm += HtmlUtil.Br();

            // Bandwidth Usage
            if( Page.IsPostBack)
            {
                // m_usage exists only on postbacks, and OnClick, which runs on a postback, relies
                // on it having been built here.
                m_usage = new BandwidthUsage();
                m_usage.Mode = FormTable.FormTableMode.View;
                m_usage.HasButtons  = false;
                m_usage.Title = _("MSGID_WVH_3B1DFDE9");
                tHtm += m_usage;
            }
        
            SetHtml(tHtm);
        }


        /// <summary>
        /// Only the "submit" command name is handled; any other command does nothing.
        /// </summary>
        private void OnClick(object sender, System.Web.UI.WebControls.CommandEventArgs e)
        {
            switch(e.CommandName)
            {
                case "submit":
                {
                    try
                    {
                        DateTime fromdate = DateTime.Parse(m_bandwidth.GetFromDate());
                        DateTime todate = DateTime.Parse(m_bandwidth.GetToDate());

                        // A reversed range, for example from the 5th to the 3rd, is rejected
                        // before any data is fetched.
                        if(fromdate > todate)
                        {
                            SetErrorMessage(_("MSGID_WVH_3576B77"));
                            return;
                        }

                        // The organization key comes from the current site's name, and data is
                        // requested with DailyNoSubsite aggregation for the inclusive parsed
                        // range.
                        OUKey ouk = new OUKey(SiteInfo.Site.Name);
                        EDictionary outEd = ProvEngine.GetOUBandwidthData(ouk, BandwidthAggregationType.DailyNoSubsite , fromdate,todate);
                        m_usage.Visible = true;

                        // Get The Results
                        m_usage.LoadData(outEd);

                    }
                    catch(FormatException)
                    {
                        // Reached when DateTime.Parse cannot read either date text; the usage form
                        // is hidden so no earlier results stay on screen.
                        string s = _("MSGID_WVH_23E37F48");
                        m_usage.Visible = false;
                        SetErrorMessage(s);
                    }
                    catch(Exception)
                    {
                        // Any other failure shows a different message and leaves the usage form's
                        // visibility as it was.
                        SetErrorMessage(_("MSGID_WVH_4ED79F7"));
                    }
                    break;
                }
            }
        }

		#region Web Form Designer generated code

		/// <summary>
		/// Attaches Page_Load through InitializeComponent before the base initialization runs.
		/// </summary>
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
}
