/*
 * A data-grid list control for ASP.NET Web Forms that pages, sorts and searches rows supplied by a
 * DataSource, with a search box above, an action toolbar, and its own pager below the grid. Sort,
 * search and pager events all push the current filter, sort and item range into the DataSource,
 * then set the grid page and mark the data stale; OnPreRender then calls UpdateData once to fetch
 * and bind. Sort field, sort order and items per page live in ViewState, and items per page is
 * also kept in a cookie. Columns must be added before the child controls are built so their search
 * fields reach the search control, and DataSource must be set before OnLoad.
 */
namespace LanmeFen.UI.Fliplist {
using System;
using System.Text;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using LanmeFen.DataBase;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.I18N;
using LanmeFen.UI.Controls;

public class Fliplist : WebControl, INamingContainer, IGlobalization, IHelp
{
    /// <summary>
    /// Translate a string
    /// </summary>
    public string _(string str)
    {
        return LanmeFen.UI.I18N.GlobalStrings.GetString(str);
    }

    /// <summary>
    /// Computed once per instance from the current request, so the control can only be constructed
    /// during a request; an application path of "/app" gives "/app/images/", and "/" gives
    /// "/images/".
    /// </summary>
    public string PathToIcons = HttpContext.Current.Request.ApplicationPath.TrimEnd('/') + "/images/";
    protected DataGrid m_dataGrid;
    /// <summary>
    /// Set by InvalidateData, read in OnPreRender and cleared at the end of UpdateData, so several
    /// changes in one postback lead to a single rebind.
    /// </summary>
    bool _needsUpdateData = false;

    PlaceHolder m_ActionBarArea;
    IEToolbar m_ActionBar;
    PlaceHolder m_PagingArea;
    FliplistPagerBox m_Pager;

    /// <summary>
    /// Holds (header text, data field) pairs of columns marked for simple search;
    /// CreateChildControls passes them to the search control only when at least one exists.
    /// </summary>
    protected ListItemCollection m_SearchableColumns; // for auto-generated search

    Hashtable sortcolumns = new Hashtable();
    /// <summary>
    /// Rendered into the action toolbar by PrepareActionBarArea, before any actions-column entries.
    /// </summary>
    private ToolbarItemCollection _globalActions = new ToolbarItemCollection();

    public Fliplist() : base()
    {
        // The default empty-list text comes from the translation table; setting NoItemsText to
        // null hides the footer message entirely.
        NoItemsText = _("MSGID_150");

        m_Search = new SearchControl();

        m_dataGrid = new DataGrid();
        m_dataGrid.AutoGenerateColumns = false;

        // Sort
        m_dataGrid.AllowSorting = true;
        // Header clicks are handled by OnSortCommand, which forwards the sort to the DataSource
        // instead of sorting the bound view.
        m_dataGrid.SortCommand += new DataGridSortCommandEventHandler(OnSortCommand);

        // Paging
        m_dataGrid.AllowPaging = true;
        // The grid's own pager is hidden; paging is driven by the FliplistPagerBox built in
        // CreateChildControls.
        m_dataGrid.PagerStyle.Visible = false;

        // ItemCreated marks the active sort column in the header and puts the empty-list text in
        // the footer.
        m_dataGrid.ItemCreated += new DataGridItemEventHandler(ItemCreated);

        m_dataGrid.CssClass = "text-normal";
        m_dataGrid.Width = new Unit(100, UnitType.Percentage);

        m_dataGrid.GridLines = GridLines.None;
        m_dataGrid.AlternatingItemStyle.CssClass = "tableContent-rowDivider-b";
        m_dataGrid.ItemStyle.CssClass            = "tableContent-rowDivider-a";
        m_dataGrid.CellPadding = 2;
        m_dataGrid.CellSpacing = 0;
        m_dataGrid.BorderWidth = 1;
        // The footer, used only for the empty-list message, takes the same style as normal rows.
        m_dataGrid.FooterStyle.CssClass = m_dataGrid.ItemStyle.CssClass;

        m_SearchableColumns = new ListItemCollection();
        _needsUpdateData = false;
    }

