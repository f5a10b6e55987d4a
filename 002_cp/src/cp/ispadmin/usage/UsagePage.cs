/*
 * Holds shared pieces for the usage pages. UsagePage is a base page whose RenderForm hands a fresh
 * Html to the subclass's RenderCanvas and outputs whatever that leaves behind. UsageSummaryTable
 * is a read-only form of service, component, organization and reseller counts; its rows are
 * created in OnInit and filled by LoadForm. UsageReportToolbar offers, on ISP installs, a command
 * that starts usage collection and redirects to the status page for that job.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.SessionState;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using LanmeFen;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using Minonex.ResourceManager;
using Minonex.WVH;
using Minonex.CP;
using Minonex.CP.Lib;
using Minonex.CP.services;

namespace Minonex.CP.ispadmin.usage
{
    #region UsagePage - an abstract class derived from ISPAdminPage
    public abstract class UsagePage : ISPAdminPage
    {
        
        #region abstract method RenderCanvas
        /// <summary>
        /// Takes the Html by reference so a subclass may assign a different object, as csv_options
        /// does with html = html + ..., and RenderForm outputs whatever the variable holds
        /// afterwards.
        /// </summary>
        protected abstract void RenderCanvas(ref Html html);
		#endregion

        #region RenderForm()
		public override void RenderForm()
        {
            Html html = new Html();
            RenderCanvas(ref html);
            SetHtml(html);
        }
        #endregion

    }
    #endregion

    #region UsageSummaryTable - formtable to provide summary usage statistics
    public class UsageSummaryTable : FormTable
    {
        protected ComponentBundle[] sinfoList;
        protected LanmeFen.WVH.EDictionary resellerSummary;
        protected bool showResellerCount;
        protected bool showOrgCount;
        protected SiteInfo _siteInfo = null;

        /// <summary>
        /// Without a SiteInfo, components are counted only from sinfoList and only when
        /// resellerSummary is present.
        /// </summary>
        public UsageSummaryTable(ComponentBundle[] sinfoList, LanmeFen.WVH.EDictionary resellerSummary, bool showResellerCount, bool showOrgCount)
        {
            this.sinfoList = sinfoList;
            this.resellerSummary = resellerSummary;
            this.showResellerCount = showResellerCount;
            this.showOrgCount = showOrgCount;
        }


        public UsageSummaryTable(ComponentBundle[] sinfoList, LanmeFen.WVH.EDictionary resellerSummary, bool showResellerCount, bool showOrgCount, SiteInfo _siteInfo)
        {
            this.sinfoList = sinfoList;
            this.resellerSummary = resellerSummary;
            this.showResellerCount = showResellerCount;
            this.showOrgCount = showOrgCount;
            this._siteInfo = _siteInfo;
        }

        protected override void OnInit(EventArgs e)
        {

            Rows.Add(new TextBoxRow("nservices", _("MSGID_910")));
            Rows.Add(new TextBoxRow("ncomponents", _("MSGID_770")));
            
            // Row labels differ between appliance and other installs, but the field names stay
            // nresellers and nous, so LoadForm fills them either way.
            if (showResellerCount)
            {                
                if ( Globals.IsAppliance )
                {
                    Rows.Add( new TextBoxRow("nresellers", _("MSGID_10ED71A6")) );
                }
                else
                {
                    Rows.Add( new TextBoxRow("nresellers", _("MSGID_491")) );
                }
            }
            if (showOrgCount)
            {
                if ( Globals.IsAppliance )
                {
                    Rows.Add( new TextBoxRow("nous", _("MSGID_1B2AA6BD")) );
                }
                else
                {
                    Rows.Add( new TextBoxRow("nous", _("MSGID_575")) );
                }
            }
            HasButtons = false;
        }

        /// <summary>
        /// Counts components from each bundle's ComponentList when reseller data is present, or
        /// else from the matching SiteInfo services; with neither, ncomponents is 0. The SiteInfo
        /// path indexes Services by position in sinfoList, so it needs at least as many site
        /// services as bundles.
        /// </summary>
        public void LoadForm()
        {
            Hashtable formProperties = new Hashtable();

            int ncomponents = 0;
            if (resellerSummary != null)
            {
                for (int i = 0; i < sinfoList.Length; i++)
                {
                    ncomponents += sinfoList[i].ComponentList.Length;
                }
            }
            else if (_siteInfo != null)
            {
                for (int i = 0; i < sinfoList.Length; i++)
                {
                    ncomponents += _siteInfo.Services[i].VirtualServiceComponents.Length;
                }
            }

            formProperties.Add("ncomponents", ncomponents);
            formProperties.Add("nservices", sinfoList.Length);

            // Organization and reseller counts come only from the reseller summary; without it
            // those rows get no value.
            if (resellerSummary != null)
            {
                formProperties.Add("nous", resellerSummary["sites"]);
                formProperties.Add("nresellers", resellerSummary["resellers"]);
            }

            SetFormProperties(formProperties);
        }
    }
    #endregion

    #region UsageReportToolbar - toolbar control that starts usage collection
    public class UsageReportToolbar : IEToolbar
    {
        private bool _hasresellers;

        public UsageReportToolbar(Position position, bool bhasresellers)
            : base()
        {
            ToolbarCommand += new CommandEventHandler(this.OnToolbarCommand);
            MenuPosition = position;
            NeedSeparator = true;
            _hasresellers = bhasresellers;

        }
        /// <summary>
        /// Starts usage collection asynchronously and passes the returned job ID, together with
        /// overview.aspx, to the async status page redirect.
        /// </summary>
        private void OnToolbarCommand(object sender, CommandEventArgs e)
        {
            if (e.CommandName == "usage_collection")
            {

                IProvEngineConn conn = ConnectionManager.CurrentProvEngine();
                string fid = conn.AsyncCollectUsage();

                ISPAdminGlobals.RedirectToAsyncStatusPage(fid, "overview.aspx");
            }
        }
        
        protected override void OnInit(EventArgs e)
        {
            // The command is added only on ISP installs, so elsewhere the toolbar has no item that
            // raises usage_collection.
            if(Globals.IsISP)
                AddItem(_("MSGID_1142"), "usage_collection");
        }
    }
    #endregion

    

}
