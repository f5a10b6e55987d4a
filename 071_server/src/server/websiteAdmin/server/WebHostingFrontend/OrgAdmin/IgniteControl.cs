/*
 * Builds a panel of service sections, each showing a caption, a description and optional "manage"
 * and "add" hyperlinks. PrepareData must run first: it stores the link lists and shared info in
 * ViewState and flattens the per-category type lists into one ordered array, IgniteTypes.
 * CreateChildControls then lays those sections out, either in a three-column table or stacked
 * vertically, depending on the constructor flag. For each section, a link appears only if the
 * service's AspID is listed in ManageLinks or AddLinks. Its URL is taken from the type's own
 * entry, or else built from the base URL in IgniteInfo plus language, partner ID and service name.
 */
using System.Web.UI;
using System.Web.UI.WebControls;
using LanmeFen.UI;
using LanmeFen.UI.Controls;
using LanmeFen.UI.I18N;
using System.Collections;
using LanmeFen;
using LanmeFen.WVH;
using Minonex.CP.Lib;

namespace Minonex.Services.WebHosting.Frontend.OrgAdmin
{
    /// <summary>
    /// IgniteControl is the custom control to display the trial virtual services links.
    /// </summary>
    internal class IgniteControl : Panel, IGlobalization
    {
        /// <summary>
        /// Method to get the globalized string content
        /// </summary>
        /// <param name="str">Message id</param>
        /// <returns></returns>
        public string _(string str)
        {
            // The message id is looked up through GlobalStrings, so the text follows the current
            // culture.
            return GlobalStrings.GetString(str);
        }

        /// <summary>
        /// Language parameter which is brought to the ignite server
        /// </summary>
        private string Language
        {
            get
            {
                // The value is computed once per instance and cached in _lang, not in ViewState,
                // so it is worked out again on each request. For example, a culture named "en-US"
                // yields "en_US".
                if (null == _lang)
                {
                    _lang = GlobalStrings.GetCurrentCultureInfo().Name;
                    _lang = _lang.Replace("-", "_");
                }
                return _lang;
            }
        }
        private string _lang = null;
        
        /// <summary>
        /// Data member of the IgniteTypes list
        /// </summary>
        public IDictionary[] IgniteTypes
        {
            // These values are kept in ViewState so they survive postbacks. Until PrepareData sets
            // them, the getter returns null, and CreateChildControls would then fail when it
            // iterates.
            get { return (IDictionary[])ViewState["IgniteTypes"]; }
            set { ViewState["IgniteTypes"] = value; }
        }
        
        /// <summary>
        /// Data member of the AddLinks list
        /// </summary>
        public string[] AddLinks
        {
            get { return (string[])ViewState["AddLinks"]; }
            set { ViewState["AddLinks"] = value; }
        }
        
        /// <summary>
        /// Data member of the ManageLinks list
        /// </summary>
        public string[] ManageLinks
        {
            get { return (string[])ViewState["ManageLinks"]; }
            set { ViewState["ManageLinks"] = value; }
        }

        /// <summary>
        /// Data member of the IgniteInfo dictionary
        /// </summary>
        public IDictionary IgniteInfo
        {
            get { return (IDictionary)ViewState["IgniteInfo"]; }
            set { ViewState["IgniteInfo"] = value; }
        }

        /// <summary>
        /// Protected property of IgniteAddURL
        /// </summary>
        protected string IgniteAddUrl
        {
            // IgniteInfo must already be set. A missing or non-string entry gives null through the
            // "as" cast.
            get { return IgniteInfo["IgniteAddURL"] as string; }
        }
        
        /// <summary>
        /// Protected property of IgniteManageURL
        /// </summary>
        protected string IgniteManageUrl
        {
            get { return IgniteInfo["IgniteManageURL"] as string; }
        }
        
        /// <summary>
        /// Protected property of IgnitePartnerID
        /// </summary>
        protected int IgnitePartnerID
        {
            // This uses a direct unboxing cast, so a missing entry or a non-int value throws once
            // a URL is built.
            get { return (int)IgniteInfo["PartnerID"]; }
        }
        
        /// <summary>
        /// Member variable to render horizontally
        /// </summary>
        private bool _renderHorizontal = true;        
        
        /// <summary>
        /// Constructor of the IgniteControl
        /// </summary>
        /// <param name="renderHorizontal"></param>
        public IgniteControl(bool renderHorizontal)
        {
            _renderHorizontal = renderHorizontal;
        }

        /// <summary>
        /// The order of igniteCategories sets the display order. Categories with no entry, or whose
        /// entry is not an ArrayList, are skipped. For example, with categories ["a","b"], where a
        /// maps to [x,y] and b is absent, the result is [x,y]. A null igniteConfig leaves AddLinks
        /// and ManageLinks untouched, which means null on a first request, so no links are shown.
        /// </summary>
        public void PrepareData(EDictionary igniteConfig, IDictionary igniteInfo, IDictionary igniteTypes, string[] igniteCategories)
        {
            IgniteInfo = igniteInfo;
            if (null != igniteConfig)
            {
                AddLinks = (string[])igniteConfig["AddLinks"];
                ManageLinks = (string[])igniteConfig["ManageLinks"];
            }
            ArrayList order = new ArrayList();
            foreach (string category in igniteCategories)
            {
                ArrayList arr = igniteTypes[category] as ArrayList;
                if (null == arr)
                    continue;
                foreach (object o in arr)
                {
                    order.Add(o);
                }
            }
            // Typing the array throws if any listed element is not an IDictionary.
            IgniteTypes = (IDictionary[])order.ToArray(typeof(IDictionary));
        }