    /// <summary>The predefined edit, overview and remove actions of a list's actions column.</summary>
    public static Action Edit
    {
        // A new Action object is created on each get, so callers can change it without affecting
        // other lists.
        get { return new Action(ActionType.Edit); }
    }

    public static Action View
    {
        get { return Action.View; }
    }

    public static Action Remove
    {
        get { return new Action(ActionType.Remove); }
    }

    /// <summary>
    /// Defers the fetch and bind to OnPreRender, after all postback events of the request have run.
    /// </summary>
    protected void InvalidateData()
    {
        _needsUpdateData = true;
    }

    // When a GenericFliplist command is generated
    public event CommandEventHandler Command;

    // Single Item: If the search result contains only ONE item
    public event EventHandler SingleItemFound;    

    /// <summary>
    /// Raises Command only when a handler is attached; a no-op otherwise.
    /// </summary>
    protected virtual void OnCommand(CommandEventArgs e)
    {
        if (Command != null) {
            Command(this, e);
        }
    }

    /// <summary>
    /// Lets child controls route their commands out through this list's Command event.
    /// </summary>
    protected virtual void ParentCommandHandler(object sender, CommandEventArgs e)
    {
        OnCommand(e);
    }

    protected virtual void OnSingleItemFound(EventArgs args)
    {
        if (SingleItemFound != null) {
            SingleItemFound(this, args);
        }
    }

    /// <summary>
    /// Applies the search box's current filter, re-applies the sort and returns to the first page,
    /// because the old page index may not exist in the filtered result.
    /// </summary>
    protected virtual void SearchClick(object sender, EventArgs args)
    {
        m_DataSource.SetFilter( Filter, true );
        m_DataSource.SetSortBy( SortField, SortAscending, false );
        SetPageIndex(0);
    }

    protected virtual void SearchValueChanged(object sender, EventArgs args)
    {
        m_DataSource.SetFilter( Filter, true );
        m_DataSource.SetSortBy( SortField, SortAscending, false );
        SetPageIndex(0);
    }

    private string GetApplPath()
    {
        return HttpContext.Current.Request.ApplicationPath;
    }

    #region Sort

    //  SortField: is the field name to sort, 
    //  SortAscending: determine whether sort in ascending or decending order.
    //----------------------------------------------------------------------

    /// <summary>
    /// Sort column name for current sort operation.
    /// This property represents the field name that user has selected(by using column header ) as a sort field. Default value is the first sortable column of  fliplist.
    /// </summary>
    public string SortField
    {
        // Stored in ViewState so it survives postbacks; stays null until AddColumn meets a
        // sortable column or a header is clicked.
        get { return (string) ViewState["SortField"]; }
        set { ViewState["SortField"] = value; }
    }

    /// <summary>
    /// Sort order.
    /// True means sort in ascending order otherwise descending order.
    /// </summary>
    public bool SortAscending
    {
        // Defaults to ascending when nothing has been stored yet.
        get
        {
            object value = ViewState["SortAscending"];
            return value == null ? true : (bool) value;
        }
        set { ViewState["SortAscending"] = value; }
    }

    // Searh: stores the currently typed/selected search term.
    //----------------------------------------------------------------------

    private string SearchValue
    {
        get { return (string) ViewState["SearchValue"]; }
        set { ViewState["SearchValue"] = value; }
    }


    // Search/Filters
    //----------------------------------------------------------------------
    Comparison Filter
    {
      // Read live from the search control each time, so it reflects the value posted in the
      // current request.
      get {
        return  m_Search.FilterValue;
      }
    }



    /// <summary>
    /// Clicking the active column flips the order (ascending to descending and back); clicking
    /// another column makes it the sort field in ascending order. Either way the list returns to
    /// page 0.
    /// </summary>
    protected void OnSortCommand(object sender, DataGridSortCommandEventArgs e)
    {
        if (SortField == e.SortExpression) {
            SortAscending = !SortAscending;
        }
        else {
            SortAscending = true;
            SortField = e.SortExpression;
        }

        m_DataSource.SetSortBy( SortField, SortAscending, true );
        m_DataSource.SetFilter( Filter, true );

        SetPageIndex(0);
    }

