/*
 * Renders one service and its components as a table of collapsible option forms, each component
 * row carrying a checkbox that includes it. CreateChildControls builds a title row, an optional
 * subtitle and button row, a row for the service's own options when ServiceFormCreator is set, and
 * one ServiceOptionsRow per component whose form can be created, keyed by name and version. The
 * Get and Set config methods call EnsureChildControls first, so they work on these rows even
 * before rendering. Subclasses supply the names shown. ServiceOptionsRow wraps the checkbox,
 * twisty button and form, and JSCheckBox asks for confirmation before a checked component is
 * unchecked.
 */
using System;
using System.Collections;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using LanmeFen.UI;
using LanmeFen.UI.Controls;
using LanmeFen.UI.FormTable;
using LanmeFen.WVH;
using Minonex.WVH;
using Minonex.WVH.ServiceFrontendPlugin;

namespace Minonex.CP.common
{
	/// ---------------------------------------------------------------------------
	/// ---------------------------------------------------------------------------
	/// <summary>Generic Service Options Table: A table that presents the options 
	/// for a service and all of its components as collapsable form tables</summary>
	/// ---------------------------------------------------------------------------
	/// ---------------------------------------------------------------------------
	public abstract class GenericServiceOptionsTable : MinonexTable, IServiceOptionsTable, INamingContainer, IHelp
	{
		// delegate object for configuring a ServiceInfo option form
		private ServiceOptionsFormCreator _ServiceFormCreator;
		
		// delegate object for configuring a ServiceComponentData option form
		private ServiceComponentOptionsFormCreator _ServiceComponentFormCreator;
		
		// whether or not to have control buttons on the options table 
		private bool _hasButtons;

		// event handler for handling user clicks on Ok and Cancel
		private CommandEventHandler _command;
		
		// should let user not select anything...
		private bool _atLeastOne;
		
		// validator which validates that at least one checkbox is checked
		protected HtmlInputCheckBoxValidator _validator;
		
		// service config
		private ComponentBundle _service;
		/// <summary>
		/// Null when no ServiceFormCreator is set or its plugin is missing; the service-level
		/// getter then returns null and the setter does nothing.
		/// </summary>
		private ServiceOptionsRow _serviceRow;
		
		// service data
		private IDictionary _componentRows;

		/// ------------------------------------------
		/// ------------------------------------------
		/// <summary>Constructs object</summary>
		/// <param name="service">Service configuration</param>
		/// ------------------------------------------
		/// ------------------------------------------
		public GenericServiceOptionsTable( ComponentBundle service )
		{
			this._service = service;
			this._serviceRow = null;
			// Replaced with a fresh table each time CreateChildControls runs; its keys are
			// ServiceComponentID values built from component name and version.
			this._componentRows = new Hashtable();
			
			this.HasButtons = false;
			// Set through the property while _validator is still null, so only the flag is stored
			// here; CreateChildControls later copies it to the validator.
			this.EnforceAtLeastOneComponent = true;

			_validator = null;
		}

		/// ------------------------------------------
		/// ------------------------------------------
		/// <summary>Returns a delegate object for creating a ServiceInfo option form</summary>
		/// ------------------------------------------
		/// ------------------------------------------
		public ServiceOptionsFormCreator ServiceFormCreator
		{
			get { return this._ServiceFormCreator; }
			set { this._ServiceFormCreator = value; }
		}

		/// ------------------------------------------
		/// ------------------------------------------
		/// <summary>Returns a delegate object for creating a ServiceComponentData option form</summary>
		/// ------------------------------------------
		/// ------------------------------------------
		public ServiceComponentOptionsFormCreator ServiceComponentFormCreator
		{
			get { return this._ServiceComponentFormCreator; }
			set { this._ServiceComponentFormCreator = value; }
		}
		
		/// ------------------------------------------
		/// ------------------------------------------
		/// <summary>whether or not to have control buttons on the options table </summary>
		/// <value>This is an input field</value>
		/// ------------------------------------------
		/// ------------------------------------------
		public bool HasButtons 
		{ 
			get { return _hasButtons; }
			set { _hasButtons = value; }
		}
		
