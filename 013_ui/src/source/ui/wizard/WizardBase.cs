/* en: wizard base class */

using System;
using System.ComponentModel;
using System.Collections;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using LanmeFen.UI.I18N;

namespace LanmeFen.UI.Wizard
{
	public abstract class Wizard : WebControl, INamingContainer, IGlobalization
	{
		public string _(string str)
		{
			return GlobalStrings.GetString(str);
		}

		public WizardMode Mode
		{
			get { return _wizardMode;}
		}

		public Wizard( WizardMode mode )
		{
			ID = "Wizard";
			ResultsPageType = typeof(ResultsWizardPage);
			_wizardMode = mode;
		}

		public object this[ string key ] {
			get 
			{
				return _data == null ? null : _data[key];
			}
			set
			{
				if (_data != null) _data[key] = value;
			}
		}
		
		public IDictionary Data {
			get { return _data; }
		}
		
		protected Type FirstPageType
		{
			get { return _firstPageType; }
			set { _firstPageType = value; }
		}

		protected Type CurrentPageType
		{
			get { return _currentPageType; }
			set { _currentPageType = value; }
		}
		
		protected Type ResultsPageType {
			get { return _resultsPageType; }
			set { _resultsPageType = value; }
		}
		
		public string Title
		{
			get { return _title; }
			set { _title = value; }
		}
		
		public virtual string DoneUrl
		{
			get { return _doneUrl; }
			set { _doneUrl = value; }
		}
		
		public virtual string CancelUrl
		{
			get { return _cancelUrl; }
			set { _cancelUrl = value; }
		}
		
		public WizardResult Result
		{
			get { return _result; }
			set { _result = value; }
		}
		
		protected WizardPage CurrentPage
		{
			get { return _currentPage; }
			set { _currentPage = value; }
		}
		
		public int CurrentPageNumber
		{
			get { return _currentPageNumber; }
		}
		
		protected Stack PageGraph
		{
			get { return _pageTrace; }
		}

		/// <summary>
		/// Submit event
		/// </summary>
		public event EventHandler Submit;
		
		/// <summary>
		/// OnSubmit method
		/// </summary>
		protected virtual WizardResult OnSubmit()
		{
			try {
				if (Submit != null) Submit(this, EventArgs.Empty);
				
				Page.Response.Redirect( _doneUrl, false );
				
				return new WizardResult(true, "");
			}
			catch {
				// Undo the changes taken by the Wizard.
				SetWizardPage(_pageTrace.Pop() as Type);
				
				return new WizardResult(false, "");
			}
		}
		
		protected void SetWizardPage(Type type) 
		{
			if (null == type) throw new ArgumentNullException("type");
			
			_wizardCanvas.Controls.Clear();
			ClearChildViewState();

			_currentPageType = type;
			_currentPageNumber = _pageTrace.Count + 1 ;
			
			_currentPage = (WizardPage)Activator.CreateInstance( _currentPageType, new object[] {this});
			_wizardCanvas.Controls.Add(_currentPage);
			EnsureChildControls();
			_currentPage.OnLoadPageData(Data);
		}
		
		// en: This should be called once per post back.
		protected void ShowNavigation()
		{
			WizardNavigation n = _currentPage.Navigation;	
			
			if ( n == WizardNavigation.Custom ) {
				// at least one other page is in the queue
				if (_pageTrace.Count > 0) {
					EnableButton("PreviousButton");
				}
				// next or finish is enabled depending on whether a next page exists
				if (_currentPage.NextPage != null) {
					EnableButton("NextButton");
				}
				else {
					EnableButton("FinishButton");
				}
				if (CancelUrl != null && CancelUrl != "")
				{
					EnableButton("CancelButton");
				}
			}
			else {
				if ( WizardNavigation.Cancel == ((WizardNavigation)((int)n & (int)WizardNavigation.Cancel))) {
					EnableButton("CancelButton");
				}
				if ( WizardNavigation.Previous == ((WizardNavigation)((int)n & (int)WizardNavigation.Previous))) {
					EnableButton("PreviousButton");
				}
				if ( WizardNavigation.Next == ((WizardNavigation)((int)n & (int)WizardNavigation.Next))) {
					EnableButton("NextButton");
				}
				if ( WizardNavigation.Finish == ((WizardNavigation)((int)n & (int)WizardNavigation.Finish))) {
					EnableButton("FinishButton");
				}
			}
		}