    #endregion

    #region paging and items per page

    public int CurrentPageIndex {
        get { return m_dataGrid.CurrentPageIndex; }
    }
    public int PageCount {
        get { return m_dataGrid.PageCount; }
    }

    /// <summary>
    /// Pushes the page window to the DataSource: with PageSize 10 and page 2 it asks for 10 items
    /// starting at offset 20. The grid's PageSize is refreshed first so it matches a changed
    /// items-per-page value.
    /// </summary>
    private void SetPageIndex(int page)
    {
        m_dataGrid.PageSize = PageSize;
        m_dataGrid.CurrentPageIndex = page;

        m_DataSource.SetItemRange(m_dataGrid.PageSize * page, m_dataGrid.PageSize, true);
        InvalidateData();
    }
    
    /// <summary>
    /// Re-applies the stored sort and current filter and jumps to the first page; for callers that
    /// changed the data or filter from outside.
    /// </summary>
    public virtual void ResetPageIndex()
    {
        m_DataSource.SetSortBy(SortField, SortAscending, true);
        m_DataSource.SetFilter(Filter, true);

        SetPageIndex(0);
    }

    /// <summary>
    /// Skipped when the search value changed in the same postback, since the search handlers
    /// already reset the list to page 0 and a pager move would override it.
    /// </summary>
    protected virtual void OnPageIndexChanged(Object sender, DataGridPageChangedEventArgs e)
    {
        if (!m_Search.IsSearchValueChanged) {
            m_DataSource.SetSortBy(SortField, SortAscending, true);
            m_DataSource.SetFilter(Filter, true);
            SetPageIndex(e.NewPageIndex);
        }
    }

    /// <summary>
    /// ShowAlwaysAllItems or the "all" setting gives a page of 1000 items; any other value must be
    /// an integer string, since int.Parse is applied to it.
    /// </summary>
    protected int PageSize {
        get {
            if (ShowAlwaysAllItems || DefaultItemsPerPage == "all")
                return 1000;

            return int.Parse(DefaultItemsPerPage);
        }
    }

    /// <summary>
    /// Looked up in ViewState, then the "FliplistItemsPerPage" request cookie, then defaults to
    /// "10"; the found value is cached in ViewState. Both accessors need Page, so they can't be
    /// used in the constructor.
    /// </summary>
    protected string DefaultItemsPerPage {
        get {
            string v = ViewState["DefaultItemsPerPage"] as string;
            if (v == null) {
                // Check whether user-saved value exists
                HttpCookie cookie = Page.Request.Cookies["FliplistItemsPerPage"];
                v = (cookie == null) ? "10" : cookie.Value;
                ViewState["DefaultItemsPerPage"] = v;
            }
            return v;
        }
        set {
            // Saving to a response cookie makes the choice the default for other lists and later
            // visits from the same browser.
            Page.Response.Cookies.Add(new HttpCookie("FliplistItemsPerPage", value));
            ViewState["DefaultItemsPerPage"] = value;
        }
    }

    protected virtual void OnItemsPerPageChanged(object sender, EventArgs args)
    {
        // The sender must be the FliplistPagerBox wired in CreateChildControls; its ItemsPerPage
        // string becomes the new default.
        FliplistPagerBox pager = sender as FliplistPagerBox;
        DefaultItemsPerPage = pager.ItemsPerPage;

        m_DataSource.SetSortBy(SortField, SortAscending, true);
        m_DataSource.SetFilter(Filter, true);
        SetPageIndex(0);
    }

    #endregion

    #region datagrid