		/// ------------------------------------------
		/// ------------------------------------------
		/// <summary>event handler for handling user clicks on Ok and Cancel </summary>
		/// ------------------------------------------
		/// ------------------------------------------
		public CommandEventHandler Command
		{
			get { return _command; }
			set { _command = value; }
		}
		
		/// ------------------------------------------
		/// ------------------------------------------
		/// <summary>should let user not select anything... </summary>
		/// ------------------------------------------
		/// ------------------------------------------
		public bool EnforceAtLeastOneComponent 
		{
			get { return _atLeastOne; }
			set
			{
				_atLeastOne = value;
				// The validator exists only after CreateChildControls, so a flag set earlier is
				// picked up there and a flag set later updates the validator directly.
				if(_validator != null)
				{
					_validator.Enabled = _atLeastOne;
				}
			}
		}

		/// ------------------------------------------
		/// ------------------------------------------
		/// <summary>Gets the ComponentBundle passed to the constructor. 
		/// The ComponentBundle represents the service that this control displays.</summary>
		/// ------------------------------------------
		/// ------------------------------------------
		protected ComponentBundle ComponentBundle { get { return this._service; } }
		
		/// ------------------------------------------
		/// ------------------------------------------
		/// <summary> Setter Method for ServiceConfig</summary>
		/// ------------------------------------------
		/// ------------------------------------------
		public virtual void SetServiceConfig( ComponentBundle svc )
		{
			// Uses the bundle's own config data, not that of its components.
			SetServiceConfig( svc.Data.config );
		}
		
		/// ------------------------------------------
		/// ------------------------------------------
		/// <summary>Getter Method for ServiceConfig</summary>
		/// ------------------------------------------
		/// ------------------------------------------
		public virtual LanmeFen.WVH.EDictionary GetServiceConfig()
		{
			EnsureChildControls();
			
			return ( null == _serviceRow ? null : _serviceRow.Config );
		}

		/// ------------------------------------------
		/// ------------------------------------------
		/// <summary>Setter method for the Service ogirinal data</summary> 
		/// ------------------------------------------
		/// ------------------------------------------
		public virtual void SetServiceConfig( LanmeFen.WVH.EDictionary config )
		{
			EnsureChildControls();
			
			// Ignored when there is no service row.
			if( null != _serviceRow )
			{
				_serviceRow.Config = config;
			}
		}
		
		/// ------------------------------------------
		/// ------------------------------------------
		/// <summary>Setter Method for ObjectOptions for 1 Service Components</summary>
		/// ------------------------------------------
		/// ------------------------------------------
		public virtual void SetServiceComponentConfig( ComponentData data )
		{
			// When no row matches the component, for example because its plugin was missing or it
			// was disabled, nothing changes.
			ServiceOptionsRow row = FindServiceOptionsRowForComponent( data );
			
			if( row != null )
			{
				row.Config = data.config;
				row.Selected = true;
			}
		}
		
		/// ------------------------------------------
		/// ------------------------------------------
		/// <summary>Setter Method for ObjectOptions for all Service Components</summary>
		/// ------------------------------------------
		/// ------------------------------------------
		public virtual void SetServiceComponentConfigs( IDictionary dict )
		{
			EnsureChildControls();
			
			foreach(ServiceOptionsRow row in _componentRows.Values)
			{
				int key  = row.ComponentID.ID;
				// The dictionary is keyed by the integer component ID, the same keys
				// GetServiceComponentConfigs returns, so its result can be written back here; rows
				// with no EDictionary entry keep their current config and checkbox state.
				EDictionary config = dict[ key ] as EDictionary;
				if( config != null )
				{
					row.Config = config;
					row.Selected = true;
				}
			}
		}
		
		/// ------------------------------------------
		/// ------------------------------------------
		/// <summary>Getter Method for ObjectOptions for 1 Service Components</summary>
		/// ------------------------------------------
		/// ------------------------------------------
		public virtual IDictionary GetServiceComponentConfigs()
		{
			EnsureChildControls();
			
			IDictionary dict = new Hashtable();
			
			foreach(ServiceOptionsRow row in _componentRows.Values)
			{
				// Equivalent to: not selectable, or selected. Fixed rows are always reported and
				// optional rows only when checked; a row without an options form reports a null
				// config.
				if( ( ! row.IsSelectable ) ||
					( row.IsSelectable && row.Selected ) )
				{
					dict[ row.ComponentID.ID ] = row.Config;
				}
			}
			
			return dict;
		}
		