		// en: This takes the name of a button and enables its top and bottom instances.
		private void EnableButton(string name)
		{
			// Try to find a button at the top of the page.
			Button b = FindControl(name + "_top") as Button;
			if (b != null) {
	 			b.Enabled = true;
			}
			
			// Try to find a button at the bottom of the page.
			b = FindControl(name + "_bottom") as Button;
			if (b != null) {
	 			b.Enabled = true;
	 			b.Visible = true;
	 			b.ToolTip = "";
			}
		}
		
		// en: Update the descriptions.
		protected void UpdateDescription()
		{
			Label l;
			
			l = FindControl("descriptionLabel1") as Label;
			if (l != null) {
			
				int step = _pageTrace.Count+1;
				string name = _currentPage.Title;
				string temp = String.Format("<p><b>{0} {1}: {2}</b></p>"
					, _("MSGID_631")/*Step*/, step, name );
				l.Text = temp;
			}
			l = FindControl("descriptionLabel2") as Label;
			if (l != null) {
				l.Text = "<p>" + _currentPage.Description + "</p>";
			}
		}
		
		protected override void CreateChildControls()
		{
			base.CreateChildControls();
			
			CreateTopNavigation();
			CreateTitleSection();
			CreateWizardTemplate();
			CreateBottomNavigation();
		}
		
		private void CreateTitleSection()
		{
			Table t = new Table();
			Controls.Add(t);
			
			t.CellPadding = 0;
			t.CellSpacing = 0;
			t.BorderWidth = Unit.Pixel(1);
			t.Width = Unit.Percentage(100);
			t.CssClass = "windowBorder-dashbardContent";

			TableRow tr = new TableRow();
			t.Rows.Add(tr);
			
			TableCell tc = new TableCell();
			tr.Cells.Add(tc);
				
			tc.Width = Unit.Percentage(52);
			tc.CssClass="wizard-instructions";
				
			Label l = new Label();
			tc.Controls.Add(l);
				
			l.ID = "descriptionLabel1";
			l.Text = "Description1";
			l.CssClass = "header-instructions";
			
			tr = new TableRow();
			t.Rows.Add(tr);
			
			tc = new TableCell();
			tr.Cells.Add(tc);
				
			tc.Width = Unit.Percentage(52);
			tc.CssClass="wizard-instructions";
				
			l = new Label();
			tc.Controls.Add(l);
				
			l.ID = "descriptionLabel2";
			l.Text = "Description2";

			Controls.Add( HtmlUtil.Br() );
		}

		// en: Create most buttons in this fashion.
		private Button CreateButton(string id, string text, bool validation, EventHandler handler)
		{
			Button b = new Button();
			b.ID = id;
			b.CssClass="button";
			b.Click += handler;
			b.Width = new Unit(75, UnitType.Pixel);
			b.Text = text;
			
			// Disable it as a starting point.
			b.Enabled = false;
			
			// The client will never save those buttons.
			b.EnableViewState = false;
			
			// Add some extra information.
			b.CausesValidation = validation;

			return b;
		}
		
