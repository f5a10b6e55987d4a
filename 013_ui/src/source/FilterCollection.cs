using System;
using System.Collections;
using System.Collections.Specialized;
using System.Data;
using System.Resources;
using System.Text;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using LanmeFen.DataBase;
using LanmeFen.UI.Controls;
using LanmeFen.UI.I18N;

namespace LanmeFen.UI.Fliplist
{
    /// <summary>
    /// Filter: Class that defines UI and functionality of filter 
    /// </summary>
    [Serializable]
    public class Filter
    {
        /// _(string) : Returns local specific string for parameter
        public static string _(string str)
        {
            return GlobalStrings.GetString(str);
        }

        /// filterName: filter name        
        public string name;
        // filter image
        public string image;        
        // filters we're applying to this.where.
        public Comparison[] where;

        /// Filter.Constuctor, construct filter for name and Comparison args
        public Filter(string name, params Comparison[] where)
        {
            this.name = name;
            this.where = where;
        }

        /// Filter.Constuctor, construct filter for name, image and Comparison args
        public Filter(string name, string image, params Comparison[] where) : this(name, where)
        {
            this.image = image;
        }

        /// Filter.BooleanFilter(string, string, string, bool):
        ///        Generating filters based on yes no result on a column of database.
        ///        param - field: Database Fieldname
        ///        param - trueString: True string
        ///        param - falseString: False string
        ///        param - inVerse: Inverse flag
        ///        Returns a filter object.

        public static Filter[] BooleanFilter(string field, string trueString,
                                             string falseString, bool inverse)
        {
            return new Filter[] 
            {
                new Filter(trueString, 
                             new Comparison (field, (inverse)?0:1)),
                new Filter(falseString, 
                             new Comparison (field, (inverse)?1:0)),
            };
        }

        /// Filter.BooleanFilter(string, string, string ) :
        ///        Generating filters based on yes no result on a column of database.
        ///        param - field: Database Fieldname
        ///        param - trueString: True string to filter the values.
        ///        param - falseString: False string to filter the values.
        ///        Returns Filter, consists of Comparison arguments.
        ///  BooleanFilter calls Simple Boolean Filter with inverseflag set to false.

        public static Filter[] BooleanFilter(string field, string trueString, string falseString)
        {
            return BooleanFilter(field, trueString, falseString, false);
        }

        /// Filter.InverseBooleanFilter(string, string, string ) :
        ///        Generating filters based on yes no result on a column of database.
        ///        param - field: Database Fieldname
        ///        param - trueString: True string to filter the values.
        ///        param - falseString: False string to filter the values.
        ///        Returns Filter, consists of Comparison arguments.
        ///  InverseBooleanFilter calls Simple Boolean Filter with inverseflag set to true.

        public static Filter[] InverseBooleanFilter(string field, string trueString, string falseString)
        {
            return BooleanFilter(field, trueString, falseString, true);
        }        
    }

    /// <summary>
    /// FilterCollection: Class that defines functionality of filter list
    /// </summary>
    public class FilterCollection : PlaceHolder
    {
        /// Add(Filter filter): Add filter object to the placeholder
        public void Add(Filter filter)
        {
            // A filter with no comparisons would yield an empty OR, so it gets no checkbox.
            if (filter.where == null || filter.where.Length == 0)
                return;

            // Spacers go only between controls, never before the first.
            if (Controls.Count > 0)
                Controls.Add(HtmlUtil.nbsp(3));

            Controls.Add(new SearchFilterControl(filter));
        }

        /// Count(int): Returns the number of controls in placeholder.
        public int Count
        {
            get
            {
                // This counts the spacers from Add as well as the checkboxes, so it is not the
                // number of filters.
                return Controls.Count;
            }
        }

        /// SelectAll(): select all filter controls in the placeholder
        public void SelectAll()
        {
            foreach (Control control in Controls)
            {
                SearchFilterControl fcontrol = control as SearchFilterControl;
                if (fcontrol != null)
                    fcontrol.Checked = true;
            }
        }

        /// AreAllSelected(bool):  Specifies whether all the filter object are selected
        public bool AreAllSelected
        {
            get
            {
                // Spacer controls are skipped. An empty collection reports true.
                foreach (Control control in Controls)
                {
                    SearchFilterControl fcontrol = control as SearchFilterControl;
                    if (fcontrol != null && !fcontrol.Checked)
                        return false;
                }

                return true;
            }
        }

        /// Filter[] : Set filter values 
        /// param - value : Filter Array object for which the filters are set 
        public Filter[] Values
        {
            set
            {
                // A null array throws here. Filters with no comparisons are dropped by Add.
                foreach (Filter filter in value)
                    Add(filter);
            }
        }

        /// FilterValue(Comparison): get the combined filter value
        public Comparison FilterValue
        {
            get
            {
                ArrayList expList = new ArrayList();
                foreach (Control control in Controls)
                {
                    SearchFilterControl scontrol = control as SearchFilterControl;

                    if (scontrol == null)
                        continue;


                    Comparison expression = scontrol.CurrentComparison;
                    // The object cast compares references, bypassing any == overload on
                    // Comparison.
                    if ((object)expression == null)
                        continue;

                    expList.Add(expression);
                }

                // Null rather than an empty composite when no filter is unchecked, so callers can
                // apply no condition at all.
                if (expList.Count == 0)
                    return null;

                Comparison[] exps = (Comparison[])expList.ToArray(typeof(Comparison));
                // Each unchecked filter's exclusion must hold at once, so they are ANDed. With
                // boxes A and B both unchecked, rows matching A or B are dropped.
                return new CompositeComparison(exps,
                                               CompositeComparison.ComparisonType.Conjunction);
            }
        }