		protected virtual ServiceOptionsRow FindServiceOptionsRowForComponent(ComponentData data)
		{
			EnsureChildControls();
			
			// The lookup succeeds only when IdOf yields a key equal to the ServiceComponentID
			// built from name and version in CreateChildControls.
			ServiceComponentID key = Minonex.CP.services.ServiceManager.IdOf( data );

			return _componentRows[ key ] as ServiceOptionsRow;
		}

		private ServiceComponentForm GetServiceOptionsForm()
		{
			// Called only after CreateChildControls has checked that ServiceFormCreator is set.
			return ServiceFormCreator( this._service );
		}
		
		private ServiceComponentForm GetServiceComponentOptionsForm( ComponentData svccomp )
		{
			if( ServiceComponentFormCreator == null )
			{
				// This exception is not among those caught around the component loop, so it
				// propagates out of CreateChildControls.
				throw new InternalErrorException( _( "MSGID_268" ) );
			}
			return ServiceComponentFormCreator(svccomp);
		}

		protected abstract string GetServiceName();
		protected abstract string GetServiceVersion();
		protected abstract string GetServiceComponentName(ComponentData svccomp);

		/// <summary>
		/// The title row is added first because the validator is later placed in its first cell;
		/// component rows follow the service row in ComponentList order, and buttons come last.
		/// </summary>
		protected override void CreateChildControls()
		{
			// title table row
			TitleTableRow row = new TitleTableRow();
			row.Text = Title;
			row.ColumnSpan = 3;
			if( Help != null )
			{
				row.HelpControl = CreateHelpControl();
			}
			Rows.Add(row);
			
			ArrayList checkboxes = new ArrayList();
			
			TableRow tmpRow;
			TableCell cell;
			
			// The subtitle row appears only together with the buttons rendered at the end.
			if( _hasButtons )
			{
				tmpRow = new TableRow();
				Rows.Add(tmpRow);

				tmpRow.CssClass = "tableContent-subTitle";
				
				cell = TextCell(_("MSGID_551"));
				cell.ColumnSpan = 3;
				tmpRow.Cells.Add(cell);
			}
			
			// A missing plugin for the service form leaves _serviceRow null and the table
			// continues with components only.
			try
			{
				if( ServiceFormCreator != null ) 
				{
					ServiceComponentForm svcOptions = GetServiceOptionsForm();
					this._serviceRow = RenderSingleOptions(_("MSGID_1013"), svcOptions, false);
					this._serviceRow.CssClass = "tableContent-rowDivider-a";
				}
			}
			catch( PluginMissingException ){}
			
			// render options from each service component
			this._componentRows = new Hashtable();

			int count = 0;
			string cssClass;
			bool mandatory = false;
			
			foreach (ComponentData svccomp in ComponentBundle.ComponentList)
			{
				// Row styles alternate by list position: the first component gets "b", the second
				// "a", and so on; count advances before the try, so a component skipped by an
				// exception still shifts the alternation.
				if(count%2 == 0)
					cssClass = "tableContent-rowDivider-b";
				else
					cssClass = "tableContent-rowDivider-a";
				++count;
				
				ServiceComponentID key = new ServiceComponentID( svccomp.ComponentName, svccomp.ComponentVersion );

				string svcName = GetServiceComponentName( svccomp );
				
				// A component whose plugin is missing or that is disabled gets no row and no entry
				// in _componentRows.
				try
				{
					ServiceComponentForm svcCompOptions = GetServiceComponentOptionsForm( svccomp );
					ServiceOptionsRow thisrow = RenderSingleOptions( svcName, svcCompOptions, true );
					// Finds the first component in the bundle with the same name and, according to
					// its exact runtime type, reads IsMandatory; a mandatory component's checkbox
					// is shown checked and disabled.
					foreach( ComponentData bufferData in this._service.ComponentList )
					{
						if( svccomp.ComponentName.Equals( bufferData.ComponentName ) )
						{
							if( bufferData.GetType() == typeof(VirtualServiceComponentData))
							{
								mandatory = ((VirtualServiceComponentData)bufferData).IsMandatory;
							}
							else if ( bufferData.GetType() == typeof(ServiceComponentData))
							{
								mandatory = ((ServiceComponentData)bufferData).IsMandatory;
							}
							else if ( bufferData.GetType() == typeof(ResellerServiceComponentData))
							{
								mandatory = ((ResellerServiceComponentData)bufferData).IsMandatory;
							}
							
							thisrow.SelectionBox.Disabled = mandatory;
							thisrow.SelectionBox.Checked = mandatory;
							break;
						}
					}
					
					thisrow.CssClass = cssClass;
					// The row's ComponentID serves the integer-keyed Get and
					// SetServiceComponentConfigs, while the table key below is the
					// name-and-version ID used by FindServiceOptionsRowForComponent.
					thisrow.ComponentID = svccomp.ServiceComponentID;
					
					if ( thisrow.SelectionBox != null )
					{
						// Only rows with a checkbox take part in the at-least-one validation.
						checkboxes.Add( thisrow.SelectionBox );
					}
					
					this._componentRows[ key ] = thisrow;
				}
				catch( PluginMissingException ){}
				catch( ServiceComponentDisabledException ){}
			}
			
			if( HasButtons )
			{
				RenderButtons();
			}
			
			_validator = new HtmlInputCheckBoxValidator();
			_validator.CheckBoxList = checkboxes;
			// With no checkboxes at all a different message is used, since nothing can be
			// selected.
			if( checkboxes.Count > 0 )
			{
				_validator.ErrorMessage = _("MSGID_1187");
			}
			else
			{
				_validator.ErrorMessage = _("MSGID_224");
			}
			
			// The validator shows no inline text; its Enabled state follows
			// EnforceAtLeastOneComponent.
			_validator.Display = ValidatorDisplay.None;
			row.Cells[0].Controls.Add(_validator);
			_validator.Enabled = EnforceAtLeastOneComponent;
		}
		