    /// <summary>
    /// Lets the DataSource fetch with the filter, sort and range set earlier, then binds its
    /// DataView to the grid.
    /// </summary>
    public virtual void UpdateData()
    {
        m_DataSource.UpdateData();

        System.Data.DataView myDataView = m_DataSource.DataView;
        m_dataGrid.DataSource = myDataView;

        // Only a DataTable's default view is accepted, since the whole table is stored in
        // ViewState and a different view's filter or sort would not be part of it.
        if (myDataView.Table.DefaultView != myDataView)
            throw new Exception("DataView for Minonex DataSource must be default view of DataTable");

        ViewState["DataTable"] = myDataView.Table;

        int virtualItemCount = m_DataSource.ItemCount;
        // A negative ItemCount leaves VirtualItemCount unchanged; otherwise it tells the grid the
        // total number of rows so the pager can work out the page count.
        if (virtualItemCount >= 0)
            m_dataGrid.VirtualItemCount = virtualItemCount;

        // Exactly one matching row raises SingleItemFound and resets the grid to page 0, so the
        // row is visible even if an earlier page index was set.
        if (virtualItemCount == 1) {
            OnSingleItemFound(EventArgs.Empty);

            // Now, the search gave back only single result.
            // Move to the first page.
            m_dataGrid.CurrentPageIndex = 0;
        }

        // With custom paging the grid shows the fetched rows as the current page instead of
        // slicing the view itself.
        m_dataGrid.AllowCustomPaging = m_DataSource.CustomPaging;

        m_dataGrid.DataBind();
        _needsUpdateData = false;
    }

    // Coloring sortable column
    public void ItemCreated(Object sender, DataGridItemEventArgs e)
    {
        // Header cell i is matched with grid column i, so the header must hold one cell per
        // column.
        ListItemType itemType = e.Item.ItemType;
        if (itemType == ListItemType.Header) {
            // header: indicate which column is sort key
            for(int i = 0; i < m_dataGrid.Columns.Count; i++) {
                TableCell cell = e.Item.Cells[i];

                // For each column/cell
                if (SortField == m_dataGrid.Columns[i].SortExpression) {
                    // Current column is sort key
                    cell.CssClass = "tableContent-columnHead-activeSort";

                    // Add sort order indicator
                    Image oImg = new Image();
                    // The arrow image comes from PathToIcons, for example "/app/images/darr.gif"
                    // for a descending sort.
                    oImg.ImageUrl = PathToIcons;
                    oImg.ImageUrl += SortAscending ? "uarr.gif" : "darr.gif";
                    cell.Controls.Add(HtmlUtil.nbsp());
                    cell.Controls.Add(oImg);
                }
                else {
                    cell.CssClass = "tableContent-columnHead";
                }
            }
        }
        else if (itemType == ListItemType.Footer && m_dataGrid.VirtualItemCount == 0) {
            // show "No results" text in the footer
            if (NoItemsText == null)  return;

            // With zero rows only the first footer cell is cleared and filled with the encoded
            // empty-list text.
            TableCell cell = e.Item.Controls[0] as TableCell;
            cell.Controls.Clear();
            cell.Controls.Add(new EncLabel(NoItemsText));
            return;
        }
    }

    #endregion

    #region columns

    /// <summary>
    /// Clears the DataSource's cached view and rebinds right away rather than waiting for
    /// PreRender.
    /// </summary>
    public virtual void InvalidateCache()
    {
        this.DataSource.DataView = null;
        UpdateData();
    }

    public virtual void AddColumn(string field, string header, bool sortable, bool simplesearch, bool advancedsearch)
    {
        // Plain field columns are wrapped in an EncodedBoundColumn before registration.
        EncodedBoundColumn col = new EncodedBoundColumn(field, header);
        AddColumn((BoundColumn) col, sortable, simplesearch, advancedsearch);
    }

    public virtual void AddColumn(string field, string header)
    {
        AddColumn(field, header, false, false, false);
    }

    /// <summary>A column that is sortable and searched simply as asked, never in the advanced search.</summary>
    public virtual void AddColumn(string field, string header, bool sortable, bool simplesearch)
    {
        AddColumn(field, header, sortable, simplesearch, false);
    }

