/*
 * Specialises the shared services subtree for user templates by returning the page types the base
 * node uses: SelectServicesPage for choosing services and ServiceConfigWizardPage for configuring
 * each one.
 */
using System;
using System.Collections;
using LanmeFen.UI.TreeWizard;
using Minonex.CP.common.widgets.plans;

namespace Minonex.CP.siteadmin.usertemplates
{
	public class ServicesRootNode : BaseServicesRootNode
	{
        public ServicesRootNode(string id, TreeNode t, Hashtable data)
            : base(id, t, data)
        {
        }
        protected override Type SelectServicesPageType()
        {
            return typeof(SelectServicesPage);
        }
        
        protected override Type ServiceConfigPageType()
        {
            return typeof(ServiceConfigWizardPage);
        }
	}
}
