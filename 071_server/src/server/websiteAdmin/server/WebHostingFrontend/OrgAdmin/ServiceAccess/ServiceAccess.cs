using Minonex.CP.Lib;
using LanmeFen.WVH;
using Minonex.WVH;

namespace Minonex.Services.WebHosting.Frontend.OrgAdmin
{
	internal class ServiceAccess
	{
        /// <summary>
        /// Checks whether a service with the given service name exists
        /// </summary>
        /// <param name="vsName">Virtual Service Name</param>
        /// <returns>bool - True,if service exist else false</returns>
        public static bool HasVirtualService(string vsName)
		{
            return null != GetVirtualServiceInfo(vsName);
		}

        /// <summary>
        /// Gets the virtual service information corresponding to virtual service name
        /// </summary>
        /// <param name="vsName">Virtual Service Name</param>
        /// <returns>VirtualServiceInfo - The matching virtual service of the site</returns>
        public static VirtualServiceInfo GetVirtualServiceInfo(string vsName)
        {
            foreach(VirtualServiceInfo vsInfo in Globals.WorkingSiteInfo().Services)
            {
                if(vsInfo.VirtualService.ServiceName == vsName)
                    return vsInfo;
            }
            return null;
        }

        /// <summary>
        /// Gets the virtual service configuration information corresponding to the given service name
        /// </summary> 
        /// <param name="vsName">Virtual Service Name </param>
        /// <returns>EDictionary</returns>
        public static EDictionary GetVirtualServiceConfig(string vsName)
        {
            VirtualServiceInfo vsInfo = GetVirtualServiceInfo(vsName);
            if( null != vsInfo )
                return vsInfo.VirtualService.config;
            return null;
        }

        /// <summary>
        /// Searches for specific virtual service component
        /// </summary>
        /// <param name="vscName">Virtual Service Component Name</param>
        /// <returns>boolean</returns>
		public static bool HasVirtualServiceComponent(string vscName)
        {
            return null != GetVirtualServiceComponentConfig(vscName);
        }
        
        /// <summary>
        /// Gets the Virtual Service Component from site info 
        /// </summary>
        /// <param name="vscName">Virtual Service Component Name</param>
        /// <returns>VirtualServiceComponentData</returns>
        public static VirtualServiceComponentData GetVirtualServiceComponentData(string vscName)
        {
            foreach (VirtualServiceInfo info in Globals.WorkingSiteInfo().Services)            
                foreach (VirtualServiceComponentData vscInfo in info.VirtualServiceComponents)                
                    if (vscInfo.ComponentName == vscName)
                        return vscInfo;
            return null;
        }

        /// <summary>
        /// Gets the virtual service component configuration values
        /// </summary>
        /// <param name="vscName">Virtual Service Component Name</param>
        /// <returns>EDictionary - Virtual Service Component Configuration</returns>
        public static EDictionary GetVirtualServiceComponentConfig(string vscName)
        {
            VirtualServiceComponentData vscd = GetVirtualServiceComponentData(vscName);
            if (null != vscd)
                return vscd.config;
            return null;
        }
		
	}
}