        protected override void CreateChildControls()
        {
            if (_renderHorizontal)
            {
                Table t = new Table();
                t.Width = Unit.Percentage(100);
                t.CellPadding = 0;
                t.CellSpacing = 0;
                t.CssClass = "text-normal service-section2";
                Controls.Add(t);
                TableRow tr = new TableRow();                
                foreach (IDictionary itdata in IgniteTypes)
                {
                    // A row is attached to the table only when its first cell is added. This way,
                    // a row left empty after a full row of three is never added.
                    if (tr.Cells.Count == 0)
                    {
                        t.Rows.Add(tr);
                    }
                    TableCell td = new TableCell();
                    tr.Cells.Add(td);
                    td.VerticalAlign = VerticalAlign.Top;
                    td.Controls.Add(CreateServiceSection(itdata));

                    // With four types, the first row gets three cells and a new row gets one. The
                    // loop below then pads that row with two filler cells. With three types, or
                    // none, the current row stays empty and detached, so nothing extra renders.
                    if (tr.Cells.Count == 3)
                    {
                        tr = new TableRow();
                    }

                }
                // Fills the last attached row up to three cells, each holding a panel with only a
                // non-breaking space.
                for (int i = tr.Cells.Count; i < 3; i++)
                {
                    TableCell td = new TableCell();
                    tr.Cells.Add(td);
                    Panel sec = CreateServiceSectionPanel();
                    sec.Controls.Add(HtmlUtil.nbsp());
                    td.Controls.Add(sec);
                }
            }
            else
            {
                // In vertical mode, the CSS class goes on the control itself, and the sections
                // follow one another directly.
                CssClass = "text-normal windowBorder-dashbardContent"; 
                foreach (IDictionary itdata in IgniteTypes)
                {
                    Controls.Add(CreateServiceSection(itdata));
                }
            }
        }

        private Panel CreateServiceSectionPanel()
        {
            Panel p = new Panel();
            // In horizontal mode, the styling comes from the table's class instead, so the section
            // panel gets none.
            if (!_renderHorizontal)
            {
                p.CssClass = "service-section2";
            }
            p.Width = Unit.Percentage(100);
            return p;
        }

        private Control CreateServiceSection(IDictionary itdata)
        {
            string service = itdata["AspID"] as string;
            string customAddURL = itdata["AddURL"] as string;
            string customManageURL = itdata["ManageURL"] as string;
            Panel section = CreateServiceSectionPanel();
            section.Controls.Add(new EncLabel(itdata["Caption"] as string, "marketing-subhead2"));
            section.Controls.Add(new LiteralControl(" "));
            section.Controls.Add(new EncLabel(itdata["Description"] as string, "service-description"));
            Panel links = new Panel();
            section.Controls.Add(links);
            links.CssClass = "service-actions";
            // The manage link is added before the add link. The spacing is inserted only before
            // the add link.
            if (HasManageLink(service))
            {
                HyperLink lManage = new HyperLink();
                lManage.Text = _("MSGID_WVH_2A0C39EF");
                // A per-type URL overrides the generated one. The generated one needs IgniteInfo's
                // manage URL and partner ID.
                if (null != customManageURL)
                    lManage.NavigateUrl = customManageURL;
                else
                    lManage.NavigateUrl = FormatIgniteManageURL(service);
                lManage.Target = "_new";
                links.Controls.Add(lManage);
            }
            if (HasAddLink(service))
            {
                links.Controls.Add(HtmlUtil.nbsp(4));
                HyperLink lAdd = new HyperLink();
                lAdd.Text = _("MSGID_WVH_1AB72AD5");
                if (null != customAddURL)
                    lAdd.NavigateUrl = customAddURL;
                else
                    lAdd.NavigateUrl = FormatIgniteAddURL(service);
                lAdd.Target = "_new";
                links.Controls.Add(lAdd);
            }
            return section;
        }

        private string FormatIgniteAddURL(string service)
        {
            // For example, a language of "en_US", partner 12 and service "svc" give the query
            // "lang=en_US&epid=12&sn=svc". Assigning it to UriBuilder.Query replaces any query
            // already in the base URL.
            string query = "lang={0}&epid={1}&sn={2}";            
            System.UriBuilder ub = new System.UriBuilder(IgniteAddUrl);
            ub.Query = string.Format(query, Language, IgnitePartnerID, service);
            // AbsoluteUri returns the full URL, including scheme, host, path and the new query.
            return ub.Uri.AbsoluteUri;
        }

        private string FormatIgniteManageURL(string service)
        {
            string query = "lang={0}&epid={1}&sn={2}";
            // This is built in the same way as the add URL, but it starts from the manage base
            // URL.
            System.UriBuilder ub = new System.UriBuilder(IgniteManageUrl);
            ub.Query = string.Format(query, Language, IgnitePartnerID, service);
            return ub.Uri.AbsoluteUri;
        }

        private bool HasAddLink(string service)
        {
            // Matching is exact and case-sensitive. A null list means no add link for any service.
            if (null == AddLinks)
                return false;
            foreach (string s in AddLinks)
            {
                if (service == s)
                {
                    return true;
                }
            }
            return false;
        }

        private bool HasManageLink(string service)
        {
            // Like HasAddLink, this does an exact, case-sensitive check. A null ManageLinks
            // suppresses every manage link.
            if (null == ManageLinks)
                return false;
            foreach (string s in ManageLinks)
            {
                if (service == s)
                {
                    return true;
                }
            }
            return false;
        }        
    }
}