		public virtual string Title
		{
			get
			{
				// Name and version separated by a space, for example "Mail" and "2.0" give "Mail
				// 2.0".
				return String.Format("{0} {1}",
					GetServiceName(),
					GetServiceVersion());
			}
		}

		protected virtual ServiceOptionsRow RenderSingleOptions( string title, ServiceComponentForm options, bool isComponent)
		{
			ServiceOptionsRow row = CreateServiceOptionsRow(title, options, isComponent);

			// If it's a component, don't allow selection of the form.
			if(isComponent && options != null && options.Mode == ServiceComponentForm.Modes.mandatory)
			{
				// Runs after CreateServiceOptionsRow, so a component form in mandatory mode stays
				// non-selectable even when a subclass marked editable rows selectable.
				row.IsSelectable = false;
			}

			Rows.Add(row);
			
			return row;
		}
		
		protected virtual ServiceOptionsRow CreateServiceOptionsRow( string title, ServiceComponentForm options, bool isComponent)
		{
			// Subclasses override this to adjust the row, such as IsSelectable, before
			// RenderSingleOptions adds it to the table.
			return new ServiceOptionsRow(title, options);
		}		

		/// <summary>
		/// Builds a cell holding one label styled "subhead".
		/// </summary>
		protected static TableCell TextCell(string text)
		{
			TableCell cell = new TableCell();
			Label label = new EncLabel(text);
			label.CssClass = "subhead";
			cell.Controls.Add(label);
			return cell;
		}
		
		protected virtual void RenderButtons()
		{
			TableRow tmpRow;
			TableCell cell;
			Button button;
			
			tmpRow = new TableRow();
			tmpRow.CssClass = "tableContent-subTitle";
			Rows.Add(tmpRow);

			cell = new TableCell();
			cell.ColumnSpan = 3;
			cell.HorizontalAlign = HorizontalAlign.Center;
			tmpRow.Cells.Add(cell);
			
			button = new Button();
			cell.Controls.Add(button);
			button.Text = _( "MSGID_920" );
			button.Command += new System.Web.UI.WebControls.CommandEventHandler(this.Button_Command);
			button.Width = Unit.Pixel(100);
			button.CommandName = "save";

			// add a space
			cell.Controls.Add( HtmlUtil.nbsp() );
			
			button = new Button();
			cell.Controls.Add(button);
			button.Text = _( "MSGID_395" );
			button.Command += new System.Web.UI.WebControls.CommandEventHandler(this.Button_Command);
			button.Width = Unit.Pixel(100);
			// Cancel skips validation, so the at-least-one check cannot block it; both buttons
			// route through Button_Command with CommandName "save" or "cancel".
			button.CausesValidation = false;
			button.CommandName = "cancel";
		}
	
