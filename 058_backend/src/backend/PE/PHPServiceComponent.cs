/*
 * Installs and removes PHP handler mappings for a hosted site and its subdomains through a
 * PHPInterface object. In unify mode that object is reached over TCP remoting on the server named
 * in the component data; otherwise it is a local PHPRemoteService. The site's index, its subdomain
 * list and a config-update callback come from members imported from w3svc. Provision and Destroy
 * run the same sequence in opposite directions: the site index, then each subdomain index, then an
 * index.php update. UpdateItems switches PHP type by calling Destroy and then Provision, so config
 * must be set before any of these run.
 */
using System;
using System.Collections;
using System.Security;
using System.Runtime;


using LanmeFen.Backend;

using Minonex.Remoting.PHP;
using Minonex.WVH;
using Minonex.WVH.ServiceBackendPlugin;
using Minonex.WVH.ServicePlugin;

namespace Minonex.Services.PHP.backend.PE
{
	public class PHPServiceComponent : ServiceComponent
	{
		public PHPServiceComponent(ServiceComponentData data, IService service)
		: base(data)
		{
		}
	}

	public class PHPVirtualServiceComponent : VirtualServiceComponent
	{
		public delegate int UpdateW3svcConfigDelegate(string ConfigValue, string Operation);

		[ Import("UpdateW3svcConfig", PluginType.Local, "w3svc")]
		UpdateW3svcConfigDelegate	UpdateW3svcConfig = null;
	
		/// <summary>
		/// The call is skipped silently when the w3svc import was not resolved, and the returned
		/// int is discarded.
		/// </summary>
		private void  UpdateW3svcConfigCall(string configValue, string  Operation)
		{
			if (UpdateW3svcConfig != null) 
			{
				UpdateW3svcConfig(configValue, Operation);
			}
			
		}

		/// <summary>
		/// Returns -1 when the Index import is missing, so callers reject it through their index
		/// &gt; 0 check.
		/// </summary>
		private int GetIISIndex()
		{
			if (IISIndex != null)
			{
				return IISIndex();
			}
			return -1;
		}

		public PHPVSCConfig config = null;

		[ Import("Index", "w3svc")]
		IntProperty IISIndex = null;

		[ Import("SubDomainList", "w3svc")]
		StringProperty SubDomainList = null;

		SiteData	site;

		PHPInterface mRemoteObject;

		/// <summary>
		/// Stores the site so Provision can name it in log messages for bad subdomain indexes.
		/// </summary>
		public PHPVirtualServiceComponent(VirtualServiceComponentData vscData, IVirtualService vs, SiteData site)	:	base(vscData, vs, site)
		{
			this.site = site;
			if (Constants.UNIFY_MODE)
			{
				mRemoteObject = (PHPInterface) Activator.GetObject(typeof(PHPInterface), "tcp://" + vscData.ServerName + ":19638/PHP");
			}
			else
			{
				mRemoteObject = new PHPRemoteService();
			}
		}


		/// <summary>
		/// AddPHP reports failure through a nonzero Number; the first Message entry becomes the
		/// exception text. Indexes of zero or less are rejected before any remote call.
		/// </summary>
		[Import("AddedSubDomain", PluginType.Local, "w3svc")]
		private void AddedSubDomain(int ind)
		{
			if(ind > 0)
			{								
				PHPMapping result;
				try
				{
					result = mRemoteObject.AddPHP(ind, config.PhpType);
				}
				catch(Exception excep)
				{
					throw excep;
				}
				if(result.Number != 0)
				{
					throw new Exception(result.Message[0]);
				}
			}
			else
			{
				throw new Exception(string.Format(_("MSGID_WVH_312D9E5A"), ind.ToString())); 
			}
		}

		/// <summary>
		/// Returns the message id unchanged, so the formatted error text is the id itself.
		/// </summary>
		public static string 	_(string		str)
		{
	        	return str;
		}	
		
		[Import("DeletedSubDomain", PluginType.Local, "w3svc")]
		private void DeletedSubDomain(int ind)
		{			
			if(ind > 0)
			{
				try
				{
					mRemoteObject.DeletePHP(ind, config.PhpType);
				}
				catch(Exception excep)
				{
					throw excep;
				}
			}
			else
			{
				throw new Exception(string.Format(_("MSGID_WVH_312D9E5A"), ind.ToString())); 			
			}
		}

