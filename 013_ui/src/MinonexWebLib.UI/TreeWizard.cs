/*
 * Hosts a multi-step wizard whose steps come from a TreeNode tree: a page canvas between a title
 * section and two identical button bars. OnLoad restores the step data from view state and loads
 * it into the tree. It then builds the controls and shows the current page. The button handlers
 * save the current step and move the tree's position. OnPreRender swaps in the new page if the
 * position changed, enables the buttons that apply, and writes the tree back to view state.
 * RootNode must be set before OnLoad runs.
 */
using System;
using System.Web;
using System.Web.UI;
using LanmeFen.UI.I18N;
using WebControls=System.Web.UI.WebControls;
using System.Collections;


namespace LanmeFen.UI.TreeWizard
{
	public class TreeWizard : WebControls.WebControl, INamingContainer, IGlobalization
	{
		/// <summary>
		/// Each button exists twice, with this suffix or BOTTOM appended to its name, for example
		/// "NextButton_top" and "NextButton_bottom".
		/// </summary>
		private const string TOP = "_top";
		private const string BOTTOM = "_bottom";

		/// <summary>
		/// Step data carried between postbacks in ViewState["_data"]. SaveTree fills it and
		/// LoadSteps reads it back.
		/// </summary>
		private Hashtable _data;
		private TreeNode _rootNode;

		private const string PREVNAME = "PreviousButton";
		private const string NEXTNAME = "NextButton";
		private const string FINISHNAME = "FinishButton";
		private const string CANCELNAME = "CancelButton";

		private WebControls.PlaceHolder _wizardCanvas;

		private WizardResult _result;

		private string _title;
		private string _doneUrl;
		private string _cancelUrl;
		private Control legend;

		public event EventHandler Submit;

		public TreeWizard()
		{
			ID = "Wizard";
		}



		/// <summary>
		/// Stays true unless a handler moved the position. OnNext sets it false only on a valid
		/// move, and OnPrevious always sets it false. OnPreRender replaces the canvas page only
		/// when it is false.
		/// </summary>
		bool _samePage = true;

		public IDictionary Data
		{
			get { return _data; }
		}

		public IDictionary WizardData
		{
			get
			{
				// Saves the tree first, so the returned data reflects the current steps and not
				// the values from the last postback.
				_rootNode.SaveTree(_data);

				return TreeNode.GetPageData(_data);
			}

			set
			{
				if (_rootNode == null)
				{
					// should have added root node
					throw new ArgumentException(GlobalStrings.GetString("MSGID_776"));
				}
				_rootNode.PageListData = value;
			}
		}

		public TreeNode RootNode
		{
			get { return _rootNode; }
			set
			{
				_rootNode = value;
				// Links the node back to this wizard, so the value must not be null.
				_rootNode.Wizard = this;
			}
		}

