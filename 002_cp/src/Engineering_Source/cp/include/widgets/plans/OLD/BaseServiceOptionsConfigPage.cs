using System.Web.UI;
using LanmeFen.UI.Wizard;
using Minonex.WVH;

namespace Minonex.CP.common.widgets.plans
{
	public abstract class OLDBaseServiceOptionsConfigPage : OLDBaseServiceConfigPage
	{
		private IServiceOptionsTable _optionsTable = null;

		public OLDBaseServiceOptionsConfigPage( ServiceSelectionWizard wizard ) : base( wizard )
		{
		}
		
		/// <summary>
		/// Get the service key
		/// </summary>
		protected virtual ServiceKey ServiceID
		{
			get { return this.Wizard.CurrentService.ServiceID; }
		}

		/// <summary>
		/// Get the service object, instantiates if necessary.
		/// </summary>
		protected IServiceOptionsTable OptionsTable
		{
			get 
			{
				if ( _optionsTable == null )
				{
					_optionsTable = CreateOptionsTable();
					_optionsTable.HasButtons = false;
				}
				return this._optionsTable; 
			}
		}

		protected override void CreateChildControls() 
		{
			this.Controls.Add( (Control)OptionsTable );
		}


		// instantiate a new service table here
		protected abstract IServiceOptionsTable CreateOptionsTable();
	}
}
