namespace LanmeFen.UI.Wizard
{
	using System;
	using System.Collections;
	using System.ComponentModel;
    using System.Collections.Specialized;
    using System.Resources;
    using System.Runtime.CompilerServices;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
	using LanmeFen.UI;
	using LanmeFen.UI.I18N;
	using LanmeFen.UI.FormTable;

	/// <summary>
	/// WizardPage is a wrapper around the current page displayed in
	/// the wizard. It contains the starting point to add functionality
	/// to a page of the wizard.
	/// </summary>
	public abstract class WizardPage : WebControl, INamingContainer, IGlobalization
	{
		private string _title = "";
		private string _desc = "";

        public string _(string str) { return GlobalStrings.GetString(str); }

		/// <summary>
		/// The Wizard that this step belongs to.
		/// </summary>
		private Wizard _wizard;

		/// <summary>
		/// The buttons to display on this page.
		/// </summary>
		private WizardNavigation _nav = WizardNavigation.Custom;

		/// <summary>
		/// Hosts all the validators on this page.
		/// </summary>
		private ValidatorCollection _validators;

		//
		// Constructor
		//
		public WizardPage(Wizard wizard)
		{
			if (wizard == null)
				throw new ArgumentNullException("wizard");

			_wizard = wizard;
			this.ID = "WizardPage";
		}

		//
		// Properties
		//

		/// <summary>
		/// Gets the Wizard this page belongs to.
		/// </summary>
		public Wizard Wizard
		{
			get { return _wizard; }
		}

		/// <summary>
		/// Gets/sets a control within the page.
		/// </summary>
		protected internal object this[string controlName]
		{
			get
			{
				// Check out any *weird* condition under which FindControl breaks
				EnsureChildControls();

                Control c = FindControl(controlName);
                if (c != null)
                {		
					return ControlHelper.GetValue(c);
                }
                return null;
            }

			set
			{
				// Check out any *weird* condition under which FindControl breaks
				EnsureChildControls();

				// Get the control from the page.
                Control c = FindControl(controlName);
                if (c != null)
                {                    
					ControlHelper.SetValue(c, value);
				}
			}
        }    

		/// <summary>
		/// Gets/sets the wizard navigation on this page.
		/// </summary>
		public WizardNavigation Navigation
		{
			get { return _nav; }
			set { _nav = value; }
		}

		/// <summary>
		/// Called by the wizard controler to load the data
		/// (for this page) to display.
		/// This can be overloaded by the derived class to
		/// customize the behaviour.
		/// </summary>
		/// <param name="data">the dictionary of data to be wirtten to</param>
		public void OnLoadPageData(IDictionary data)
		{
			// Check out any *weird* condition under which FindControl breaks
			EnsureChildControls();
			LoadPageData(data);
		}

		/// <summary>
		/// Called by the server controls to load the data
		/// for this page to display.
		/// </summary>
		/// <param name="data">the dictionary of data to be wirtten to</param>
		protected abstract void LoadPageData(IDictionary data);

		/// <summary>
		/// Called by the wizard controler to retrieve the data
		/// from this controler. The controler should load the
		/// data which was edited/entered by the user.
		/// This method when overloaded should call the
		/// SetErrorMessage (found in BaseUserControl) on the visual
		/// control to notify the wizard of any error it'd like
		/// to forge.
		/// The results should be written in the given dictionary.
		/// </summary>
		/// <param name="data">the dictionary to write the results to</param>
		public void OnSavePageData(IDictionary data)
		{
			// Check out any *weird* condition under which FindControl breaks
			EnsureChildControls();
			SavePageData(data);
		}

		/// <summary>
		/// Called by the server controls to load the data from this page.
		/// </summary>
		/// <param name="data">the dictionary to write the results to</param>
		protected abstract void SavePageData(IDictionary data);

		/// <summary>
		/// Gets the next page the wizard should show. This can be based
		/// on the current state of this page's data. It could skip step
		/// as well)
		/// </summary>
		public abstract Type NextPage { get; }

		/// <summary>
		/// Called to dynamically create this controls.
		/// </summary>
		protected virtual void DoCreateControls()
		{

		}

		/// <summary>
		/// Called when the page is needed to display.
		/// The subclass should create the content in this method.
		/// </summary>
		protected virtual void DoDataBinding()
		{

		}

		//
		// Validation methods
		//