		public WizardResult Result
		{
			get { return _result; }
			set { _result = value; }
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

		/// <summary>
		/// Called only when view state holds no saved data, which normally means the first request.
		/// Overrides seed the starting values here.
		/// </summary>
		protected virtual void DoSetDefaults(IDictionary defaultValues)
		{
		}

		/// <summary>
		/// Called from OnLoad with the current page, and from OnPreRender when navigation moved to
		/// another page.
		/// </summary>
		protected void SetWizardPage(WizardPage page)
		{
			if (page == null)
			{
				throw new ArgumentNullException("type");
			}

			_wizardCanvas.Controls.Clear();

			// need to clean ViewState, otherwise child controls in the previous page
			// will be added back to _wizardCanvas
			ClearChildViewState();

			_wizardCanvas.Controls.Add(page);

			EnsureChildControls();
		}

		/// <summary>
		/// Only Next or Finish is enabled, never both: Finish becomes enabled only when there is no
		/// next step. Cancel needs a non-empty CancelUrl. Buttons not enabled here stay disabled,
		/// because they are rebuilt disabled on every request.
		/// </summary>
		protected void EnableNavigation()
		{
			if (_rootNode.HasPrevious())
			{
				EnableButton(PREVNAME);
			}

			if (_rootNode.HasNext())
			{
				EnableButton(NEXTNAME);
			}
			else
			{
				EnableButton(FINISHNAME);
			}

			if (CancelUrl != null && CancelUrl != "")
			{
				EnableButton(CANCELNAME);
			}
		}

		private void EnableButton(string name)
		{
			WebControls.Button b = FindControl(name + TOP) as WebControls.Button;
			if (b != null)
			{
				b.Enabled = true;
				b.ToolTip = "";
				
			}

			// Only the bottom copy is also made visible. A copy that is not found is skipped.
			b = FindControl(name + BOTTOM) as WebControls.Button;
			if (b != null)
			{
				b.Enabled = true;
				b.Visible = true;
				b.ToolTip = "";
			}
		}


		protected void UpdateDescription(WizardPage currentPage)
		{
			//
			// Enhancement bug #25178
			//
			WebControls.Label label = FindControl("descriptionLabel1") as WebControls.Label;
			if (label != null)
			{
				string title = currentPage.Title;
				string s = String.Format("<p><b>{0}</b></p>", title);
				label.Text = s;
			}
			label = FindControl("descriptionLabel2") as WebControls.Label;
			if (label != null)
			{
				label.Text = "<p>" + currentPage.Description + "</p>";
			}
		}


		/// <summary>
		/// Controls are added in display order: top buttons, title section, page canvas, then
		/// bottom buttons.
		/// </summary>
		protected override void CreateChildControls()
		{
			CreateTopNavigation();

			CreateTitleSection();

			CreateWizardTemplate();
			CreateBottomNavigation();
			base.CreateChildControls();
		}

		private void CreateTitleSection()
		{
			WebControls.Table table = new WebControls.Table();
			Controls.Add(table);
			table.CellPadding = 0;
			table.CellSpacing = 0;
			table.Width = WebControls.Unit.Percentage(100);
			table.BorderWidth = new WebControls.Unit(1, WebControls.UnitType.Pixel);
			table.CssClass = "windowBorder-dashbardContent";
			WebControls.TableRow tr = new WebControls.TableRow();
			table.Rows.Add(tr);

			WebControls.TableCell td = new WebControls.TableCell();
			tr.Cells.Add(td);
			td.CssClass = "wizard-instructions";
			td.Width = WebControls.Unit.Percentage(52);
			WebControls.Label label = new WebControls.Label();
			td.Controls.Add(label);
			label.ID = "descriptionLabel1";
			label.CssClass = "header-instructions";
			// These placeholder texts are replaced by UpdateDescription at pre-render.
			label.Text = "Description1";

			tr = new WebControls.TableRow();
			table.Rows.Add(tr);
			td = new WebControls.TableCell();
			tr.Cells.Add(td);
			td.CssClass = "wizard-instructions";
			td.Width = WebControls.Unit.Percentage(52);
			label = new WebControls.Label();
			td.Controls.Add(label);
			label.ID = "descriptionLabel2";
			label.Text = "Description2";

			Controls.Add(HtmlUtil.Br());
		}


		private WebControls.Button CreateButton(string id, string text, bool validation, EventHandler handler)
		{
			WebControls.Button button = new WebControls.Button();
			button.ID = id;
			button.CssClass = "button";
			button.Click += handler;
			button.Width = new WebControls.Unit(75, WebControls.UnitType.Pixel);
			button.Text = text;
			// Buttons start disabled and keep no view state, so their state is worked out again on
			// every request by EnableNavigation.
			button.Enabled = false;
			button.EnableViewState = false;
			// Next and Finish validate, while Previous and Cancel do not. This lets the user go
			// back or cancel with invalid input.
			button.CausesValidation = validation;

			return button;
		}


		private void CreateNavigation(string ext)
		{
			WebControls.Table table = new WebControls.Table();
			Controls.Add(table);
			table.CellPadding = 3;
			table.CellSpacing = 0;
			table.BorderWidth = 0;
			table.Width = WebControls.Unit.Percentage(100);
			WebControls.TableRow row = new WebControls.TableRow();
			table.Rows.Add(row);

			WebControls.TableCell cell = new WebControls.TableCell();
			row.Cells.Add(cell);
			cell.Width = WebControls.Unit.Percentage(52);


			// Only the bottom bar gets the required-field legend. It starts hidden, and
			// OnPreRender shows it when it finds an RFValidator.
			if (ext == BOTTOM)
			{
				LiteralControl control = new LiteralControl(String.Format("<font color=#ff0000>* {0}</font>", _("MSGID_2299CF1B")));
				control.ID = "legend";
				control.Visible = false;
				cell.HorizontalAlign = WebControls.HorizontalAlign.Left;
				cell.CssClass = "wizard-instructions";
				cell.Controls.Add(control);
				legend = control;
			}
			else
			{
				cell.Controls.Add(HtmlUtil.nbsp());
			}

			FillInNavigation(ext, row);
		}


		protected void CreateTopNavigation()
		{
			CreateNavigation(TOP);
			Controls.Add(HtmlUtil.Br());
		}



		protected void CreateBottomNavigation()
		{
			Controls.Add(HtmlUtil.Br());
			CreateNavigation(BOTTOM);
		}



		/// <summary>
		/// Adds a second, right-aligned cell holding Previous, Next, Finish and Cancel, separated
		/// by non-breaking spaces.
		/// </summary>
		protected void FillInNavigation(string ext, WebControls.TableRow row)
		{
			WebControls.TableCell cell = new WebControls.TableCell();
			row.Cells.Add(cell);
			cell.HorizontalAlign = WebControls.HorizontalAlign.Right;

			WebControls.Button prevButton = CreateButton(PREVNAME + ext, _("MSGID_169D19E"), false, OnPrevious);
			WebControls.Button nextButton = CreateButton(NEXTNAME + ext, _("MSGID_38145665"), true, OnNext);
			WebControls.Button finishButton = CreateButton(FINISHNAME + ext, _("MSGID_308E5CC6"), true, OnFinish);
			WebControls.Button cancelButton = CreateButton(CANCELNAME + ext, _("MSGID_395"), false, OnCancel);


			cell.Controls.Add(prevButton);
			cell.Controls.Add(HtmlUtil.nbsp());
			cell.Controls.Add(nextButton);
			cell.Controls.Add(HtmlUtil.nbsp());
			cell.Controls.Add(finishButton);
			cell.Controls.Add(HtmlUtil.nbsp(3));
			cell.Controls.Add(cancelButton);
		}


		private void CreateWizardTemplate()
		{

			WebControls.Table wizardGrid = new WebControls.Table();
			wizardGrid.EnableViewState = false;
			wizardGrid.BorderWidth = 0;
			wizardGrid.CellSpacing = 0;
			wizardGrid.CellPadding = 0;
			wizardGrid.Width = WebControls.Unit.Percentage(100);
			wizardGrid.CssClass = "Table";


			WebControls.TableRow worArea = new WebControls.TableRow();
			worArea.EnableViewState = false;

			WebControls.TableCell worAreaCell = new WebControls.TableCell();
			worAreaCell.EnableViewState = false;
			worAreaCell.VerticalAlign = WebControls.VerticalAlign.Middle;
			// The placeholder whose contents SetWizardPage replaces on each page change.
			_wizardCanvas = new WebControls.PlaceHolder();
			_wizardCanvas.ID = "WizardCanvas";


			worAreaCell.Controls.Add(_wizardCanvas);
			worArea.Cells.Add(worAreaCell);
			wizardGrid.Rows.Add(worArea);



			Controls.Add(wizardGrid);
		}



		public virtual void OnCancel(Object source, EventArgs e)
		{
			// delegate the work to the caller of the Wizard!!
			HttpContext context = HttpContext.Current;
			// Does nothing when there is no HTTP context or CancelUrl is empty.
			if (context != null && CancelUrl != null && CancelUrl != "")
			{
				context.Response.Redirect(CancelUrl);
			}
		}




		public void OnNext(Object source, EventArgs e)
		{
			// The step is saved before the validity check, so entered values are kept even when
			// the page fails and stays shown.
			_rootNode.SaveCurrentStep();

			if (_rootNode.GetCurrentPage(false).IsValid)
			{
				_rootNode.MoveNext();
				_samePage = false;
			}
			else
			{
				_samePage = true;
			}
		}


		public void OnPrevious(Object source, EventArgs e)
		{
			// No validity check is made, so moving back always happens.
			_samePage = false;
			_rootNode.SaveCurrentStep();
			_rootNode.MovePrevious();
		}


		public void OnFinish(Object source, EventArgs e)
		{
			// When the page is valid but has further steps, the method moves forward and calls
			// itself. It stops at the last step, where it submits, or at the first page that is
			// not valid. For example, from step 2 of 4 with valid pages, it passes through 3 and 4
			// and then submits.
			_rootNode.SaveCurrentStep();
			// all the required fields validation?
			if (_rootNode.GetCurrentPage(false).IsValid)
			{
				if (!_rootNode.HasNext())
				{
					// call the derived class
					Result = OnSubmit();
				}
				else
				{
					_rootNode.MoveNext();
					OnFinish(source, e);
				}
			}
		}


		/// <summary>
		/// Raises Submit and then redirects to DoneUrl without ending the response. Any exception
		/// from a handler or from the redirect gives a failure result. Both results carry an empty
		/// message.
		/// </summary>
		protected virtual WizardResult OnSubmit()
		{
			try
			{
				if (Submit != null)
				{
					Submit(this, EventArgs.Empty);
				}

				Page.Response.Redirect(_doneUrl, false);

				return new WizardResult(true,"");
			}
			catch
			{
				return new WizardResult(false,"");
			}
		}


		protected override void OnLoad(EventArgs e)
		{
			// If view state has no saved data, a new table is created and filled with defaults.
			_data = ViewState["_data"] as Hashtable;
			if (_data == null)
			{
				_data = new Hashtable();
				DoSetDefaults(_data);
			}

			// Steps are loaded before the controls are built, so the tree can report the current
			// page for the canvas.
			_rootNode.LoadSteps(_data);
			EnsureChildControls();
			SetWizardPage(_rootNode.GetCurrentPage(false));
			base.OnLoad(e);
		}




		protected override void OnPreRender(EventArgs e)
		{

			// By this point the button handlers have run, so this is the page after any move.
			WizardPage page = _rootNode.GetCurrentPage(false);

			if (!_samePage)
			{
				SetWizardPage(page);
			}

			_rootNode.GetCurrentPage(true);

			UpdateDescription(page);

			EnableNavigation();

			_rootNode.SaveTree(_data);

			// Storing the data here lets the next postback's OnLoad restore the same steps.
			ViewState["_data"] = _data;

			base.OnPreRender(e);

			// The legend is shown if any validator on the page is an RFValidator.
			foreach (IValidator validator in Page.Validators)
			{
				if (validator as FormTable.RFValidator != null)
				{
					((LiteralControl)legend).Visible = true;
					break;
				}
			}
		}

		//
		// IGlobalization Interface
		//

		public string _(string str)
		{
			return GlobalStrings.GetString(str);
		}

		/// <summary>
		/// Filled by OnSubmit with a success flag and a message, which is always empty there.
		/// </summary>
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
	}
}
