/*
 * Provides the general-information step of the server registration wizard and the pool picker it
 * uses. RegisterServerInfoPage sets defaults: warning level 80 and the first pool flagged
 * isDefault. It then builds a form from the wizard's Pools and Services with host, description,
 * addresses, warning level, pool and a service radio list. PoolSelectionRow puts one radio button
 * next to the inherited drop-down of existing pools and one next to a text box for a new pool
 * name. It exchanges its value as a PoolSelectionData stored under "pool_selection".
 */
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using LanmeFen.UI;
using LanmeFen.UI.Controls;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.TreeWizard;
using TreeNode = LanmeFen.UI.TreeWizard.TreeNode;

using Minonex.WVH;

using Minonex.ResourceManager;

namespace Minonex.CP.ispadmin.rm.server
{
    public class RegisterServerInfoPage : SingleFormTableWizardPage
    {
        public RegisterServerInfoPage( string id, TreeNode t, Hashtable data )
            :base( id, t, data )
        {
        }

        public override void Initialize(System.Collections.Hashtable initData)
        {
            Title = _( "MSGID_1078" );
            Description = _( "MSGID_757" );
        }

        /// <summary>
        /// Throws InvalidCastException if the hosting wizard is not a RegisterServerWizard.
        /// </summary>
        public RegisterServerWizard Wizard
        {
            get
            {
                return (RegisterServerWizard)base.Wizard;
            }
        }

        /// <summary>
        /// The string "80" feeds the NotEmpty WarningRow keyed "warninglevel". If no pool is
        /// flagged default, "pool_selection" stays unset. If several are flagged, the loop breaks
        /// at the first one in Wizard.Pools.
        /// </summary>
        public override void SetDefaultPageData(System.Collections.IDictionary data)
        {
            data[ "warninglevel" ] = "80";

            PoolData[] pdatas = Wizard.Pools;

            foreach ( PoolData pdata in pdatas )
            {
                if ( (bool)pdata.isDefault )
                {
                    PoolSelectionData psdata = new PoolSelectionData();

                    // An existing pool, so OnDataItem checks the use-existing button and selects
                    // PoolName in the drop-down.
                    psdata.CreateNewPool = false;
                    psdata.PoolName = pdata.name;

                    data[ "pool_selection" ] = psdata;
                    break;
                }
            }
        }

        protected override void PrepareForm( FormTable Form )
        {
            Form.Title = _( "MSGID_421" );

            StoreFQDNListRow hostRow = new StoreFQDNListRow( "hostname", _( "MSGID_681" ), FormTableFlags.NotEmpty );
            hostRow.EmbeddedHelpMsg = _( "MSGID_157921A9" );
            Form.Rows.Add( hostRow  );

            TextBoxRow DescRow = new TextBoxRow( "desc", _( "MSGID_535" ) );
            Form.Rows.Add( DescRow );

            Form.Rows.Add( new TitleRow( _( "MSGID_235" ) ) );
            FQDNListRow ipRow = new FQDNListRow( "isa_ip_address", _( "MSGID_564" ) );
            ipRow.EmbeddedHelpMsg = _( "MSGID_146A9510" );
            Form.Rows.Add( ipRow );
            WarningRow alertRow = new WarningRow( "warninglevel", _( "MSGID_862" ), FormTableFlags.NotEmpty );
            alertRow.Unit = Units.Percentage;
            alertRow.EmbeddedHelpMsg = _( "MSGID_31650841" );
            Form.Rows.Add( alertRow );

            PoolData[] pools = Wizard.Pools;

            Form.Rows.Add( new TitleRow( _( "MSGID_1007" ) ) );

            PoolSelectionRow psRow = new PoolSelectionRow( "pool_selection", _( "MSGID_716" ) );
            Form.Rows.Add( psRow );

            foreach( PoolData pool in pools )
            {
                // Entries are pool names, so GetDataItem returns a name rather than an id.
                psRow.AddItem( pool.name );
            }

            Form.Rows.Add( new TitleRow( _( "MSGID_1131" ) ) );
            {
                ServiceInfo[] services = Wizard.Services;

                // Without any service the form cannot be built, so it stops with an SDPException
                // carrying a localized message.
                if ( services.Length == 0 )
                {
                    throw new SDPException( "", _( "MSGID_1029" ) );
                }

                // Item values are array positions as strings, so the third service has the value
                // "2". The chosen value maps back correctly only while Wizard.Services keeps the
                // same order.
                RadioButtonsRow radioButtons = new RadioButtonsRow( "service_selection", _( "MSGID_138" ) );
                        for ( int i = 0; i < services.Length; ++i )
                        {
                            ServiceInfo svcInfo = services[ i ];
                            radioButtons.AddItem( i.ToString(), _( svcInfo.Service.DisplayName ) );
                        }
                    Form.Rows.Add( radioButtons );
            }
        }
    }