		/// <summary>
		/// Gets if this page passes all the validation tests.
		/// This used the validators collection and invokes
		/// all the validators and awaits for their response.
		/// </summary>
		public bool IsValid
		{
			get
			{
				// Assume True, one bad check overwrites this bool
				bool valid = true;

				// Check out any *weird* condition under which FindControl breaks
				EnsureChildControls();

				foreach (IValidator validator in Validators)
				{
					validator.Validate();
					valid = valid && validator.IsValid;
				}

				return valid;
			}
		}

		/// <summary>
		/// Gets this page's validators collection.
		/// </summary>
		public ValidatorCollection Validators
		{
			get
			{
				if (_validators == null)
				{
					_validators = new ValidatorCollection();
					FindValidators(this.Controls, ref _validators);
				}

				return _validators;
			}
		}

		/// <summary>
		/// Finds all the validators on this curent page.
        /// Need to do a recursive search for validators as all the
        /// validators are not directly under this controls.
		/// </summary>
		/// <param name="cc">all the controls of the current page</param>
		/// <param name="vc">a reference to the validators collection object</param>
		private void FindValidators(ControlCollection cc, ref ValidatorCollection vc)
		{
			if (vc == null)
			{
				throw new ArgumentNullException("vc");
			}

			if (cc == null || cc.Count == 0)
			{
				return;
			}

			foreach (Control c in cc)
			{
				if (c is IValidator)
				{
					vc.Add((IValidator)c);
				}
				else
				{
					FindValidators(c.Controls, ref vc);
				}
			}
		}


		public virtual string Title
		{
			get { return _title; }
			set { _title = value; }
		}

		public virtual string Description
		{
			get { return _desc; }
			set { _desc = value; }
		}


		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			DoDataBinding();
		}

		protected override void CreateChildControls()
		{
			DoCreateControls();
			base.CreateChildControls();
		}
	}

    /// <summary>
    /// WizardPage that has a single form table on it.
    /// </summary>
    public abstract class SingleFormTableWizardPage : WizardPage
    {
        /// <summary>
        /// The form itself.
        /// </summary>
        protected FormTable Form;

        /// <summary>
        /// If the Wizard this page belongs to is multi-page wizard, this
        /// is used as the base key for the dictionary.
        /// </summary>
        /// <seealso cref="LanmeFen.UI.Wizard.WizardBase.IsMultiPageWizard"/>
        private string _dataKey;

        //
        // Constructor
        //
        public SingleFormTableWizardPage(Wizard wizard, string dataKey)
            : base(wizard)
        {
            _dataKey = dataKey;
        }

        //
        // Properties
        //

        /// <summary>
        /// Gets the dictionary key for this page. This is used when the
        /// wizard is a multi-page wizard.
        /// </summary>
        /// <seealso cref="LanmeFen.UI.Wizard.WizardBase.IsMultiPageWizard"/>
        public string DataKey
        {
            get { return _dataKey; }
        }

        /// <summary>
        /// Customized the data about this form
        /// </summary>
        protected abstract void PrepareForm(FormTable form);

        /// <summary>
        /// Sets the default data to be shown right off the bat.
        /// Particullary usefule when using the DynamicWizard.
        /// </summary>
        protected virtual void SetDefaultPageData(IDictionary data)
        {
        }

        /// <summary>
        /// Retrieves the data about the dictionary, user
        /// has or need to enter.
        /// </summary>
        /// <param name="data">dictionary containing the user(client) input</param>
        protected override void LoadPageData(IDictionary data)
        {
            IDictionary d = data[DataKey] as IDictionary;

            if (d == null)
            {
                d = new ListDictionary();
                SetDefaultPageData(d);
                data[DataKey] = d;
            }

            Form.SetFormProperties(d);
        }

        /// <summary>
        /// Saves the data the user has entered in the dialog from the
        /// current page.
        /// </summary>
        /// <param name="data">the dictionary to write the results to</param>
        protected override void SavePageData(IDictionary data)
        {
            IDictionary d = data[DataKey] as IDictionary;

            // d may be null if this is written for a multipage wizard
            // but the page is setup such that it is accessed before any other
            // page has a chance to set the data.
            Form.GetFormProperties(d);
        }

        /// <summary>
        /// Creates the necessary UI on the page.
        /// </summary>
        protected override void CreateChildControls()
        {
            Form = new FormTable();
            Form.Mode = (Wizard.Mode == Constants.WIZ_SERVER
                                        ? FormTableMode.Server
                                        : FormTableMode.Client);
            Form.HasButtons = false;
            Form.Title = Title;
            Controls.Add(Form);

            PrepareForm(Form);
        }
    }
}