		// en: This create the navigation buttons in a row.
		// en: Ext is the extension that will allow us to have two sets of this row.
		// en: One set at the top and one set at the bottom.
		private void CreateNavigation( string ext )
		{ 
			Table t = new Table();
			Controls.Add(t);

			t.ID = ext;
			t.CellPadding = 3;
			t.CellSpacing = 0;
			t.BorderWidth = (Unit)0;
			t.Width = Unit.Percentage(100);
			
			TableRow tr = new TableRow();
			t.Rows.Add(tr);
			
			// en: Create placeholder that will span two (directional buttons) and then fill the
			// en: second span below.
			TableCell tc = new TableCell();
			tr.Cells.Add(tc);
				
			tc.Width = Unit.Percentage(52);
			if ( ext == "_bottom") {
				LiteralControl l =
					new LiteralControl(
						string.Format("<font color=#ff0000>* {0}</font>",_("MSGID_2299CF1B"))
					);
				l.ID = "legend";
				l.Visible = false;
				tc.HorizontalAlign = HorizontalAlign.Left;
				tc.CssClass="wizard-instructions";
				tc.Controls.Add(l);
				legend = l;
			}
			else
			tc.Controls.Add(HtmlUtil.nbsp());
			
			FillInNavigation(ext, tr);
		}
		
		protected void CreateTopNavigation()
		{
			CreateNavigation("_top");
			Controls.Add( HtmlUtil.Br() );
		}
		
		protected void CreateBottomNavigation()
		{
			Controls.Add( HtmlUtil.Br() );
			CreateNavigation("_bottom");
		}

		protected void FillInNavigation( string ext, TableRow row )
		{
			TableCell tc = new TableCell();
			row.Cells.Add(tc);
			tc.HorizontalAlign = HorizontalAlign.Right;
			
			// Create the previous button.
			Button prev = CreateButton("PreviousButton" + ext, _("MSGID_169D19E"), false, new EventHandler(OnPrevious));
			prev.TabIndex = -1; 
			// Create the next button.
			Button next = CreateButton("NextButton" + ext, _("MSGID_38145665"), true, new EventHandler(OnNext));
			// Create the finish button.
			Button finish = CreateButton("FinishButton" + ext, _("MSGID_308E5CC6"), true, new EventHandler(OnFinish));
			// Create the cancel button.
			Button cancel = CreateButton("CancelButton" + ext, _("MSGID_395"), false, new EventHandler(OnCancel));
			
			tc.Controls.Add(prev);
			tc.Controls.Add(HtmlUtil.nbsp());
			tc.Controls.Add(next);
			tc.Controls.Add(HtmlUtil.nbsp());
			tc.Controls.Add(finish);
			tc.Controls.Add(HtmlUtil.nbsp(3));
			tc.Controls.Add(cancel);
		}
		// en: Create the main section.
		private void CreateWizardTemplate()
		{
			// Create a Table for the current page.
			Table t = new Table();
			t.EnableViewState = false;
			t.BorderWidth = (Unit)0;
			t.CellSpacing = 0;
			t.CellPadding = 0;
			t.CssClass = "Table";
			t.Width = Unit.Percentage(100);
			
			// Create a row to hold the pages contents..
			TableRow tr = new TableRow();
			tr.EnableViewState = false;
			
			// Create a placeholder control that will hold the current page.
			TableCell tc = new TableCell();
			tc.EnableViewState = false;
			tc.VerticalAlign = VerticalAlign.Middle;
			_wizardCanvas = new PlaceHolder();
			_wizardCanvas.ID = "WizardCanvas";
			tc.Controls.Add(_wizardCanvas);
			tr.Cells.Add(tc);
			
			t.Rows.Add(tr);
			Controls.Add(t);
		}

		public virtual void OnCancel(object source, EventArgs e)
		{
			HttpContext c = HttpContext.Current;
			if (c != null && CancelUrl != null && "" != CancelUrl) {
				c.Response.Redirect(CancelUrl);
			}
		}

		public void OnNext(object source, EventArgs e)
		{
			if (CurrentPage.IsValid) {
				// Save what the user has chosen in the data hashtable.
				CurrentPage.OnSavePageData(_data);
				_pageTrace.Push( CurrentPage.GetType() );
				
				// Set the next page or stay on this one.
				Type nextPage = CurrentPage.NextPage;
				if (nextPage == null)
				{
					// remove the last page from the trace list.
					_pageTrace.Pop();
					throw new Exception("next page is null");
				}
				SetWizardPage(nextPage);
			}
		}

