/*
 * Shows and keeps the service quota step of the server registration wizard. CreateChildControls
 * builds an EditServiceQuotaTable for the selected service when the service manager returns its
 * virtual service; otherwise it adds a message label. The page data holds the service id, the
 * table's raw data and two derived quota forms. LoadPageData rebuilds all of these whenever the
 * stored ServiceID differs from the selected service, so quotas entered for a previously chosen
 * service are discarded.
 */
using System;
using System.Collections;

using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using LanmeFen.UI.Controls;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.TreeWizard;
using TreeNode = LanmeFen.UI.TreeWizard.TreeNode;

using Minonex.ResourceManager;
using Minonex.WVH;
using ServiceFrontendPlugin = Minonex.WVH.ServiceFrontendPlugin;

using Minonex.CP.common;

namespace Minonex.CP.ispadmin.rm.server
{
	public class RegisterServerServicePage : WizardPage
	{
        protected EditServiceQuotaTable m_QuotaTable;

		public RegisterServerServicePage( string id, TreeNode t, Hashtable data )
			:base( id, t, data )
		{
		}

		public override void Initialize(System.Collections.Hashtable initData)
		{
			Title = _( "MSGID_989" );
			Description = _( "MSGID_855" );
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
				return Wizard.SelectedServiceInfo;
			}
		}

		protected override void CreateChildControls()
		{
			Controls.Clear();

			if ( ServiceInfo != null )
			{
				ServiceFrontendPlugin.IVirtualService vsvc = CP.services.ServiceManager.GetVirtualService(
					new ServiceComponentID( ServiceInfo.Service.Name, ServiceInfo.Service.Version ) );

                if (vsvc != null)
                {
                    m_QuotaTable = new EditServiceQuotaTable(ServiceInfo);
                    Controls.Add(m_QuotaTable);
                }
                else
                {
                    Label errorMessageLabel = new Label();
                    errorMessageLabel.Text = _("MSGID_401");
                    Controls.Add(errorMessageLabel);
                }
			}
		}

        /// <summary>
        /// Selects every component first so the derived quotas cover them all; does nothing when no
        /// table was built.
        /// </summary>
        public void InitializeQuotas(IDictionary data)
        {
            if (m_QuotaTable != null)
            {
                m_QuotaTable.SelectAllComponents();
                data["ServiceID"] = ServiceInfo.ServiceID.ID;
                data["quotaData"] = m_QuotaTable.Data;
                data["serviceQuotas"] = m_QuotaTable.AsServiceQuotas;
                data["serviceComponentQuotas"] = m_QuotaTable.AsServiceComponentQuotas;
            }
        }

		protected override void LoadPageData(System.Collections.IDictionary data)
		{
			// Example: quotas were saved for service 5 and the user goes back and picks service 7.
			// The mismatch refills the data from the new table before it is loaded.
			if ( data["ServiceID"] == null ||
				((int)data["ServiceID"] != ServiceInfo.ServiceID.ID ) )
			{
                InitializeQuotas(data);
			}

			IDictionary savedData = data["quotaData"] as IDictionary;

			if ( m_QuotaTable != null && savedData != null )
			{
				m_QuotaTable.Data = savedData;
			}
		}

		protected override void SavePageData(System.Collections.IDictionary data)
		{
			if ( m_QuotaTable != null )
			{
				// Storing ServiceID here is what lets LoadPageData detect a changed service.
				data["ServiceID"] = ServiceInfo.ServiceID.ID;
				data["quotaData"] = m_QuotaTable.Data;
                data["serviceQuotas"] = m_QuotaTable.AsServiceQuotas;
                data["serviceComponentQuotas"] = m_QuotaTable.AsServiceComponentQuotas;
			}
		}
	}
}