		/// <summary>
		/// An invalid site index throws before any mapping is added, and subdomains are never
		/// touched. A bad subdomain index is only logged and skipped, but a failed AddPHP throws
		/// and stops the remaining subdomains.
		/// </summary>
		[ExecutionTimeout(ExecutionTimeoutType.Web)]
		public override void 	Provision()
		{
			PHPMapping	result;			
			int install_index = GetIISIndex();
			if(install_index > 0)
			{
				try
				{
					result = mRemoteObject.AddPHP(install_index, config.PhpType);
				}
				catch(Exception excep)
				{
					throw excep;
				}
				if(result.Number != 0)
				{
					throw new Exception(result.Message[0]);
				}
			}
			else
			{
				throw new Exception(string.Format(_("MSGID_WVH_312D9E5A"), install_index.ToString()));
			}
				
			ArrayList sds = GetSubDomainsList();
			for(int i = 0; i < sds.Count; i++)
			{
				install_index = Convert.ToInt32(sds[i].ToString());
				if(install_index > 0)
				{
					try
					{
						result = mRemoteObject.AddPHP(install_index, config.PhpType);
					}
					catch(Exception excep)
					{
						throw excep;
					}
					if(result.Number != 0)
					{
						throw new Exception(result.Message[0]);
					}
				}
				else
				{
					ActionLog.Err(string.Format(_("MSGID_WVH_9C0E035"), site.Name));
				}
			}
			// Runs only after every mapping call has succeeded.
			UpdateW3svcConfigCall("index.php", "Add");
		}

		/// <summary>
		/// Logs failures instead of throwing. A failure on the site index returns early, which
		/// leaves the subdomain mappings and the index.php entry in place.
		/// </summary>
		[ExecutionTimeout(ExecutionTimeoutType.Remove)]
		public override void 	Destroy()
		{
			PHPMapping result;

			int delete_index = GetIISIndex();
			if(delete_index > 0)
			{
				try
				{
					result = mRemoteObject.DeletePHP(delete_index, config.PhpType);
				}
				catch(Exception excep)
				{
					ActionLog.Warn("PHP destroy failed : " + excep.Message);
					return;
				}
			}
			else
			{
				ActionLog.Err( "PHP destroy failed : Invalid IIS index " + delete_index);
				return;				
			}
			
			ArrayList sds = GetSubDomainsList();
			for(int i = 0; i < sds.Count; i++)
			{
				delete_index = Convert.ToInt32(sds[i].ToString());
				if(delete_index > 0)
				{
					try
					{
						result = mRemoteObject.DeletePHP(delete_index, config.PhpType);						
					}
					catch(Exception excep)
					{	// If one fails no need to throw. CP should take care of it
						ActionLog.Err( "PHP destroy failed: Unable to delete perl for subdomain " + delete_index + ": " + excep.Message);
					}
					if(result.Number != 0)
					{
						ActionLog.Err("PHP destroy failed: Unable to delete perl for subdomain " + delete_index);					
					}
				}
			}
			UpdateW3svcConfigCall("index.php", "Del");
		}
		
		/// <summary>
		/// Only the "PhpType" item is handled; other names are ignored.
		/// </summary>
		protected override void UpdateItems(string[] items)
		{
			if (items.Length == 0)
				return;				
			try
			{				
				foreach (string item in items)
				{
					switch (item)
					{
						case "PhpType":
						{							
							// config already holds the new type, so the old type is the opposite
							// value. For example, a new value of 0 is set to 1 for Destroy to
							// remove the type-1 mappings, then restored to 0 for Provision.
							if(config.PhpType == 0)
							{//rm php4
								config.PhpType = 1;
								Destroy();
								config.PhpType = 0;
								Provision();
							}
							else
							{
								config.PhpType = 0;
								Destroy();
								config.PhpType = 1;
								Provision();
							}
							break;
						}
					}
				}
			}
			catch
			{
				throw;
			}
		}
		
		/// <summary>
		/// Splits the comma-separated SubDomainList into strings. For example, "12,15" gives "12"
		/// and "15", which callers convert with Convert.ToInt32. An empty string gives an empty
		/// list, so no subdomain work is done.
		/// </summary>
		private ArrayList GetSubDomainsList()
		{
			ArrayList list = new ArrayList();
			string sds = SubDomainList();
			if(sds!="")
			{
				try
				{
					string[] sdarray = sds.Split(',');
					for(int j=0;j<sdarray.Length;j++)
					{
						list.Add(sdarray[j]);
					}	
				}
				catch(Exception e)
				{
					throw new Exception(e.Message);
				}
			}
			return list;
		}
	}

	public class PHPServiceComponentInstance : ServiceComponentInstance
	{
		public PHPServiceComponentInstance(ServiceComponentInstanceData data)
		:	base(data)
		{
		}
	}
}