		private void Button_Command(Object sender, CommandEventArgs e)
		{
			// Forwards button commands to the Command handler when one is set; otherwise clicks
			// have no effect here.
			if(Command != null)
				Command(sender,e);
		}

		/// <summary>
		/// Renders the help TableCell according to whether we have help to render.
		/// </summary>
		public virtual TableCell RenderHelp()
		{
			// Returns an empty cell when there is no help, so callers can always place the cell.
			TableCell cell = new TableCell ();

			if (Help != null)
			{
				cell.Attributes.Add("align", "right");

				cell.Controls.Add( CreateHelpControl() );
			}

			return cell;
		}

		/// <summary>
		/// Returns a suitable WebControl to display help. Default implementation
		/// returns a HelpAnchor object. The subclass may override this to create
		/// more specific type of help control.
		/// </summary>
		/// <returns>WebControl</returns>
		protected virtual Control CreateHelpControl()
		{
			if(Help == null)
			{
				return new LiteralControl("");
			}
			// The cast assumes getAnchor returns a HelpAnchor.
			HelpAnchor anchor = (HelpAnchor) Help.getAnchor();
			anchor.Attributes.Add("align", "right");
			return anchor;
		}

		/// <summary>
		/// Implementation of IHelp interface member.
		/// </summary>
		private IContextHelp m_HelpAnchor = null;

		/// <summary>
		/// Implementation of IHelp interface member.
		/// </summary>
		public IContextHelp Help 
		{
			get { return m_HelpAnchor; }
			set { m_HelpAnchor = value; }
		}
	}

