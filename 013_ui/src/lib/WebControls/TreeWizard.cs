/*
 * Provides base classes for pages of a tree-structured wizard. WizardPage ties a step id to its
 * parent TreeNode and that node's wizard, exposes child control values by ID, collects validators
 * from its control tree for IsValid, and runs data binding at pre-render. Loading and saving page
 * data go through OnLoadPageData and OnSavePageData, which build child controls first and then
 * call the abstract LoadPageData and SavePageData. SingleFormTableWizardPage implements these by
 * copying between a dictionary and a FormTable it creates, and ControlHelper reads and writes
 * check box, radio button and text box values.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.I18N;

namespace LanmeFen.UI.TreeWizard
{
	public abstract class WizardPage : WebControl, INamingContainer, IGlobalization
	{
		TreeNode _parent;
		TreeWizard _wizard;
		string _stepId;
		ValidatorCollection _validators;
		private string _title	= "";
		private string _desc	= "";

		public string _(string str)
		{ return GlobalStrings.GetString(str); }

		protected abstract void LoadPageData(IDictionary data);
		protected abstract void SavePageData(IDictionary data);

		public WizardPage( string id, TreeNode parentNode, Hashtable initData )
		{
			// Initialize runs before the null check and before any field is set, so an override
			// cannot use the step id, parent node or Wizard.
			this.Initialize(initData);

			if (parentNode ==  null)
			{
				throw new ArgumentNullException("parentNode");
			}
			_stepId = id;
			ID = "WizardPage";
			_parent = parentNode;
			// The wizard is taken from the parent node here; the Wizard setter can replace it
			// later.
			_wizard = _parent.Wizard;
		}	

		public virtual void Initialize(Hashtable data)
		{
		}

		public TreeNode ParentNode
		{
			get { return _parent; }
		}

		public TreeWizard Wizard
		{
			get { return _wizard; }
			set { _wizard = value; }
		}

		/// <summary>
		/// Looks up a child control by ID within this naming container; reading gives null for a
		/// missing or unsupported control, and writing to a missing one is ignored.
		/// </summary>
		protected internal object this[string controlName]
		{
			get
			{
				this.EnsureChildControls();
				Control control = FindControl(controlName);
				if (control != null)
				{
					return ControlHelper.GetValue(control);
				}
				return null;
			}

			set
			{
				this.EnsureChildControls();
				Control control = FindControl(controlName);
				if (control != null)
				{
					ControlHelper.SetValue(control, value);
				}
			}
		}
		public virtual void SetDefaultPageData( IDictionary data )
		{
		}

		public virtual void SetPageProperties( IDictionary data )
		{
			this.EnsureChildControls();
		}

		public void OnLoadPageData( IDictionary data )
		{
			this.EnsureChildControls();
			LoadPageData( data );
		}

		public void OnSavePageData( IDictionary data )
		{
			this.EnsureChildControls();
			SavePageData( data );
		}

		/////////////////////////////////////////////////////////
		//
		//            VALIDATION
		//
		/////////////////////////////////////////////////////////

		protected virtual void DoDataBinding()
		{
		}

		public bool IsValid
		{
			get
			{
				bool ret = true;
				this.EnsureChildControls();
				// loop thru our validators and test each one.
				foreach( IValidator v in Validators )
				{
					// Every validator is run with no short-circuit, so each updates its own state
					// even after one fails.
					v.Validate();
					ret &= v.IsValid;
				}
				return ret;
			}
		}

		/// <summary>
		/// Property retrieves (and creates if necessary) our validator
		/// collection.
		/// </summary>
		public ValidatorCollection Validators
		{
			get
			{
				// The collection is built once and cached; validators added to the tree afterwards
				// are not picked up.
				if( _validators == null )
				{
					_validators = new ValidatorCollection();
					FindValidators( this.Controls, ref _validators );
				}

				return _validators;
			}
		}

		// Recursive find validators helper function.
		private void FindValidators( ControlCollection cc, ref ValidatorCollection vc  )
		{
			if( vc == null )
			{
				throw new ArgumentNullException( "vc" );
			}

			if( cc == null || cc.Count == 0 )
			{
				return;
			}

			foreach( Control c in cc )
			{
				// Recursion stops at a validator and doesn't search its children.
				if( c is IValidator )
				{
					vc.Add( (IValidator)c );
				}
				else
				{
					FindValidators( c.Controls, ref vc );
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
			base.OnPreRender (e);

			this.DoDataBinding();
		}
	}

	public abstract class SingleFormTableWizardPage : WizardPage
	{
		protected FormTable.FormTable Form;

		protected abstract void PrepareForm(FormTable.FormTable form);

		public SingleFormTableWizardPage( string id, TreeNode t, Hashtable data )
			: base( id, t, data )
		{
			// constructor
		}

		public override void SetPageProperties( IDictionary data )
		{
			// Only the mode key is used; its value is cast to FormTableMode, which throws for any
			// other type.
			if (data.Contains("mode"))
			{
				this.EnsureChildControls();
				FormTableMode mode = (FormTableMode)data["mode"];
				Form.Mode = mode;
			}
		}

		protected override void LoadPageData(System.Collections.IDictionary data)
		{
			Form.SetFormProperties(data);
		}

		protected override void SavePageData(System.Collections.IDictionary data)
		{
			Form.GetFormProperties(data);
		}

		protected override void CreateChildControls()
		{
			Form = new FormTable.FormTable();
			Form.HasButtons = false;
			// The title is copied when the form is created; later Title changes don't reach it.
			Form.Title = Title;
			this.Controls.Add(Form);
			// PrepareForm runs after the form is added to Controls, so the form is already in the
			// page tree.
			this.PrepareForm(Form);
		}
	}
	class ControlHelper
	{
		public static object GetValue(Control ctrl)
		{
			// Returns a bool for check boxes and radio buttons, the text for text boxes, and null
			// for any other control.
			if (ctrl is CheckBox)
			{
				return ((CheckBox)ctrl).Checked;
			}else if(ctrl is RadioButton)
			{
				return ((RadioButton)ctrl).Checked;
			}
			else if(ctrl is System.Web.UI.WebControls.TextBox)
			{
				return ((System.Web.UI.WebControls.TextBox)ctrl).Text;
			}
			return null;
		}
    
		public static void SetValue(Control ctrl, object value)
		{
			// The value is cast to bool or string by control type, so a value of the wrong type
			// throws InvalidCastException.
			if (ctrl is CheckBox)
			{
				((CheckBox)ctrl).Checked = (bool)value;
			}
			else if(ctrl is RadioButton)
			{
				((RadioButton)ctrl).Checked = (bool)value;
			}
			else if(ctrl is System.Web.UI.WebControls.TextBox)
			{
				((System.Web.UI.WebControls.TextBox)ctrl).Text = (string)value;
			}
		}
	}
}
