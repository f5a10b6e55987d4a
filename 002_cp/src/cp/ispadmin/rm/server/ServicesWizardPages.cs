/*
 * Defines the service branch of the registration wizard tree. It starts with the Quotas step.
 * After that step's data is read, it adds or removes a Config step depending on whether any
 * selected component provides an options form.
 */
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using Minonex.ResourceManager;
using Minonex.WVH;
using ServiceFrontendPlugin = Minonex.WVH.ServiceFrontendPlugin;

using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.Controls;
using LanmeFen.UI.TreeWizard;
using TreeNode = LanmeFen.UI.TreeWizard.TreeNode;

using Minonex.CP.common;

using Minonex.CP.ispadmin.quota;

namespace Minonex.CP.ispadmin.rm.server
{
    internal class ServiceRoot : TreeNode
    {
        public ServiceRoot( string id, TreeNode t, System.Collections.Hashtable data )
            :base( id, t, data )
        {
        }

        protected override void InitializeBaseSteps()
        {
            AddStep( "Quotas", typeof( RegisterServerServicePage ) );
        }

        public override void UpdateSteps()
        {
            Step current = GetCurrentStep();

            if ( current.GetRelativeId() == "Quotas" )
            {
                // Reads the current step's data before the selected components are queried, so the
                // check sees the latest choice.
                current.GetData();
                ServiceInfo sInfoWithCompsSel = Wizard.SelectedServiceInfoWithSelectedComponents;

                bool hasConfig = false;

                // Stops at the first component with a form. With components A (no form) and B
                // (form), hasConfig becomes true after two checks.
                foreach( ServiceComponentData svcComp in sInfoWithCompsSel.ServiceComponents )
                {
                    if ( HasConfig( svcComp ) )
                    {
                        hasConfig = true;
                        break;
                    }
                }

                if ( hasConfig )
                {
                    AddStep( "Config", typeof( RegisterServiceServiceConfigPage ) );
                }
                else
                {
                    // Removes a Config step added on an earlier pass, for example after the
                    // selection changes to components without forms.
                    DeleteStep( "Config" );
                }
            }
        }

        private bool HasConfig( ServiceComponentData scdata )
        {
            ServiceFrontendPlugin.IServiceComponentInstance c =  CP.services.ServiceManager.GetServiceComponentInstance(
                new ServiceComponentID( scdata.ComponentName, scdata.ComponentVersion ) );

            // False when the service manager has no instance for the component or its CreateForm
            // returns null.
            return ( c == null || c.CreateForm() == null ) ? false : true;
        }

        public RegisterServerWizard Wizard
        {
            get
            {
                return (RegisterServerWizard)base.Wizard;
            }
        }
    }
}