    public class PoolSelectionRow : DropDownListRow
    {
        /// <summary>
        /// Created in CreateRightEditColumn; OnDataItem and GetDataItem use them, so the edit
        /// column must be built first.
        /// </summary>
        private HtmlInputRadioButton _rbUseExistingPool = null;
        private HtmlInputRadioButton _rbCreateNewPool = null;
        private TextBox _newPool = null;

        public PoolSelectionRow( string id, string label )
            :base( id, label )
        {
        }

        public override void CreateRightOverviewColumn( TableCell cell )
        {
            throw new NotImplementedException( "overview for pool selection" );
        }

        public override void CreateRightEditColumn( TableCell cell )
        {
            // The base builds the drop-down into m_dataControl, then the cell is cleared and that
            // control is added again between the radio buttons.
            base.CreateRightEditColumn(cell);
            cell.Controls.Clear();

            _rbUseExistingPool = new HtmlInputRadioButton();
            // Both buttons share the name "RadioGroup" plus the row ID, so the browser lets only
            // one be checked, and other rows get their own group.
            _rbUseExistingPool.Name = "RadioGroup" + ID;
            _rbUseExistingPool.ID = "rbUseExisting";
            cell.Controls.Add( _rbUseExistingPool );
            cell.Controls.Add( new EncLabel( _( "MSGID_21D7A0D5" ) ) );
            addVerticalSpaces( cell, 1 );
            addHorizontalSpaces( cell, 5 );
            cell.Controls.Add( m_dataControl );
            addVerticalSpaces( cell, 2 );

            _rbCreateNewPool = new HtmlInputRadioButton();
            _rbCreateNewPool.Name = "RadioGroup" + ID;
            _rbCreateNewPool.ID = "rbCreateNewPool";
            cell.Controls.Add( _rbCreateNewPool );
            cell.Controls.Add( new EncLabel( _( "MSGID_10ABC923" ) ) );
            addVerticalSpaces( cell, 1 );
            addHorizontalSpaces( cell, 5 );
            _newPool = new TextBox();
            _newPool.ID = "newpool";
            cell.Controls.Add( _newPool );

            // Ties the new-pool text box to the create-new button; with Display None the message
            // shows only in a validation summary, if one exists.
            RadioButtonTextBoxValidator validator = new RadioButtonTextBoxValidator();
            validator.TextBoxControl = _newPool;
            validator.RadioButtonControl = _rbCreateNewPool;
            validator.ErrorMessage = "New Pool Name cannot be empty ";
            validator.Display = ValidatorDisplay.None;
            cell.Controls.Add( validator );
        }

        protected void addHorizontalSpaces( Control c, int n )
        {
            for ( int i = 0; i < n; ++i )
            {
                c.Controls.Add( HtmlUtil.nbsp());
            }
        }

        protected void addVerticalSpaces( Control c, int n )
        {
            for ( int i = 0; i < n; ++i )
            {
                c.Controls.Add( HtmlUtil.Br());
            }
        }

        protected override void OnDataItem(object item)
        {
            PoolSelectionData psData = item as PoolSelectionData;

            if ( psData.CreateNewPool )
            {
                _rbUseExistingPool.Checked = false;
                _rbCreateNewPool.Checked = true;
                _newPool.Text = psData.PoolName;
            }
            else
            {
                _rbCreateNewPool.Checked = false;
                _rbUseExistingPool.Checked = true;
                base.OnDataItem(psData.PoolName);
            }
        }

        /// <summary>
        /// If the use-existing button is not checked, including when neither is checked, the row
        /// returns a new pool named by the text box, which may be empty.
        /// </summary>
        protected override object GetDataItem()
        {
            PoolSelectionData psData = new PoolSelectionData();

            if ( _rbUseExistingPool.Checked )
            {
                psData.CreateNewPool = false;
                psData.PoolName = base.GetDataItem() as string;
            }
            else
            {
                psData.CreateNewPool = true;
                psData.PoolName = _newPool.Text;
            }

            return psData;
        }
    }

    /// <summary>
    /// Serializable so it can be serialized along with the wizard data that holds it.
    /// </summary>
    [Serializable()]
    public class PoolSelectionData
    {
        public bool CreateNewPool;
        public string PoolName;
    }
}
