/*
 * Wizard for creating or editing an organization template. It runs three steps: general data,
 * services and summary. It fills a SitePlanInfo, loading the existing plan in edit mode. It also
 * exposes the active services and the resource pools, caching both so that repeated access during
 * the wizard does not call the engine again.
 */
namespace Minonex.CP.ispadmin.site_plans
{
	using System;
	using System.Collections;
	using Minonex.CP.common.widgets.plans;
	using Minonex.CP.Lib;
	using Minonex.CP.services;
	using LanmeFen.DataBase;
	using LanmeFen.UI;
	using LanmeFen.UI.FormTable;
	using LanmeFen.UI.TreeWizard;
	using Minonex.ResourceManager;
	using Minonex.WVH;

	public class OrgTemplateWizard : PlanWizard
	{
		#region constructors
		/// <summary>
		/// The other constructors pick the mode: no arguments gives New mode with plan ID -1, and a
		/// plan ID gives Edit mode.
		/// </summary>
		public OrgTemplateWizard(FormTableMode mode, int planID)
			: base(mode, planID)
		{
			Title = _("MSGID_774");
		}

		public OrgTemplateWizard() 
			: this(FormTableMode.New, -1)
		{
		}

		public OrgTemplateWizard(int planID)
			: this(FormTableMode.Edit, planID)
		{
		}

		#endregion

		#region implementation of abstract methods from parent class WizardContainer
		/// <summary>
		/// The root node sets the step order; InitializeBaseSteps adds general data, then services,
		/// then summary.
		/// </summary>
		protected override TreeNode Root()
		{
			return new WizardTreeRoot("root", null, null);
		}

		protected override Type PlanInfoType
		{
			get { return typeof(SitePlanInfo); }
		}

		protected override PlanDefInfo LoadPlanInfo(IProvEngineConn pe, int planID)
		{
			return pe.GetSiteTemplateInfo(new PlanDefKey(PlanID));
		}

		/// <summary>
		/// A null result from the service helper is not cached, so the next access asks again.
		/// </summary>
		public override ComponentBundle[] Services
		{
			get
			{
				// Get a list of the active hosting services.
				ServiceInfo[] servicesList = (ServiceInfo[])GetFromCache("servicesListCacheKey");
				if (servicesList == null)
				{
					servicesList = ServiceHelper.GetActiveServices();
					if (servicesList != null)
					{
						AddToCache("servicesListCacheKey", servicesList);
					}
				}
				return servicesList;
			}
		}
		#endregion 
		// end of methods of abstract base class
		/// <summary>
		/// Exposed here the type of the data object contained in information about service info list
		/// </summary>
		protected override Type ServiceType
		{
			get { return typeof(ServiceInfo); }
		}
		
		/// <summary>
		/// Without a current engine connection it returns null and caches nothing.
		/// </summary>
		public PoolData[] Pools
		{
			get
			{
				object cachedData= GetFromCache("poolCacheKey");
				if(cachedData != null) return (PoolData[]) cachedData;
				IProvEngineConn peConn = ConnectionManager.CurrentProvEngine();
				if (peConn == null) return null;
				PoolData[] list = peConn.ListPools(null).items;
				AddToCache("poolCacheKey",list);
				return list;
			}
		}

		private string _defPoolName = null;
		/// <summary>
		/// Name of the first pool marked as default, or an empty string if none is. It is computed
		/// once per wizard instance, because the empty string is not null and is never recomputed.
		/// </summary>
		public string DefaultPoolName
		{
			get
			{
				if (_defPoolName == null)
				{
					_defPoolName = "";
					PoolData[] pools = Pools;
					foreach( PoolData pool in pools)
					{
						if (pool.isDefault)
						{
							_defPoolName = pool.name;
							break;
						}
					}
				}
				return _defPoolName;
			}
		}

		#region Tree Node Classes
		internal class WizardTreeRoot : TreeNode
		{
			public WizardTreeRoot(string id, TreeNode t, Hashtable data)
				: base(id, t, data)
			{}

			protected override void InitializeBaseSteps()
			{
				AddStep("generalData" , typeof(TemplateInfoPage));
				AddStep("services", typeof(ServicesRootNode));
				AddStep( "summary" , typeof(SummaryWizardPage));
			}
		}
		#endregion
	}

	public class TemplateInfoPage : BaseTemplateInfoPage
	{
		public TemplateInfoPage(string id, TreeNode t, Hashtable data)
			: base(id, t, data)
		{}

		public override void Initialize(Hashtable initData)
		{
			Title = _("MSGID_607");
			Description = _("MSGID_1167");
		}

		/// <summary>
		/// The name row carries read-only and optional flags; the description row is a plain text
		/// box.
		/// </summary>
		protected override void PrepareForm( FormTable Form )
		{
			Form.Rows.Add( new TextBoxRow("name", _("MSGID_1168"), FormTableFlags.ReadOnlyFlag | FormTableFlags.OptionalFlag,true));
			Form.Rows.Add( new TextBoxRow("description", _("MSGID_535")));
		}
	}

	// Root of the services group part in the wizard tree
	public class ServicesRootNode : BaseServicesRootNode
	{			
		// constructor
		public ServicesRootNode(string id, TreeNode t, Hashtable data) 
		: base(id, t, data)
		{}

		/// <summary>
		/// The base services node takes its selection page and per-service configuration page types
		/// from these overrides.
		/// </summary>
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
