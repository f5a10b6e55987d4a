/*
 * Exposes the PTManager power tool operations through PowerToolsRemotingInterface by explicit
 * interface implementation. Each interface method passes its arguments unchanged to the base
 * method of the same name and returns that method's result. Because the implementations are
 * explicit, they are reached only through an interface reference; code holding the class type
 * calls the inherited PTManager members directly.
 */
using System.Collections;
using Minonex.WVH;
using Minonex.Services.PowerTools;

namespace Minonex.Services.PowerTools.Backend
{
    /// <summary>
    ///  Class that implements the PowerToolsRemotingInterface plus specific to the Backend 
    /// </summary>


    public class PowerToolsBackendServer : PTManager, PowerToolsRemotingInterface
    {
        /// <summary>
        /// Runs only the PTManager constructor, since the class declares no state of its own.
        /// </summary>
        public PowerToolsBackendServer() 
            : base() {}
		
        PowerToolXMLData[] PowerToolsRemotingInterface.GetPowerToolsList()
        {
            return base.GetPowerToolsList();
        }

        PowerToolXMLData PowerToolsRemotingInterface.GetPowerToolData(PowerToolKey k)
        {
            return base.GetPowerToolData(k);
        }

        IDictionary PowerToolsRemotingInterface.GetInstances(SiteInfo k)
        {
            return base.GetInstances(k);
        }

        /// <summary>
        /// Install, Edit and Uninstall pass the key, site and dictionary to the base in the order
        /// received.
        /// </summary>
        void PowerToolsRemotingInterface.Install(PowerToolKey k, SiteInfo l, IDictionary m)
        {
            base.Install(k,l,m);
        }

        void PowerToolsRemotingInterface.Edit(PowerToolKey k, SiteInfo l, IDictionary m)
        {
            base.Edit(k,l,m);
        }

        void PowerToolsRemotingInterface.Uninstall(PowerToolKey k, SiteInfo l,IDictionary m)
        {
            base.Uninstall(k, l,m);
        }

        IDictionary PowerToolsRemotingInterface.GetInstanceConfiguration(PowerToolKey k, SiteInfo l)
        {
            return base.GetInstanceConfiguration(k, l);
        }

        IDictionary PowerToolsRemotingInterface.GetInstance(PowerToolKey k, SiteInfo l)
        {
            return base.GetInstance(k,l);
        }

        /// <summary>
        /// Export and Import forward the string, instance data, key and site in the order received.
        /// </summary>
        void PowerToolsRemotingInterface.Export(string k, PowerToolInstanceData l, PowerToolKey m, SiteInfo n)
        {
            base.Export(k,l,m,n);
        }
        void PowerToolsRemotingInterface.Import(string k, PowerToolInstanceData l, PowerToolKey m, SiteInfo n)
        {
            base.Import(k,l,m,n);
        }
    }
}