	/// ===============================================================================
	/// ===============================================================================
	/// <summary> ServiceOptionsRow: HtmlRow that represents options to use for a 
	/// single Service Component in an Service.  This widget is comprised of
	/// 1. a checkbox: selects whether or not to include the Service Component in the build
	/// 2. a description: text that appears next to the selection checkbox
	/// 3. an options form: an object that represents the configurable options for the 
	/// Service Component.  If the Service Component has no configurable options
	/// this will be null
	/// </summary>
	/// ===============================================================================
	/// ===============================================================================
	public class ServiceOptionsRow 
		: TableRow
		, INamingContainer
		, LanmeFen.UI.I18N.IGlobalization
		, IControlledValidation
	{
		protected string Description;
		protected Panel OptionsFormPanel;
		protected ServiceComponentForm OptionsForm;
		public HtmlInputCheckBox SelectionBox;
		private TableRow optionsFormRow;	

		private ShowHideButton button;

		/// <summary>
		/// False by default; a non-selectable row is treated as fixed: its checkbox and twisty are
		/// hidden and it always counts as included.
		/// </summary>
		public bool IsSelectable;
	
		public ServiceOptionsRow( string description, ServiceComponentForm optionsform)
		{
			Description = description;
			OptionsForm = optionsform;
			IsSelectable = false;
			// Assigning Config runs its setter, whose EnsureChildControls builds the checkbox,
			// panel and form now, so SelectionBox is available once the constructor returns; the
			// null value itself is ignored.
			Config = null;
		}
		
		/// ------------------------------------------
		/// ------------------------------------------
		/// <summary>Whether or not this Service Component should be included in the build </summary>
		/// ------------------------------------------
		/// ------------------------------------------
		public bool Selected
		{
			// Both accessors build child controls first, so SelectionBox exists before it is read
			// or written.
			get { EnsureChildControls(); return SelectionBox.Checked; }
			set { EnsureChildControls(); SelectionBox.Checked = value; }
		}
		
		/// ------------------------------------------
		/// ------------------------------------------
		/// <summary>The options for the build (if the Service Component supports options) </summary>
		/// ------------------------------------------
		/// ------------------------------------------
		public EDictionary Config
		{
			get
			{
				EnsureChildControls();
				// Returns a new EDictionary made from the form's Data, or null when the component
				// has no options form.
				return( null == OptionsForm ? null : new EDictionary( OptionsForm.Data ) );
			}
			set
			{
				EnsureChildControls();
				// A null value or a missing form leaves the form data unchanged.
				if( null != OptionsForm && null != value )
					OptionsForm.Data = value;
			}
		}
		
		/// ------------------------------------------
		/// ------------------------------------------
		/// <summary>The Service Component to use for the config </summary>
		/// ------------------------------------------
		/// ------------------------------------------
		public ServiceComponentKey ComponentID
		{
			// Kept in ViewState so the ID survives postbacks without being reassigned.
			get { return ViewState["ComponentID"] as ServiceComponentKey; }
			set { ViewState["ComponentID"] = value; }
		}
		
		/// ------------------------------------------
		/// ------------------------------------------
		/// <summary>Whether or not the validation controls need to be attended to.</summary>
		/// ------------------------------------------
		/// ------------------------------------------
		public bool NeedsValidation
		{
			// Equivalent to not selectable or selected: forms of unchecked optional rows need no
			// validation.
			get { return (! IsSelectable) || ( ( IsSelectable ) && ( Selected ) ); }
		}
		
		/// <summary>
		/// Lays out a nested table in one cell spanning three columns: its first row holds twisty,
		/// checkbox and label, its second indents the options panel with a 10% spacer cell beside a
		/// 90% cell.
		/// </summary>
		protected override void CreateChildControls()
		{
			// container table
			Table container=new Table();
			container.Width=Unit.Percentage(100);
			
			// form panel
			OptionsFormPanel=new Panel();
			// The fixed ID stays unique per row because the row is a naming container.
			OptionsFormPanel.ID="content";
			
			// create the description and expand/collapse button row
			TableRow descRow=new TableRow();
			TableCell cell=new TableCell();
			descRow.Cells.Add(cell);
			cell.ColumnSpan=3;
			RenderDescription(cell, OptionsFormPanel);
			cell.VerticalAlign=VerticalAlign.Top;
			descRow.Cells.Add(cell);
			container.Rows.Add(descRow);
			
			// create the options form row
			TableRow optformsRow= new TableRow();
			cell=new TableCell();
			cell.Width=Unit.Percentage(10);
			optformsRow.Cells.Add(cell);
			cell=new TableCell();
			cell.Width=Unit.Percentage(90);
			cell.Controls.Add(OptionsFormPanel);
			if(OptionsForm != null)
				OptionsFormPanel.Controls.Add( OptionsForm );
			optformsRow.Cells.Add(cell);
			container.Rows.Add(optformsRow);
			optionsFormRow=optformsRow;
			
			// create the container cell
			cell=new TableCell();
			cell.ColumnSpan=3;
			cell.Controls.Add(container);
			
			Cells.Add(cell);
		}

		protected virtual void RenderDescription(TableCell cell, Control content)
		{

			// make a button
			button = new ShowHideButton();
			button.ShowClass = "button-twisty-open";
			button.HideClass = "button-twisty-closed";
			// The twisty shows or hides the options panel.
			button.ControlToHandle = content;

			cell.Controls.Add( button );

			// add check box
			if( null != OptionsForm )
			{
				// The checkbox is linked to the panel only when there is a form; otherwise its
				// script gets an empty target.
				SelectionBox = new JSCheckBox( content );
			}
			else
			{
				SelectionBox = new JSCheckBox( null );
			}
			SelectionBox.ID="service_component_selected";
			SelectionBox.Checked = false;
            
			// add the check box
			cell.Controls.Add(SelectionBox);

			// create the description label
			Label label = new EncLabel(Description);
			label.CssClass="subhead";	//should be a configurable skin item..
			
			// add label to the cell
			cell.Controls.Add(label);
			
		}

		/// <summary>
		/// Visibility is applied late, after the owning table has set IsSelectable and the checkbox
		/// state.
		/// </summary>
		protected override void OnPreRender (EventArgs e) 
		{
			base.OnPreRender (e);
			
			if(IsSelectable)
			{
				// Selectable row with a form: the form starts collapsed; without a form the twisty
				// has nothing to toggle and is hidden.
				if( null != OptionsForm )
				{
					OptionsFormPanel.Style["display"]="none";
				}
				else
				{
					button.Style["visibility"]="hidden";
				}
			}
			else
			{
				// Non-selectable row: one with a form is forced checked, and both the checkbox and
				// twisty are hidden.
				if( null != OptionsForm )
				{
					SelectionBox.Checked=true;
				}
				SelectionBox.Style["visibility"]="hidden";
				button.Style["visibility"]="hidden";
			}
			
		}
		
		public string _(string str)
		{
			// Looks the key up in the global string table.
			return LanmeFen.UI.I18N.GlobalStrings.GetString(str);
		}
	}
	
