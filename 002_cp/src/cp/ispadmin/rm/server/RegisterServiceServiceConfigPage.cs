/*
 * Shows the per-component configuration step of the server registration wizard.
 * CreateChildControls builds an options table for the selected service, limited to its chosen
 * components. The table asks GetServiceComponentOptionsForm for each component's form, and a
 * component the service manager does not know gets null. The configurations round-trip through the
 * "config" key of the page data.
 */
using System.Collections;

using System.Web;
using System.Web.UI;

using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using ServiceFrontendPlugin = Minonex.WVH.ServiceFrontendPlugin;

using Minonex.CP.common;
using Minonex.CP.Lib;

using Minonex.ResourceManager;
using Minonex.WVH;

using LanmeFen.UI;
using LanmeFen.UI.Controls;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.TreeWizard;
using TreeNode = LanmeFen.UI.TreeWizard.TreeNode;



namespace Minonex.CP.ispadmin.rm.server
{
	public class RegisterServiceServiceConfigPage : WizardPage
	{
		private ServiceComponentInstancesOptionsTable _configTable = null;

		public RegisterServiceServiceConfigPage( string id, TreeNode t, Hashtable data )
			:base( id, t, data )
		{
		}

		public override void Initialize(System.Collections.Hashtable initData)
		{
			Title = _( "MSGID_1171" );
			Description = _( "MSGID_293" );
		}

		public RegisterServerWizard Wizard
		{
			get
			{
				return (RegisterServerWizard)base.Wizard;
			}
		}

		protected ServiceInfo ServiceInfo
		{
			get
			{
				return Wizard.SelectedServiceInfoWithSelectedComponents;
			}
		}

		protected override void CreateChildControls()
		{
			Controls.Clear();

			_configTable = new ServiceComponentInstancesOptionsTable( ServiceInfo );
			// Turns off the table's at-least-one-component rule for this page.
			_configTable.EnforceAtLeastOneComponent = false;
			_configTable.ServiceComponentFormCreator = new ServiceComponentOptionsFormCreator( GetServiceComponentOptionsForm );
			
			Controls.Add( _configTable );
		}

		private ServiceFrontendPlugin.ServiceComponentForm GetServiceComponentOptionsForm( ComponentData svccomp )
		{
			ServiceFrontendPlugin.IServiceComponentInstance sci = CP.services.ServiceManager.GetServiceComponentInstance( 
				new ServiceComponentID( svccomp.ComponentName, svccomp.ComponentVersion ) );

			// This is the same lookup and CreateForm call that ServiceRoot.HasConfig uses. The
			// step therefore exists only when some selected component returns a form here.
			return ( sci == null ) ? null : sci.CreateForm();
		}

		protected override void LoadPageData(System.Collections.IDictionary data)
		{
			IDictionary savedData = data["config"] as IDictionary;

			// Skipped on the first visit, when nothing has been saved under "config" yet.
			if ( _configTable != null && savedData != null )
			{
				_configTable.SetServiceComponentConfigs( savedData );
			}
		}

		protected override void SavePageData(System.Collections.IDictionary data)
		{
			if ( _configTable != null )
			{
				data["config"] = _configTable.GetServiceComponentConfigs();
			}
		}
	}
}
