/*
 * Builds the PHP component's configuration form, which holds a single radio-button choice stored
 * under the key "PhpType". The three Prepare*Form overrides each build the same table through
 * PrepareFormTable. Each then sets the table's mode to add, edit or read-only and attaches it as
 * the control's only child. GetData and SetData later read and write field values through that
 * child, and LoadDefaultData supplies the starting value.
 */
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Minonex.WVH;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using Minonex.WVH.ServiceFrontendPlugin;

namespace Minonex.Services.PHP {
	/// <summary>
	/// Advanced PHP Component for Webpage: Configuration Form.
	/// </summary>
	public class AdvancedPHPComponent : ServiceComponentForm
	{
		/// <summary>
		/// Holds the operation this form was created for, as passed by the constructor.
		/// PHPVirtualServiceComponent passes either a site-plan operation or a plain Add, Edit or
		/// Overview one.
		/// </summary>
		public ContextObject.Operation InvocationContext;

		/// <param name="mode"> <see cref="ServiceComponentForm.Modes"/> </param>
		/// <param name="InvocationContext"> <see cref="ContextObject.Operation"/> </param>
		public AdvancedPHPComponent(ServiceComponentForm.Modes mode, ContextObject.Operation InvocationContext) 
			: base(mode)
		{
			this.InvocationContext = InvocationContext;
		}

		/// <summary>
		/// <see cref="ServiceFrontendPlugin.ServiceComponentForm.ServiceComponentName"/>
		/// </summary>
		public override string ServiceComponentName
		{
			get 
			{
				// Joins the long name and version with a colon, giving the long name followed by
				// ":2.0.0", and passes the joined string through _.
				return _(CommonDefinitions.LongName + ":" + CommonDefinitions.ComponentVersion.ToString());
			}
		}

		public override Minonex.WVH.ServiceComponentID ServiceComponentID 
		{
			get 
			{
				return CommonDefinitions.ServiceComponentID;
			}
		}


		/// <summary>
		/// <see cref="ServiceFrontendPlugin.ServiceComponentForm.LoadDefaultData"/>
		/// </summary>
		public override IDictionary LoadDefaultData()
		{
			Hashtable DefaultData = new Hashtable();

			// The key must match the radio row name in PrepareFormTable, or the default never
			// reaches the buttons.
			DefaultData["PhpType"] = 0;

			return DefaultData;
		}
		
		/// <summary>
		/// <see cref="ServiceFrontendPlugin.ServiceComponentForm.PrepareAddForm"/>
		/// </summary>
		protected override void PrepareAddForm()
		{
			FormTable Form = PrepareFormTable();
			Form.Mode = FormTableMode.Add;
			this.Controls.Add(Form);
		}

		/// <summary>
		/// <see cref="ServiceFrontendPlugin.ServiceComponentForm.PrepareEditForm"/>
		/// </summary>
		protected override void PrepareEditForm()
		{
			FormTable Form = PrepareFormTable();
			Form.Mode = FormTableMode.Edit;
			this.Controls.Add(Form);
		}

		/// <summary>
		/// <see cref="ServiceFrontendPlugin.ServiceComponentForm.PrepareOverviewForm"/>
		/// </summary>
		protected override void PrepareOverviewForm()
		{
			FormTable Form = PrepareFormTable();
			Form.Mode = FormTableMode.ReadOnly;
			this.Controls.Add(Form);
		}


		/// <summary>
		/// <see cref="ServiceFrontendPlugin.ServiceComponentForm.GetData"/>
		/// </summary>
		protected override IDictionary GetData()
		{
			// Assumes a Prepare*Form method has already run, so the FormTable is the first child.
			// Otherwise the index or the cast throws.
			FormTable Form = (FormTable)this.Controls[0];
			return Form.GetFormProperties();
		}


		/// <summary>
		/// <see cref="ServiceFrontendPlugin.ServiceComponentForm.SetData"/>
		/// </summary>
		protected override void SetData(IDictionary prop)
		{
			// Same precondition as GetData: the FormTable must already be Controls[0] before
			// properties can be pushed into it.
			FormTable Form = (FormTable)this.Controls[0];
			Form.SetFormProperties(prop);
		}

		/// <summary>
		/// Prepares the form table for the component.
		/// </summary>
		private FormTable PrepareFormTable()
		{
			FormTable Form = new FormTable();
			// The table renders no buttons of its own.
			Form.HasButtons = false;

			// The row's name "PhpType" becomes the key under which GetFormProperties returns the
			// chosen value.
			AutoRadioButtonsRow row = new AutoRadioButtonsRow("PhpType", _("MSGID_WVH_1B36C22E"));
			row.AddItem(_("MSGID_WVH_2CC37568"));
			row.AddItem(_("MSGID_WVH_2AD38783"));
			row.EmbeddedHelpMsg = _("MSGID_WVH_259C0345");
			Form.Rows.Add(row);

			return Form;
		}
	}
}