    public virtual void AddColumn(BoundColumn col, bool sortable, bool simplesearch)
    {
        AddColumn(col, sortable, simplesearch, false);
    }

    public virtual void AddColumn(BoundColumn col, bool sortable, bool simplesearch, bool advancedsearch)
    {
        // The header text is captured before sortable columns get underline tags, so the search
        // field list shows the plain name.
        string columnName   = col.HeaderText;
        string field = col.DataField;

        if (sortable) {
         // A sortable column without its own sort expression sorts by its data field.
         if(col.SortExpression == "")        // no sort expression
         {
           col.SortExpression = field;
         }
         col.HeaderText = "<u>" + columnName + "</u>";

          // The first sortable column added becomes the default sort field when none is stored
          // yet.
          if (SortField == null) {
              SortField = col.SortExpression;
          }
        }

        if (simplesearch) {
            m_SearchableColumns.Add(new ListItem(columnName, field));
        }

        AddColumnToDataGrid(col);
    }

    /// <summary>
    /// Adds the column.
    /// </summary>
    /// <param name="col">The col.</param>
    public virtual DataGridColumn AddColumn(DataGridColumn col)
    {
        // This overload registers no sorting or search; it only places the column and adds a
        // validator for mandatory multi-select columns.
        AddColumnToDataGrid(col);

        // Validate MultiSelectColumns if its Mandatory property is set:
        if (col is MultiSelectColumn) {
            MultiSelectColumn multiCol = (MultiSelectColumn) col;
            if (multiCol.Mandatory) {
                CheckBoxValidator validator = new CheckBoxValidator();
                validator.Height  = 1; validator.Width = 1;
                validator.Display = ValidatorDisplay.None;
                multiCol.Validator = validator;
                // The validator is added as a child control so it takes part in the page life
                // cycle.
                this.Controls.Add(validator); // so EnsurePreRender will pick it up.
            }
        }
        return col;
    }

    private void AddColumnToDataGrid(DataGridColumn col)
    {
        // Actions columns should go first
        if (col is IActionsColumn) {
            // Actions columns are inserted at index 0, so each later actions column ends up before
            // the ones added earlier.
            m_dataGrid.Columns.AddAt(0, col);
        }
        else {
            m_dataGrid.Columns.Add(col);
        }
    }

    #endregion

    #region IHelp Members

    // Context-aware help related
    IContextHelp m_HelpAnchor;
    public IContextHelp Help
    {
        get { return m_HelpAnchor; }
        set { m_HelpAnchor = value; }
    }

    #endregion

    //----------------------------------------------------------------------

    public bool ShowAlwaysAllItems
    {
        get
        {
            object v = ViewState["ShowAlwaysAllItems"];
            if (v == null) return false;
            return (bool) v;
        }
        set { ViewState["ShowAlwaysAllItems"] = value; }
    }

    //  Title: Title of this fliplist.
    //----------------------------------------------------------------------
    String m_Title;
    public String Title
    {
        get { return m_Title; }
        set { m_Title = value; }
    }

    /// <summary>
    /// NoItemsText string. This string is shown if there's no item for fliplist.
    /// </summary>
    string m_noItemsText;
    public string NoItemsText
    {
        get { return m_noItemsText; }
        set { m_noItemsText = value; }
    }

    // DataSource: stores Fliplist's current dataset.
    //----------------------------------------------------------------------
    DataSource m_DataSource;
    public DataSource DataSource
    {
        get { return m_DataSource; }
        set { m_DataSource = value; }
    }

    // Read-only properties to allow programmer to tweak the datagrid,
    // fliplist property or dataset.
    //----------------------------------------------------------------------

    /// <summary>
    /// DataGrid (DataControl) that represents the Fliplist
    /// </summary>
    public DataGrid DataControl
    {
        get { return m_dataGrid; }
    }

    SearchControl m_Search;
    /// <summary>
    /// Search control for the Fliplist
    /// </summary>
    public SearchControl Search
    {
        get { return m_Search; }
    }

