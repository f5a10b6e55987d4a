/*
 * Builds a server-side search bar inside a one-row table: a caption, an optional field drop-down
 * and text box, the filter collection control, a search button and a show-all button. A page reads
 * FilterValue to get a Comparison that ANDs a LIKE match on the chosen field with whatever the
 * filters produce, and reads AllItemsDisplayed to learn whether anything narrows the list. The
 * search and show-all buttons both raise Click. Text edits, or any event bubbled up from a
 * SearchFilterControl, raise SearchValueChanged and set IsSearchValueChanged. Properties that read
 * child controls call EnsureChildControls first, so they work even before the page has built the
 * control tree.
 */
using System;
using System.Data;
using System.Web.UI;
using LanmeFen.DataBase;
using System.Web.UI.WebControls;
using LanmeFen.UI.Controls;
using LanmeFen.UI.I18N;

namespace LanmeFen.UI.Fliplist
{
    /// <summary>
    /// SearchControl: Class that defines UI and functionality of search control
    /// </summary>
    public class SearchControl : WebControl, INamingContainer, IGlobalization
    {
        /// <summary>
        /// Looks up the localized text for a message id through GlobalStrings, and is used for the
        /// caption and the button labels.
        /// </summary>
        public string _(string str)
        {
            return GlobalStrings.GetString(str);
        }

        private TextBox _SearchText;
        private DropDownList _fieldList;
        private Button _showallButton;
        /// <summary>
        /// Set by OnSearchValueChanged and never cleared in this class, so it stays true for the
        /// rest of this control instance, which ASP.NET creates anew for each request.
        /// </summary>
        private bool _isSearchValueChanged;
        /// <summary>
        /// The filter collection held when RenderSearchForm runs is the instance placed in the
        /// control tree, while FilterValue and AllItemsDisplayed read whatever _filters holds at
        /// the time they are called.
        /// </summary>
        private ListItemCollection _fields;
        private FilterCollection _filters;

        // event for search
        public event EventHandler Click;

        // event for search value changed
        public event EventHandler SearchValueChanged;

        /// SearchControl: constructor
        public SearchControl()
        {
            // With INamingContainer, child IDs such as FieldList and SearchText are prefixed by
            // this ID in the rendered page.
            this.ID = "Search";
            _filters = new FilterCollection();
            _fields = new ListItemCollection();
            _isSearchValueChanged = false;
        } 


        /// SearchControl: constructor
        /// 
        /// param - fields(ListItemCollection): list of fields 
        public SearchControl(ListItemCollection fields) : this()
        {
            // Replaces the empty collection created by the chained constructor with the caller's
            // list.
            _fields = fields;
        }  

        /// SearchControl.GetApplPath: return the application path for web applications

        private string GetApplPath()
        {
            // Needs an active HTTP request, since HttpContext.Current is null outside one.
            System.Web.HttpRequest request = System.Web.HttpContext.Current.Request;
            return request.ApplicationPath;
        }

        /// IsSearchValueChanged(bool): set to indicate search value changed
        public bool IsSearchValueChanged
        {
            get
            {
                return _isSearchValueChanged;
            }
        }

         /// Fields(ListItemCollection): set or get fields list 
        public ListItemCollection Fields
        {
            get
            {
                return _fields;
            }

            set
            {
                _fields = value;
            }
        }

       /// CurrentField(string): get the current field
        public string CurrentField
        {
            get
            {
                EnsureChildControls();
                // EnsureChildControls has built _fieldList by now. With no Fields the list has no
                // items, so SelectedIndex is -1 and null is returned.
                if (_fieldList.SelectedIndex == -1)
                {
                    return null;
                }
                return _fieldList.SelectedItem.Value;
            }
        }

        /// CurrentValue (string): the current field value
        public string CurrentValue
        {
            get
            {
                EnsureChildControls();
                // An untouched TextBox returns an empty string here, not null.
                return _SearchText.Text;
            }
        }