        /// operator+(FilterCollection, Filter): Add filter to the filter collection.

        public static FilterCollection operator +(
          FilterCollection filterList, Filter filter)
        {
            // Mutates and returns the same collection, so "list += f" and "list + f" both change
            // list.
            filterList.Add(filter);
            return filterList;
        }
    }

    /// SearchFilterControl: Class that defines UI and functionality of a filter checkbox
    internal class SearchFilterControl : WebControl, INamingContainer, IPostBackDataHandler
    {
        /// SearchFilterControl.Constuctor, construct search filter control
        public SearchFilterControl(Filter filter)
        {
            Filter = filter;
            EnableViewState = true;
        }

        /// Filter(Filter): Set and get filter object

        public Filter Filter
        {

            get
            {
                // The Filter lives in ViewState, which is why Filter is [Serializable].
                return ViewState["Filter"] as Filter;
            }
            set
            {
                ViewState["Filter"] = value;
            }
        }

        public Comparison CurrentComparison
        {
            get
            {
                if (Checked)
                    return null;

                // An unchecked box excludes every row matching any of its comparisons: NOT (c1 OR
                // c2 ...). A checked box adds no condition, so checking everything filters
                // nothing.
                return new NotComparison(new CompositeComparison(Filter.where,
                                                                 CompositeComparison.ComparisonType.Or));
            }
        }

        /// Checked: Set and get whether filter is checked.
        public bool Checked
        {
            get
            {
                object value = ViewState["Checked"];
                if (value == null)
                    return false;

                return (bool)value;
            }
            set
            {
                ViewState["Checked"] = value;
            }
        }

        /// Text(string): Set and get text of the state.
        public string Text
        {
            get
            {
                string source = Filter.name;
                return source != null ? source: string.Empty;
            }
            set
            {
                // This changes the Filter instance held in ViewState in place.
                Filter.name = value;
            }
        }

        /// Image(string): Get and set the image for filter control
        public string Image
        {
            get
            {
                string source = Filter.image;
                return source != null ? source : string.Empty;
            }
            set
            {
                Filter.image = value;
            }
        }

        /// OnLoad(EventArgs): Overriden function. Called on the load of the filter object.
        ///      param - e(EventArgs): Indicates the event arguments
        protected override void OnLoad(EventArgs e)
        {
            // On the first request every filter starts checked, so nothing is excluded until the
            // user unchecks a box.
            if (!Page.IsPostBack)
                Checked = true;

            base.OnLoad(e);
        }

        protected override void OnPreRender(EventArgs e)
        {
            // Disabled inputs are not posted, so they are not registered.
            if (Page != null && Enabled)
            {
                // Browsers leave unchecked boxes out of the post. Registering makes the page call
                // LoadPostData even when the key is absent, so unchecking is noticed.
                Page.RegisterRequiresPostBack(this);
            }
        }

        /// RenderUI(HtmlTextWriter): Render user interface for crontrol
        protected override void Render(HtmlTextWriter writer)
        {
            if (!Enabled)
                writer.AddAttribute(HtmlTextWriterAttribute.Disabled, "disabled", false);

            writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID, false);
            writer.AddAttribute(HtmlTextWriterAttribute.Type, "checkbox", false);
            // The name must be UniqueID because the page passes it back as postDataKey.
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID, false);

            if (Checked)
                writer.AddAttribute(HtmlTextWriterAttribute.Checked, "checked", false);

            writer.RenderBeginTag(HtmlTextWriterTag.Input);
            writer.RenderEndTag();

            writer.Write("&nbsp;");

            writer.AddAttribute(HtmlTextWriterAttribute.Class, "subhead-middle", false);
            writer.RenderBeginTag(HtmlTextWriterTag.Span);

            // The getter maps a null image to an empty string, so an unset image renders no img
            // tag.
            if (Image != string.Empty)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Valign, "middle");
                writer.AddAttribute(HtmlTextWriterAttribute.Src, Image);
                writer.RenderBeginTag(HtmlTextWriterTag.Img);
                writer.RenderEndTag();
                writer.Write("&nbsp;");
            }

            // Ties the label to the checkbox so clicking the text toggles it.
            writer.AddAttribute(HtmlTextWriterAttribute.For, ClientID, false);
            writer.RenderBeginTag(HtmlTextWriterTag.Label);
            // The filter name is encoded because it is written as markup.
            writer.Write(HtmlUtil.Encode(Text));
            writer.RenderEndTag();

            writer.RenderEndTag();
        }

        /// RaisePostDataChangedEvent()  Call back functionality for post back contorl..
        public void RaisePostDataChangedEvent()
        {
            // Bubbles up so a parent control can react to the toggled filter.
            RaiseBubbleEvent(this, EventArgs.Empty);
        }

        /// LoadPostData(string, NameValueCollection): Load Post Back data for control
        public bool LoadPostData(string postDataKey,
                                 NameValueCollection postCollection)
        {
            bool old = Checked;

            // A missing key means the box was unchecked. Any non-empty value counts as checked.
            string value = postCollection[postDataKey];
            bool posted = false;
            if (value != null)
                posted = value.Length > 0;

            // Returning true only on a change makes the page call RaisePostDataChangedEvent just
            // for boxes that flipped.
            if (old != posted)
            {
                Checked = posted;
                return true;
            }

            return false;
        }
    }
}