    /// <summary>
    /// Filters for the search. User can customize the search results by supplying custom filters.
    /// </summary>
    public FilterCollection Filters
    {
        get { return m_Search.Filters; }
        set { m_Search.Filters = value; }
    }

    /// <summary>
    /// Gets the global actions.
    /// </summary>
    /// <value>The global actions.</value>
    public ToolbarItemCollection GlobalActions {
        get { return _globalActions; }
    }

    /// <summary>
    /// Text for the Add Item Button
    /// </summary>
    string _addItemButtonText;
    [Obsolete("This property is obsolete. Please use GlobalActions property instead.")]
    public string AddItemButtonText
    {
        get { return _addItemButtonText; }
        set { _addItemButtonText = value; }
    }

    /// <summary>
    /// Url to redirect for the Add Item button
    /// </summary>
    string _addItemButtonUrl;
    [Obsolete("This property is obsolete. Please use GlobalActions property instead.")]
    public string AddItemButtonUrl
    {
        get { return _addItemButtonUrl; }
        set { _addItemButtonUrl = value; }
    }

    /// <summary>
    /// Text for the Import Item Button
    /// </summary>
    string _importItemButtonText;
    [Obsolete("This property is obsolete. Please use GlobalActions property instead.")]
    public string ImportItemButtonText
    {
        get { return _importItemButtonText; }
        set { _importItemButtonText = value; }
    }

    /// <summary>
    /// Url to redirect for the Import Item button
    /// </summary>
    string _importItemButtonUrl;
    [Obsolete("This property is obsolete. Please use GlobalActions property instead.")]
    public string ImportItemButtonUrl
    {
        get { return _importItemButtonUrl; }
        set { _importItemButtonUrl = value; }
    }

    /// <summary>
    /// True not only for actions columns but also when any global action or both parts of an Add or
    /// Import button are set.
    /// </summary>
    public bool HasActionsColumns
    {
        get {
            if (GlobalActions.Count > 0)
                return true;
            if (_addItemButtonText != null && _addItemButtonUrl != null)
                return true;
            if (_importItemButtonText != null && _importItemButtonUrl != null)
                return true;

            foreach(DataGridColumn col in m_dataGrid.Columns) {
                if (col is IActionsColumn)
                    return true;
            }
            return false;
        }
    }

    public IActionsColumn[] ActionsColumns
    {
        get {
            ArrayList list = new ArrayList();
            foreach (DataGridColumn col in m_dataGrid.Columns) {
                if (col is IActionsColumn) {
                    list.Add(col);
                }
            }
            // Builds a new array on every get, in the grid's column order.
            return (IActionsColumn[]) list.ToArray(typeof (IActionsColumn));
        }
    }    

    /// <summary>
    /// EnsureChildControls runs first so the pager exists; on the first request the pager shows the
    /// stored items-per-page value, the first page range is set and the stored sort is passed on.
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
        EnsureChildControls();
        if (! Page.IsPostBack) {
            m_Pager.ItemsPerPage = this.DefaultItemsPerPage;
            SetPageIndex(0);

            m_DataSource.SetSortBy(SortField, SortAscending, true);
        }
    }

    /// <summary>
    /// The toolbar is built here, after all event handlers have run, and its area is hidden when it
    /// has no items.
    /// </summary>
    protected override void OnPreRender(EventArgs e)
    {
        PrepareActionBarArea();
        m_ActionBarArea.Visible = m_ActionBar.Count != 0;

        if (_needsUpdateData)
            UpdateData();

        // The footer appears only when the list is empty and a message is set, matching the footer
        // branch in ItemCreated.
        m_dataGrid.ShowFooter = (m_dataGrid.VirtualItemCount == 0) && (NoItemsText != null);
        m_PagingArea.Visible = ! ShowAlwaysAllItems;

        base.OnPreRender(e);
    }