        /// Filters(FilterCollection): Set of filter list
        public FilterCollection Filters
        {
            get
            {
                return _filters;
            }

            set
            {
                _filters = value;
            }
        }

        /// AllItemsDisplayed(bool): indicate whether to list all items
        public bool AllItemsDisplayed
        {
            get
            {
                EnsureChildControls();
                string field = CurrentField;
                string value = CurrentValue;

                // A non-empty search term on a selected field narrows the list. Otherwise the
                // answer depends on the filters, and having no filter collection at all counts as
                // showing everything.
                if (field != null && value != null && value != "")
                    return false;

                if (_filters == null)
                    return true;

                return _filters.AreAllSelected;
            }
        }

        /// FilterValue(Comparison): get the combined filter value
        public Comparison FilterValue
        {
            get
            {
                Comparison exp = null;
                string field = CurrentField;
                string value = CurrentValue;
                // Example: field "Name" and text "abc" give Name LIKE '%abc%', a substring match.
                // Empty text adds no term.
                if (field != null && value != null && value != "")
                    exp = new Comparison(field, CompareType.Like, "%" + value + "%");

                Comparison filterExp = _filters.FilterValue;
                // The casts to object make these plain reference checks that bypass any ==
                // operator Comparison may define. When only one side exists, that side is returned
                // on its own.
                if ((object)filterExp == null)
                    return exp;

                if ((object)exp == null)
                    return filterExp;

                // When both sides are present they are wrapped in one composite, and disjunction =
                // false makes it an AND, so rows must match both the text and the filters.
                CompositeComparison comparison = new CompositeComparison(exp, filterExp);
                comparison.disjunction = false;

                return comparison;
            }
        }

        /// OnSearchClick(object, CommandEventArgs): Event handler for search option of module
        protected void OnSearchClick(object sender, CommandEventArgs e)
        {
            // The command name and argument are dropped, so listeners only receive plain
            // EventArgs.
            OnClick(new EventArgs());
        }

        /// OnShowAllClick(object, EventArgs): event handler on clicking on ViewAll
        protected void OnShowAllClick(object sender, EventArgs e)
        {
            // Clearing the text and selecting every filter before raising Click means a handler
            // that reads FilterValue next sees no text term and the all-selected filter state.
            _SearchText.Text = "";
            _filters.SelectAll();
            OnClick(e);
        }

        /// _SearchText_TextChanged(object) : event handler for text changed
        private void _SearchText_TextChanged(object sender, EventArgs args)
        {
            OnSearchValueChanged(args);
        }

        /// OnBubbleEvent(object, EventArgs): event handler for search value changed
        protected override bool OnBubbleEvent(
          object source, EventArgs args)
        {
            // Events bubbled up from a filter child count as a search value change. Returning true
            // stops them from bubbling further up the page.
            if (source is SearchFilterControl)
            {
                OnSearchValueChanged(args);
                return true;
            }
            return base.OnBubbleEvent(source, args);
        }

        /// OnSearchValueChanged(eventArgs): event called when search value changed
        ///                                  eventArgs: Indicates the event arguments
        protected virtual void OnSearchValueChanged(EventArgs args)
        {
            // The flag is set before the handlers run, so they already see IsSearchValueChanged as
            // true.
            _isSearchValueChanged = true;
            if (SearchValueChanged != null)
                SearchValueChanged(this, args);
        }

        /// OnClick(eventArgs): Event called when clicked
        ///                     eventArgs: Indicates the event arguments
        protected virtual void OnClick(EventArgs args)
        {
            if (Click != null)
                Click(this, args);
        }

        /// NeedsToBeRendered(bool): Indicate whether this object needs to be rendered
        public bool NeedsToBeRendered
        {
            get
            {
                // Render only when there is something to search by: at least one field or at least
                // one filter.
                if (Fields != null && Fields.Count > 0
                    || (_filters != null && _filters.Count > 0))
                    return true;

                return false;
            }
        }

