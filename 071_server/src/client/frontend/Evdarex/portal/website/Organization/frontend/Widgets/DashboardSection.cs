/*
 * A three-column table section for the dashboard, filled in by subclasses through hooks.
 * CreateChildControls builds a nested table with left, center and right cells, each holding a
 * panel, calls the Create hooks, then appends an IgniteControl to the right cell. OnLoad calls the
 * PrepareData hooks, but only on a first request. OnPreRender translates the title and decides
 * what is visible. Title and HasIgnite live in view state.
 */
namespace Minonex.Services.WebHosting.Frontend {
    using System;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    
    using Minonex.CP.Lib;
    using Minonex.CP.Lib.Controls;
    using LanmeFen;
    using LanmeFen.UI;
    using Minonex.Services.WebHosting.Frontend.OrgAdmin;

    internal class DashboardSection : MinonexTable {
	private string _lang;
	/// <summary>
	/// Culture name with dashes turned into underscores, so en-US becomes en_US; it is computed
	/// once and then cached.
	/// </summary>
	private string Language {
	    get {
		if (_lang == null) {
		    _lang = LanmeFen.UI.I18N.GlobalStrings.GetCurrentCultureInfo().Name;
		    _lang = _lang.Replace("-", "_");
		}
		return _lang;
	    }
	}
	/// <summary>
	/// When false, OnPreRender hides everything except the ignite panel, and the IgniteControl is
	/// built with the inverse flag.
	/// </summary>
	protected bool HasDashboard;
	public virtual string Title {
	    get {
		return(this.ViewState["Title"] as string);
	    }
	    set {
		this.ViewState["Title"] = value;
	    }	
	}
    
	/// <summary>
	/// Categories handed to IgniteControl.PrepareData by the page; empty unless a subclass or
	/// caller sets them.
	/// </summary>
	public string[] IgniteCategories;
	
	public bool HasIgnite {
	    set {
		ViewState["HasIgnite"] = value;
	    }
	    get {
		// The getter unboxes a view state entry, so HasIgnite must be set before it is read or the
		// cast fails.
		return (bool) ViewState["HasIgnite"];
	    }
	}

	protected TableCell _leftCell;
	protected Panel _leftPanel;
	protected TableCell _centerCell;
	protected Panel _centerPanel;
	protected TableCell _rightCell;
	protected Panel _rightPanel;
	protected IgniteControl _ignitePanel;
	
	/// <summary>
	/// Builds child controls first, so _ignitePanel exists when the page calls PrepareData on it.
	/// </summary>
	public IgniteControl IgniteControl {
	    get{
		EnsureChildControls();
		return _ignitePanel;
	    }
	}

    public DashboardSection()
      : this(true)
    {
    }

    public DashboardSection(bool hasDashboard)
    {
	_lang = null;
	string[] cats = new string[0];
	this.IgniteCategories = cats;
    
	HasDashboard = hasDashboard;
    }
    
    protected override void CreateChildControls() 
    {
	base.CreateChildControls();

	TableRow trow = new TableRow();
	Rows.Add(trow);
	
	TableCell cell =  new TableCell();
	trow.Cells.Add(cell);
	Table t = new Table();
	t.Width = Unit.Percentage(100);
	t.CssClass="text-normal";
	cell.Controls.Add(t);
	TableRow dataRow = new TableRow();
	t.Rows.Add(dataRow);

	_leftCell = new TableCell();
	_leftCell.Width = Unit.Percentage(33);
	_leftCell.VerticalAlign = VerticalAlign.Top;
	dataRow.Cells.Add(_leftCell);
	_leftPanel = new Panel();
	_leftPanel.CssClass = "portal-section-column";
	_leftPanel.Width = Unit.Percentage(100);
	_leftCell.Controls.Add(_leftPanel);
	
	_centerCell = new TableCell();
	_centerCell.Width = Unit.Percentage(33);
	_centerCell.VerticalAlign = VerticalAlign.Top;
	dataRow.Cells.Add(_centerCell);
	_centerPanel = new Panel();
	_centerPanel.CssClass = "portal-section-column";
	_centerPanel.Width = Unit.Percentage(100);
	_centerCell.Controls.Add(_centerPanel);

	_rightCell = new TableCell();
	// 33 + 33 + 34 gives the three columns 100 percent of the width.
	_rightCell.Width = Unit.Percentage(34);
	_rightCell.VerticalAlign = VerticalAlign.Top;
	dataRow.Cells.Add(_rightCell);
	_rightPanel = new Panel();
	_rightPanel.CssClass = "portal-section-column";
	_rightPanel.Width = Unit.Percentage(100);
	_rightCell.Controls.Add(_rightPanel);
	
	CreateLeftPanel(_leftCell, _leftPanel);
	CreateCenterPanel(_centerCell, _centerPanel);
	CreateRightPanel(_rightCell, _rightPanel);
	
	_ignitePanel = new IgniteControl(!HasDashboard);
	_ignitePanel.CssClass = "text-normal windowBorder-dashbardContent";
	// Added after CreateRightPanel runs, so it follows whatever that hook put in the right cell.
	_rightCell.Controls.Add(_ignitePanel);
    }
	
	protected override void OnLoad(EventArgs e)
	{
	    base.OnLoad(e);

	    if (Page != null && !Page.IsPostBack) 
	    {
		EnsureChildControls();
		PrepareDataForLeftPanel(_leftCell, _leftPanel);
		PrepareDataForCenterPanel(_centerCell, _centerPanel);
		PrepareDataForRightPanel(_rightCell, _rightPanel);
	    }
	}

	/// <summary>
	/// These hooks do nothing here. The Create hooks run from CreateChildControls; the PrepareData
	/// hooks run only from OnLoad on non-postback requests.
	/// </summary>
	virtual protected void CreateLeftPanel(TableCell parentCell, Panel parentPanel) {}
	virtual protected void PrepareDataForLeftPanel(TableCell parentCell, Panel parentPanel) {}

	virtual protected void CreateCenterPanel(TableCell parentCell, Panel parentPanel) {}
	virtual protected void PrepareDataForCenterPanel(TableCell parentCell, Panel parentPanel) {}

	virtual protected void CreateRightPanel(TableCell parentCell, Panel parentPanel) {}
	virtual protected void PrepareDataForRightPanel(TableCell parentCell, Panel parentPanel) {}
	
	protected override void OnPreRender(EventArgs e)
	{
	    // Title holds a message key, which is translated here at render time.
	    this.TitleRow.Text = this.@_(this.Title);

	    if (!HasDashboard)
	    {
		_leftCell.Visible = false;
		_centerCell.Visible = false;
		// The right panel, not the right cell, is hidden, so the IgniteControl in that cell can
		// still be shown.
		_rightPanel.Visible = false;
	    }

	    // The ignite panel shows only if HasIgnite was set true and the control holds ignite
	    // types.
	    if (HasIgnite && _ignitePanel.IgniteTypes != null)
	    {
		_ignitePanel.Visible = true;
	    }
	    else
	    {
		_ignitePanel.Visible = false;
	    }

	    base.OnPreRender(e);
	}

	protected override void Render(HtmlTextWriter writer)
	{
	    base.Render(writer);
	    // gap between dashboard sections, since a css margin does not work here
	    
	    if(this.Visible) // only when visible, so a hidden section leaves no gap
		writer.WriteLine("<br>");
	}
    }
}