	/// ===============================================================================
	/// ===============================================================================
	/// <summary>
	/// Changes implementation of OnChange method for HtmlInputCheckbox
	/// </summary>
	/// ===============================================================================
	/// ===============================================================================
	internal class JSCheckBox : HtmlInputCheckBox
	{
		private Control Target;
		/// <summary>
		/// When false, the script is still registered but no onclick handler is attached.
		/// </summary>
		public bool ShowWarning = true;

		public JSCheckBox( Control target )
		{
			Target = target;
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);

			// Target is null when the row has no options form, giving an empty target ID.
			string tokCID = Target == null ? "" : Target.ClientID;

			string javascript;
			javascript = "NotifyUser('" + this.ClientID + "','" + tokCID + "');";

			RegisterJavaScript();
			if( ShowWarning )
			{
				Attributes["onclick"] = "javascript: " + javascript;
			}
		}

		/// <summary>
		/// Registered once per page under the key "notifyUser", so every checkbox shares one
		/// NotifyUser function.
		/// </summary>
		protected virtual void RegisterJavaScript()
		{
			// if registered, return
			if ( Page.IsClientScriptBlockRegistered( "notifyUser" ) )
			{
				return;
			}

			// else
			string message="Unselecting this checkbox will cause the component to be removed from the service.";

			// The function asks for confirmation only when the box was checked when the page
			// loaded and is now unchecked; declining rechecks it, and a box that started unchecked
			// is never prompted.
			string snippet = 
				"<script language=\"javascript\"><!--\n" +
				"function NotifyUser( callerid, targetid ) {\n" +
				"    caller = document.getElementById(callerid);\n" +
				"    if(caller.defaultChecked && !caller.checked) { \n" +
				"         if(!confirm(\"" + message + "\")) { \n" +
				"             caller.checked = true;\n" +
				"            return;\n" +
				"        }\n" +
				"    }\n" +
				"}\n" +
				"// --></script>";

			Page.RegisterClientScriptBlock("notifyUser", snippet);
		}
	}


	/// <summary>
	/// Table for a reseller service with names from its Service; component rows become selectable
	/// only through the two-argument constructor with isEditable true.
	/// </summary>
	public class ResellerServiceInfoOptionsTable : GenericServiceOptionsTable
	{
		private bool _isEditable = false;
		
		public ResellerServiceInfoOptionsTable( ResellerServiceInfo sinfo ) : base(sinfo)
		{
		}
		
		public ResellerServiceInfoOptionsTable( ResellerServiceInfo sinfo, bool isEditable ) : base(sinfo)
		{
			_isEditable = isEditable;
		}
		
		
		protected ResellerServiceInfo ResellerServiceInfo
		{
			get { return ComponentBundle as ResellerServiceInfo; }
		}

		protected override ServiceOptionsRow CreateServiceOptionsRow(string title, ServiceComponentForm options, bool isComponent)
		{
			ServiceOptionsRow row = base.CreateServiceOptionsRow(title, options, isComponent);
			
			if(_isEditable)
			{
				if(isComponent)
				{
					row.IsSelectable = true;
				}
			}
			return row;
		}

		protected override string GetServiceName()
		{
			return _(ResellerServiceInfo.Service.ServiceDisplayName);
		}

		protected override string GetServiceVersion()
		{
			return (ResellerServiceInfo.Service.ServiceVersion);
		}

		protected override string GetServiceComponentName(ComponentData svccomp)
		{
			// compData is null for components of any other type.
			ResellerServiceComponentData compData = svccomp as ResellerServiceComponentData;
			return( _(compData.DisplayName) );
		}
	}

	/// <summary>
	/// Same pattern for a plain service; the one-argument constructor chains with isEditable false.
	/// </summary>
	public class ServiceInfoOptionsTable : GenericServiceOptionsTable
	{
		protected bool _isEditable;
		
		public ServiceInfoOptionsTable( ServiceInfo sinfo ) : this(sinfo, false)
		{
		}
		
		public ServiceInfoOptionsTable( ServiceInfo sinfo, bool isEditable) : base(sinfo)
		{
			_isEditable = isEditable;
		}
		
		protected ServiceInfo ServiceInfo
		{
			get { return ComponentBundle as ServiceInfo; }
		}

		protected override ServiceOptionsRow CreateServiceOptionsRow(string title, ServiceComponentForm options, bool isComponent)
		{
			ServiceOptionsRow row = base.CreateServiceOptionsRow(title, options, isComponent);
			
			if(_isEditable)
			{
				if(isComponent)
				{
					row.IsSelectable = true;
				}
			}
			return row;
		}

		protected override string GetServiceName()
		{
			return _(ServiceInfo.Service.DisplayName);
		}

		protected override string GetServiceVersion()
		{
			return (ServiceInfo.Service.Version);
		}

		protected override string GetServiceComponentName(ComponentData svccomp)
		{
			ServiceComponentData compData = svccomp as ServiceComponentData;
			return( _(compData.DisplayName) );
		}
	}

	/// <summary>
	/// Same pattern for a virtual service, with names taken from VirtualService.
	/// </summary>
	public class VirtualServiceOptionsTable : GenericServiceOptionsTable
	{
		protected bool _isEditable;

		public VirtualServiceOptionsTable( VirtualServiceInfo vsinfo ) : this(vsinfo, false)
		{
		}
		
		public VirtualServiceOptionsTable( VirtualServiceInfo vsinfo, bool isEditable ) : base(vsinfo)
		{
			_isEditable = isEditable;
		}
		
		protected VirtualServiceInfo VirtualServiceInfo
		{
			get { return ComponentBundle as VirtualServiceInfo; }
		}

		protected override ServiceOptionsRow CreateServiceOptionsRow(string title, ServiceComponentForm options, bool isComponent)
		{
			ServiceOptionsRow row = base.CreateServiceOptionsRow(title, options, isComponent);
			
			if(_isEditable)
			{
				if(isComponent)
				{
					row.IsSelectable = true;
				}
			}
			return row;
		}

		protected override string GetServiceName()
		{
			return _(VirtualServiceInfo.VirtualService.ServiceDisplayName);
		}

		protected override string GetServiceVersion()
		{
			return (VirtualServiceInfo.VirtualService.ServiceVersion);
		}

		protected override string GetServiceComponentName(ComponentData svccomp)
		{
			VirtualServiceComponentData compData = svccomp as VirtualServiceComponentData;
			return( _(compData.DisplayName) );
		}
	}

	/// <summary>
	/// Table for a service's component instances; CreateServiceOptionsRow adds nothing, so
	/// component rows stay non-selectable and are always reported by GetServiceComponentConfigs.
	/// </summary>
	public class ServiceComponentInstancesOptionsTable: GenericServiceOptionsTable
	{
		public ServiceComponentInstancesOptionsTable(  ServiceInfo sinfo ) : base(sinfo)
		{
		}
		
		protected ServiceInfo ServiceInfo
		{
			get { return ComponentBundle as ServiceInfo; }
		}
	
		protected override ServiceOptionsRow CreateServiceOptionsRow(string title, ServiceComponentForm options, bool isComponent)
		{
			ServiceOptionsRow row = base.CreateServiceOptionsRow(title, options, isComponent);
			
			return row;
		}

		protected override string GetServiceName()
		{
			return _(ServiceInfo.Service.DisplayName);
		}

		protected override string GetServiceVersion()
		{
			return (ServiceInfo.Service.Version);
		}

		protected override string GetServiceComponentName(ComponentData svccomp)
		{
			ServiceComponentData compData = svccomp as ServiceComponentData;
			return( _(compData.DisplayName) );
		}
	}
}