        /// CreateChildControls()
        ///       Overriden method, called to create child controls.
        protected override void CreateChildControls()
        {
            // ASP.NET calls this through EnsureChildControls, so the form is built at most once
            // per instance.
            RenderSearchForm();
        }

        /// RenderSearchForm(): Renders search form 
        protected virtual void RenderSearchForm()
        {
            Table table = new Table();
            table.Width = Unit.Percentage((double)100.0);
            table.CssClass = "windowBorder-dashbardContent";
            Controls.Add(table);

            TableRow Row = new TableRow();
            table.Controls.Add(Row);

            TableCell leftCol = new TableCell();
            Row.Controls.Add(leftCol);
            leftCol.CssClass = "tableContent-leftColumn-rightAlign";

            EncLabel search = new EncLabel(_("MSGID_758"));
            search.CssClass = "subhead-middle";
            leftCol.Controls.Add(search);

            // Both inputs are always created, even with no Fields, so CurrentField and
            // CurrentValue can read them. They are only added to the page when Fields has entries.
            _fieldList = new DropDownList();
            _fieldList.ID = "FieldList";

            _SearchText = new TextBox();
            _SearchText.ID = "SearchText";

            if (Fields != null && Fields.Count > 0)
            {
                TableCell middleCol = _newMidCol(Row);
                // Each field item's Value is what CurrentField later returns as the column to
                // compare.
                foreach (ListItem item in Fields)
                    _fieldList.Items.Add(item);

                middleCol.Controls.Add(_fieldList);

                middleCol = _newMidCol(Row);
                // TextChanged fires on a postback whose submitted text differs from the previous
                // value, and it raises SearchValueChanged.
                _SearchText.TextChanged += new EventHandler(_SearchText_TextChanged);
                middleCol.Controls.Add(_SearchText);
            }

            TableCell FilterCol = _newMidCol(Row);
            FilterCol.Controls.Add(_filters);

            TableCell ButtonCol = _newMidCol(Row);
            // Virtual hook: subclasses can replace or add to the search button placed in this
            // cell.
            RenderButtons(ButtonCol.Controls);

            TableCell RightCol = new TableCell();
            Row.Controls.Add(RightCol);
            RightCol.CssClass = "tableContent-rightColumn";
            // The right cell takes the remaining width and right-aligns the show-all button.
            RightCol.Width = Unit.Percentage((double)100.0);
            RightCol.HorizontalAlign = HorizontalAlign.Right;

            _showallButton = new Button();
            _showallButton.Text = _("MSGID_1186");
            _showallButton.CssClass = "button-small";
            // No page validation runs when either button posts back.
            _showallButton.CausesValidation = false;
            _showallButton.Click += new EventHandler(OnShowAllClick);
            RightCol.Controls.Add(_showallButton);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // The button is null until child controls exist. Once they do, it is disabled whenever
            // nothing narrows the list, since showing all would change nothing.
            if (_showallButton != null)
            {
                _showallButton.Enabled = !AllItemsDisplayed;
            }
        }

        /// _newMidCol(TableRow): create middle column for table row
        private static TableCell _newMidCol(TableRow row)
        {
            // Every middle cell shares one CSS class and is appended to the row in call order,
            // which fixes the left-to-right layout.
            TableCell col = new TableCell();
            row.Controls.Add(col);
            col.CssClass = "tableContent-middleColumn";
            return col;
        }

        /// RenderButtons(ControlCollection): Render buttons on UI 
        protected virtual void RenderButtons(ControlCollection parent)
        {
            Button DoSearch = new Button();
            DoSearch.ID = "DoSearch";
            DoSearch.Text = _("MSGID_514");
            DoSearch.CssClass = "button-small";
            DoSearch.CausesValidation = false;
            // Wired to Command rather than Click, which is why OnSearchClick has the
            // CommandEventHandler signature.
            DoSearch.Command += new CommandEventHandler(OnSearchClick);
            parent.Add(DoSearch);
        }
    }
}
