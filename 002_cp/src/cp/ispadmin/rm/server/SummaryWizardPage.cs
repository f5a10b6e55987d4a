/*
 * Shows the read-only summary step of the server registration wizard. CreateChildControls builds
 * an overview FormTable with name, description, warning level and pool rows, plus a quota overview
 * for the selected service and the wizard's quotas. LoadPageData then fills the form from
 * Wizard.ResourceData and Wizard.PoolData, so CreateChildControls must have run first. The page
 * saves nothing, because it only displays data collected in earlier steps.
 */
using System.Collections;
using System.Collections.Specialized;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using LanmeFen.UI;
using LanmeFen.UI.Controls;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.TreeWizard;
using TreeNode = LanmeFen.UI.TreeWizard.TreeNode;

using Minonex.ResourceManager;

using Minonex.CP.ispadmin.mr.suppserver;


namespace Minonex.CP.ispadmin.rm.server
{
    public class SummaryWizardPage : WizardPage
    {
        private FormTable _summaryForm;
        private OverviewServiceQuotaTable _QuotaTable;

        public SummaryWizardPage( string id, TreeNode t, Hashtable data )
            :base( id, t, data )
        {
        }

        public override void Initialize(System.Collections.Hashtable initData)
        {
            Title = _( "MSGID_645" );
            Description = _( "MSGID_1068" );
        }

        public RegisterServerWizard Wizard
        {
            get
            {
                return (RegisterServerWizard)base.Wizard;
            }
        }

        /// <summary>
        /// Left empty because this page keeps no data of its own.
        /// </summary>
        public override void SetDefaultPageData(System.Collections.IDictionary data)
        {
            // do nothing
        }

        protected override void LoadPageData(System.Collections.IDictionary data)
        {
            ResourceDataAccessor accessor = new ResourceDataAccessor( Wizard.ResourceData );
            // The keys match the row ids added in CreateChildControls, which is how
            // SetFormProperties finds the row for each value.
            ListDictionary ld = new ListDictionary();
            ld["ResourceName"] = accessor.ResourceName;
            ld["ResourceDesc"] = accessor.Description;
            ld["ResourcePoolName"] = Wizard.PoolData.name;
            // The WarningRow keyed ResourceWarningLevel shows this value as a percentage.
            ld["ResourceWarningLevel"] = (object)accessor.WarningLevel;

            _summaryForm.SetFormProperties( (IDictionary) ld );
        }

        protected override void SavePageData(System.Collections.IDictionary data)
        {
            // do nothing
        }

        protected override void CreateChildControls()
        {
            _summaryForm = new FormTable();
            _summaryForm.Title = _( "MSGID_270" );
            _summaryForm.Mode = FormTableMode.Overview;

            _summaryForm.Rows.Add( new FQDNRow( "ResourceName", _( "MSGID_1035" ) ) );
            _summaryForm.Rows.Add( new TextBoxRow( "ResourceDesc", _( "MSGID_535" ) ) );
            
            WarningRow warningRow = new WarningRow(  "ResourceWarningLevel", _( "MSGID_862" ) );
            warningRow.Unit = Units.Percentage;
            _summaryForm.Rows.Add( warningRow );
            
            TextBoxRow poolRow = new TextBoxRow( "ResourcePoolName", _( "MSGID_617" ) );
            _summaryForm.Rows.Add( poolRow );
            _summaryForm.HasButtons = false;

            Controls.Add( _summaryForm );

            Controls.Add( HtmlUtil.Br() );

            _QuotaTable = new OverviewServiceQuotaTable( Wizard.SelectedServiceInfo, Wizard.Quotas );
            // Real limits are shown here, whereas the general edit page hides them when not in ISP
            // mode.
            _QuotaTable.DisplayRealLimits = true;
            Controls.Add( _QuotaTable );
        }
    }
}
