/*
 * Registers a server through a tree wizard whose steps fill WizardData. On submit, the page reads
 * the resource, quotas, pool and per-component config from the wizard's properties and sends them
 * to the provisioning engine. When a new pool was requested, it is created first, and its id is
 * put on the resource before RegisterServer is called. Pool and service lists are kept in the page
 * cache under a GUID stored in the wizard's Data, with a 30-minute expiry. A failure sets a
 * localized error message and is rethrown.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.Caching;
using System.Web.UI;
using System.Web.UI.WebControls;

using Minonex;
using Minonex.CP;
using Minonex.CP.Lib;
using LanmeFen.DataBase;
using LanmeFen.UI.Fliplist;
using LanmeFen.UI.Validator;
using LanmeFen.UI.TreeWizard;
using LanmeFen.UI.FormTable;
using LanmeFen.WVH;
using Minonex.WVH.BB;
using Minonex.WVH;
using Minonex.CP.services;

//ResourceManager Classes
using Minonex.ResourceManager;

using TreeNode = LanmeFen.UI.TreeWizard.TreeNode;

namespace Minonex.CP.ispadmin.rm.server
{
	[SecRoleAccess(SecondaryLoginRole.Admin)]
	public class register : ISPAdminPage 
	{
		private RegisterServerWizard _wizard = null;

		public override void RenderForm()
		{
			_wizard = new RegisterServerWizard();
			// The submit handler does the registration; cancelling and finishing both return to
			// resource_list.aspx.
			_wizard.Submit += new EventHandler(WizardSubmit);
			_wizard.CancelUrl = "resource_list.aspx";
			_wizard.DoneUrl = "resource_list.aspx";
			LanmeFen.UI.Html html = new LanmeFen.UI.Html();
			html += _wizard;
			SetHtml(html);
		}

		private void WizardSubmit(Object sender, EventArgs e) 
		{

			try {

				//register the server
				ResourceData resD			= _wizard.ResourceData;
				QuotaData[] quotaD			= _wizard.Quotas;
				PoolData poolD				= _wizard.PoolData;

				IProvEngineConn resCon = ConnectionManager.CurrentProvEngine();
				// The pool must exist before the resource's poolId is set, because a new pool only
				// gets its id from AddPool or GetPool.
				if (_wizard.ShouldCreateNewPool) 
				{
					try 
					{
						poolD = resCon.AddPool(poolD);
					} 
					catch (SDPException exception) 
					{
						// Only a duplicate-key error, matched by its type name string, falls back
						// to fetching the existing pool from the same data; any other SDPException
						// propagates unchanged.
						if (exception.ExcDetails.Type == "Minonex.WVH.DBDuplicateKeyException") 
						{
							// exception because of duplicate pool name (most likly)
							poolD = resCon.GetPool(poolD);
						} 
						else 
						{
							throw;
						}
					}
				}

				resD.poolId					= poolD.id;

				IDictionary configHash		= _wizard.ServiceComponentInstanceConfig;

				ServiceInfo serviceInfo		= _wizard.SelectedServiceInfoWithSelectedComponents;
				// The arrays are sized by the components that remain after filtering to those with
				// quota entries.
				int count					= serviceInfo.ServiceComponents.Length;

				ServiceComponentKey[]	serviceComponentIDs = new ServiceComponentKey[count];
				EDictionary[]			componentConfigs	= new EDictionary[count];
				
				int i = 0;
				
				//no component selected options are provided confog for all.
				if (configHash.Count == 0)
				{
					// With no per-component config, only the IDs are filled, and every
					// componentConfigs entry stays null.
					foreach(ServiceComponentData serviceComponent in serviceInfo.ServiceComponents)
					{
						serviceComponentIDs[i++] = serviceComponent.ServiceComponentID;
					}
				}
				else
				{
					i = 0;
					// Each config entry fills one slot, so a component ID and its config always
					// share an index; the order follows the dictionary's enumeration.
					IDictionaryEnumerator hashEnum = configHash.GetEnumerator();
					while(hashEnum.MoveNext())
					{
						serviceComponentIDs[i] = hashEnum.Key as ServiceComponentKey;
						componentConfigs[i] = hashEnum.Value as EDictionary;

						i++;
					}
				}

				resD						= resCon.RegisterServer(resD,
																	serviceComponentIDs,
																	componentConfigs,
																	quotaD);

			} catch (Exception ex) {
				// The error message is set for the page, and the exception still propagates to
				// whoever raised Submit.
				this.SetErrorMessage(this._("MSGID_859"), ex);				// LMSG "Registration failed"
				throw;
			}
		}
	}

	public class RegisterServerWizard : TreeWizard 
	{
		public RegisterServerWizard() : base() 
		{
			this.Title = this._("MSGID_374");
			this.RootNode = new WizardRoot("root", null, null);
			// The root page properties carry Create mode for the wizard's form steps.
			this.RootNode.PageProperties.Add("mode", FormTableMode.Create);
		}

		public PoolData[] Pools 
		{
			get 
			{
				// A null result means either no key was stored yet or the entry expired; the list
				// is then fetched ordered by PoolName and cached. If there is no connection, null
				// is returned and nothing is cached.
				PoolData[] poolList = (PoolData[])GetFromCache("poolListCacheKey");
				
				if (poolList == null) 
				{
					IProvEngineConn provConn = ConnectionManager.CurrentProvEngine();
					if (provConn != null) 
					{
						SearchObject search = new SearchObject();
						search.OrderBy.Add(new SearchOrder("PoolName", true));
						poolList = (provConn.ListPools(search)).items;
						AddToCache("poolListCacheKey", poolList);
					}
				}
				
				return poolList;
			}
		}

		public ServiceInfo[] Services 
		{
			get 
			{
				ServiceInfo[] services = (ServiceInfo[])GetFromCache("servicesListCacheKey");
				if (services == null) 
				{
					// This uses the same cache-or-fetch pattern as Pools, under its own key.
					services = ServiceHelper.GetActiveServices();
					AddToCache("servicesListCacheKey", services);
				}

				return services;
			}
		}

		public ServiceInfo SelectedServiceInfo 
		{
			get 
			{
				// A null service_selection means no service has been chosen yet.
				IDictionary serverData		= WizardData["root.serverData"] as IDictionary;
				string serviceIndex			= serverData["service_selection"] as string;

				if (serviceIndex == null) 
				{
					return null;
				}

				// The selection is an index held as a string; "2" picks the third service, and an
				// index outside the list raises an internal error.
				int index					= Int32.Parse(serviceIndex);
				ServiceInfo[] services		= this.Services;

				if ((index < 0) || (index >= services.Length)) 
				{
					throw new InternalErrorException(this._("MSGID_771"));
				}

				return services[index];
			}
		}

		/// <summary>
		/// This function filters out the un-selected components from the selected service.
		/// </summary>
		public ServiceInfo SelectedServiceInfoWithSelectedComponents
		{
			get
			{
				// The code works on the result of Clone rather than the selected entry itself,
				// because ServiceComponents is reassigned below.
				ServiceInfo serviceInfo		= (ServiceInfo)((ComponentBundle)this.SelectedServiceInfo).Clone();
				IDictionary serviceData		= WizardData["root.serviceRoot.Quotas"] as IDictionary;
				Hashtable serviceQuotaHash	= serviceData["serviceComponentQuotas"] as Hashtable;

				ArrayList selectedComponents = new ArrayList();	
				foreach (ServiceComponentData componentData in serviceInfo.ServiceComponents)
				{
					// A component counts as selected when its numeric ID is a key in
					// serviceComponentQuotas; components 3, 5 and 9 with keys {3, 9} leave 3 and
					// 9.
					if (serviceQuotaHash.Contains(componentData.ServiceComponentID.ID) == true)
					{
						selectedComponents.Add(componentData);
					}
				}

				serviceInfo.ServiceComponents = (ServiceComponentData[])selectedComponents.ToArray(typeof(ServiceComponentData));
				return serviceInfo;
			}
		}

		public PoolData PoolData 
		{
			get 
			{
				IDictionary serverData		= WizardData["root.serverData"] as IDictionary;
				PoolSelectionData poolData  = serverData["pool_selection"] as PoolSelectionData;
				
				// A new pool sets only the name, non-default, and warning level 80.0; its id comes
				// from the engine later. An existing pool is matched by name against the cached
				// list, and the getter returns null when nothing matches.
				if (poolData.CreateNewPool)
				{
					PoolData temp = new PoolData();
					temp.name = poolData.PoolName;
					temp.isDefault = false;
					temp.warningLevel = 80.0;
					return temp;
				} 
				else 
				{
					foreach(PoolData temp in this.Pools)
					{
						if (temp.name == poolData.PoolName)
							return temp;
					}
				}

				return null;
			}
		}

		public bool ShouldCreateNewPool 
		{
			get 
			{
				// Returns false when the server data step has produced nothing yet.
				IDictionary serverData		= WizardData["root.serverData"] as IDictionary;

				if (serverData == null) 
				{
					return false;
				}

				PoolSelectionData poolData	= serverData["pool_selection"] as PoolSelectionData;

				return poolData.CreateNewPool;
			}
		}

		public ResourceData ResourceData 
		{
			get 
			{
				IDictionary serverData		= WizardData["root.serverData"] as IDictionary;

				ResourceData res			= new ResourceData();
				ResourceDataAccessor racc	= new ResourceDataAccessor(res);

				//setting resource name
				racc.ResourceName			= serverData["hostname"].ToString();

				//setting resource description
				racc.Description			= serverData["desc"].ToString();

				//set the resource ISAIPAADDRESS
				racc.ISAIPAddress			= serverData["isa_ip_address"].ToString();

				//set the resource warning level
				racc.WarningLevel			= serverData["warninglevel"].ToString();

				//get the quotaGroupId
				ServiceInfo serviceInfo		= this.SelectedServiceInfo;
				
				// quotaGroupId comes from the first component of the selected service, filtered or
				// not, that has a non-empty QuotaGroupID; if there is none, it stays unset.
				foreach (ServiceComponentData scData in serviceInfo.ServiceComponents) 
				{
					if ((scData.QuotaGroupID != null) && (scData.QuotaGroupID != ""))
					{
						res.quotaGroupId	= scData.QuotaGroupID;
						break;
					}
				}

				return res;
			}
		}

		public QuotaData[] Quotas 
		{
			get 
			{
				IDictionary serviceData			= WizardData["root.serviceRoot.Quotas"] as IDictionary;

				IDictionary serviceQuotaHash	= serviceData["serviceQuotas"] as IDictionary;
				if (serviceQuotaHash == null) 
				{
					// Without service-level quotas, the result is empty, and component quotas are
					// not collected either.
					return new QuotaData[] { };
				}

				// Service-level quotas come first; each selected-service component with an entry
				// in serviceComponentQuotas then has its values appended.
				ArrayList quotaList	= new ArrayList(((Hashtable)serviceQuotaHash).Values);

				Hashtable serviceComponentQuotaHash;
				serviceComponentQuotaHash = serviceData["serviceComponentQuotas"] as Hashtable;

				foreach (ServiceComponentData serviceComponent in this.SelectedServiceInfo.ServiceComponents) 
				{
					int serviceComponentId	= serviceComponent.ServiceComponentID.ID;

					if (serviceComponentQuotaHash.Contains(serviceComponentId) == true)
					{
						Hashtable quotaHash		= serviceComponentQuotaHash[serviceComponentId] as Hashtable;

						if (quotaHash != null) 
						{
							quotaList.AddRange(quotaHash.Values);
						}
					}
				}

				return (QuotaData[])quotaList.ToArray(typeof(QuotaData));
			}
		}

		public IDictionary ServiceComponentInstanceConfig 
		{
			get 
			{	
				IDictionary configHash = new Hashtable();

				IDictionary serviceData = WizardData["root.serviceRoot.Config"] as IDictionary;

				if (serviceData == null)
				{
					return configHash;
				}
				
				IDictionary perservicecomponentConfig = serviceData["config"] as IDictionary;

				if (perservicecomponentConfig == null)
				{
					return configHash;
				}

				IDictionaryEnumerator configEnum = perservicecomponentConfig.GetEnumerator();
				
				while(configEnum.MoveNext())
				{
					// Int keys are wrapped as ServiceComponentKey, the form WizardSubmit reads
					// back. A value that is not an EDictionary is stored as null.
					ServiceComponentKey serviceComponent = new ServiceComponentKey((int)configEnum.Key);
					EDictionary configuration = configEnum.Value as EDictionary;

					configHash[serviceComponent] = configuration;
				}
				
				return configHash;
			}
		}

		/// <summary>
		/// Keys have the form "group;type": key "g1;disk" with value 500.0 gives group g1, type
		/// disk and a finite limit of 500. A value of -1 marks the quota infinite and leaves limit
		/// unset. Each value must be a boxed double for the cast to succeed.
		/// </summary>
		public static QuotaData[] QuotaHashAsQuotaData(Hashtable quotaHash) 
		{
			if (quotaHash == null) 
			{
				return new QuotaData[] { };
			}

			QuotaData[] qDataList = new QuotaData[quotaHash.Count];
			IDictionaryEnumerator de = quotaHash.GetEnumerator();
			int index = 0;
			while (de.MoveNext()) 
			{
				string keyName = de.Key as string;
				string[] array = keyName.Split(new Char[] {';'});
				QuotaData qData = new QuotaData();
				qData.quotaGroupId = array[0];
				qData.quotaTypeId = array[1];
				qData.usage = 0.0;
        
				double q = (double)de.Value;
				if (q == -1)
				{
					qData.isFinite = false;
				}
				else
				{
					qData.isFinite = true;
					qData.limit = q;
				}

				qDataList[index++] = qData;
			}
			return qDataList;
		}

		/////////////////////////////////////////
		// cache
		/////////////////////////////////////////

		public object GetFromCache(string key) 
		{
			Page page = this.Page;
			Cache pageCache = page.Cache;
			// Data maps a logical name to a GUID, so each wizard instance has its own entries in
			// the application-wide cache.
			string cacheKey = Data[key] as string;

			if (cacheKey != null) 
			{
				object returnObject = pageCache.Get(cacheKey);
				if (returnObject != null) 
				{
					return returnObject;
				}
			} 

			return null;
		}

		public void AddToCache(string key, object obj) 
		{
			Page page = this.Page;
			Cache pageCache = page.Cache;
			string cacheKey = Data[key] as string;

			if (cacheKey == null) 
			{
				// The first store creates the GUID and keeps it in Data; later stores reuse it,
				// which overwrites the entry and restarts its 30-minute absolute expiry.
				cacheKey = System.Guid.NewGuid().ToString();
				Data[key] = cacheKey;
			} 

			// expire in 30 minutes
			pageCache.Insert(cacheKey, obj, null, DateTime.Now.AddMinutes(30), TimeSpan.Zero);
		}

	}


	/////////////////////////////
	// WizardDefinition
	/////////////////////////////
	internal class WizardRoot : TreeNode 
	{
		public WizardRoot(string id, TreeNode t, Hashtable data) : base(id, t, data)
		{
		}

		protected override void InitializeBaseSteps() 
		{
			// These step ids match the WizardData prefixes the wizard's properties read, such as
			// root.serverData and root.serviceRoot.Quotas.
			this.AddStep("serverData", typeof(Minonex.CP.ispadmin.rm.server.RegisterServerInfoPage));	// setup server type
			this.AddStep("serviceRoot", typeof(Minonex.CP.ispadmin.rm.server.ServiceRoot));		// setup plan type data				
			this.AddStep("summary", typeof(SummaryWizardPage));										// LMSG "Summary"
		}
	}
}