		public void OnPrevious(object source, EventArgs e)
		{
			// If there is no previous page, fail.
			if (_pageTrace.Peek() == null)
			{
				throw new Exception("previous page is null");
			}
			CurrentPage.OnSavePageData(_data);
			SetWizardPage(_pageTrace.Pop() as Type);
		}

		// en: The current page is added to the stack. If there are no further pages, submit
		// en: is called and on success the wizard moves to the results page; otherwise it
		// en: moves on to the next page and finishes from there.
		public void OnFinish(object source, EventArgs e)
		{
			if (CurrentPage.IsValid)
			{
				CurrentPage.OnSavePageData(Data);
				PageGraph.Push(CurrentPageType);				

				if (CurrentPage.NextPage == null)
				{	
					Result = OnSubmit();
					if (Result.IsSuccess)
					{
						SetWizardPage(ResultsPageType);
					}
				}
				else {
					SetWizardPage(CurrentPage.NextPage);
					OnFinish(source, e);
				}
			}
		}

		protected override void OnInit(EventArgs e)
		{
			base.OnInit (e);
		}

		protected override void OnLoad(EventArgs e)
		{	
			_currentPageType = ViewState["_currentPageType"] as Type;
			if (_currentPageType == null) {
				_currentPageType = FirstPageType;
			}

			_data = ViewState["_data"] as Hashtable;
			if (_data == null) {
				_data = new Hashtable();
				DoSetDefaults(_data);
			}
	
			_pageTrace = ViewState["_pageTrace"] as Stack;
			if (_pageTrace == null) {
				_pageTrace = new Stack();
			}
			
			_currentPageNumber = _pageTrace.Count + 1;
	
			EnsureChildControls();
			
			// Must come after EnsureChildControls()
			SetWizardPage(_currentPageType);
			
			base.OnLoad (e);
		}

		protected override void OnPreRender ( EventArgs e)
		{	
			if (_wizardCanvas.Controls.Count == 0) {
				_wizardCanvas.Controls.Add(_currentPage);
			}
	
			UpdateDescription();
			ShowNavigation();
		
			_currentPage.OnSavePageData(_data);
		
			ViewState["_currentPageType"]	= _currentPageType;
			ViewState["_data"]	= _data;
			ViewState["_pageTrace"] = _pageTrace;
			
			base.OnPreRender (e);
			foreach(IValidator val in Page.Validators) {
				if ( val is LanmeFen.UI.FormTable.RFValidator )
				{
					legend.Visible = true;
					break; // out of foreach(IValidator ...
				}
			}
		}
	
		protected override void Render(HtmlTextWriter writer)
		{	
			base.Render(writer);
		}

		protected override void OnUnload(EventArgs e)
		{
			base.OnUnload (e);
		}

		// en: Wizard child class should override this function to set defaults.
		protected virtual void DoSetDefaults(IDictionary defaultValues)
		{
		}

		#region Wizard Fields

		private Type _firstPageType;
		private Type _currentPageType;
		private Type _resultsPageType;
		
		private WizardPage _currentPage;
		private int _currentPageNumber;
		
		private PlaceHolder _wizardCanvas;

		private WizardResult _result;
		
		private string _title;
		private string _doneUrl;
		private string _cancelUrl;
		
		private Hashtable _data;
		private Stack _pageTrace;

		private Control legend;
		private WizardMode _wizardMode;

		// this structure contains the result of this wizard.
		public struct WizardResult
		{
			public bool IsSuccess;
			public string Message;
			public WizardResult(bool isSuccess, string message)
			{
				IsSuccess = isSuccess;
				Message = message;
			}
		}

		#endregion

	}
}