    /// <summary>
    /// Builds the children in display order: search box and spacer (only when the search control
    /// needs rendering), action toolbar, data table holding the grid, then the pager area.
    /// </summary>
    protected override void CreateChildControls()
    {
        if (m_SearchableColumns.Count > 0) {
            m_Search.Fields = m_SearchableColumns;
        }

        if (m_Search.NeedsToBeRendered) {
            m_Search.Click += new EventHandler(SearchClick);
            m_Search.SearchValueChanged += new EventHandler(SearchValueChanged);
            this.Controls.Add(m_Search);
            this.Controls.Add(new SpacerVertical());
        }

        // ActionBar
        m_ActionBarArea = new PlaceHolder();
        m_ActionBar = new IEToolbar();
        m_ActionBarArea.Controls.Add(m_ActionBar);
        m_ActionBarArea.Controls.Add(new SpacerVertical());
        this.Controls.Add(m_ActionBarArea);

        // data area
        Table dataArea = new Table();
        this.Controls.Add(dataArea);
        dataArea.CellPadding = 0;
        dataArea.CellSpacing = 0;
        dataArea.BorderWidth = 0;
        dataArea.Width = Unit.Percentage(100);
        dataArea.CssClass = "text-normal";
        dataArea.Width = new Unit(100, UnitType.Percentage);

        TableRow row;
        TableCell cell;

        //  Paging
        row = new TableRow();
        cell = new TableCell();
        row.Cells.Add(cell);

        row = new TableRow();
        dataArea.Rows.Add(row);
        cell = new TableCell();
        row.Cells.Add(cell);
        cell.Controls.Add(m_dataGrid);

        // pager area
        m_PagingArea = new PlaceHolder();
        m_PagingArea.Controls.Add(new SpacerVertical());

        // The pager gets this list and reports page and items-per-page changes back to
        // OnPageIndexChanged and OnItemsPerPageChanged.
        m_Pager = new FliplistPagerBox(this);
        m_Pager.PageIndexChanged += new DataGridPageChangedEventHandler(OnPageIndexChanged);
        m_Pager.ItemsPerPageChanged += new EventHandler(OnItemsPerPageChanged);

        m_PagingArea.Controls.Add(m_Pager);
        this.Controls.Add(m_PagingArea);
    }

    /// <summary>
    /// Fills the toolbar from the Add/Import properties, then GlobalActions, and puts a separator
    /// between them and the actions-column entries only when both groups exist.
    /// </summary>
    protected void PrepareActionBarArea()
    {
        bool hasGlobalActions = false;
        // (For backward compatibility) If AddItemButtonXxx property is set, hoist it to the appropriate button type.
        if (_addItemButtonText != null && _addItemButtonUrl != null) {
            m_ActionBar.AddItem(_addItemButtonText, _addItemButtonUrl, "additem");
            hasGlobalActions = true;
        }
        if (_importItemButtonText != null && _importItemButtonUrl != null) {
            m_ActionBar.AddItem(_importItemButtonText, _importItemButtonUrl, "importitem");
            hasGlobalActions = true;
        }
        foreach(IToolbarItem action in GlobalActions) {
            m_ActionBar.AddItem(action);
            hasGlobalActions = true;
        }

        if (hasGlobalActions && ActionsColumns.Length > 0) {
            m_ActionBar.AddSeparator();
        }

        // Find the Actions Columns in the list and add the actions to the toolbars.
        foreach(IActionsColumn column in ActionsColumns) {
            foreach (IAction action in column.Actions) {
                // Each row action gets a toolbar entry with an empty URL that starts disabled;
                // linking it through action.ToolbarItem lets the action reach its entry.
                IToolbarItem toolbarItem = m_ActionBar.AddItem(action.Text, "", null);
                action.ToolbarItem = toolbarItem;
                toolbarItem.Enabled = false;
            }
        }
    }

    /// <summary>
    /// Returns an empty cell when no Help is set, or a right-aligned cell holding the help anchor.
    /// </summary>
    protected virtual TableCell RenderHelp()
    {
      TableCell helpCell = new TableCell();
      if (Help != null) 
      {
        helpCell.Attributes.Add("align", "right");
        helpCell.Controls.Add(Help.getAnchor());
      }
      return helpCell;
    }
}

} // ns
