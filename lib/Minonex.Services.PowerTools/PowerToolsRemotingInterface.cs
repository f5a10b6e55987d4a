using System.Collections;
using Minonex.WVH;

namespace Minonex.Services.PowerTools
{
	/// <summary>
	/// The PowerTools server's remote face (PowerToolsBackendServer over PTManager): the tools of the
	/// machine's archive, and a tool's instances in a site installed, reconfigured, removed, read,
	/// exported and imported by its DAPI script.
	/// </summary>
	public interface PowerToolsRemotingInterface
	{
		PowerToolXMLData[] GetPowerToolsList();
		PowerToolXMLData GetPowerToolData(PowerToolKey key);
		IDictionary GetInstances(SiteInfo siteInfo);
		void Install(PowerToolKey key, SiteInfo siteInfo, IDictionary instance_conf);
		void Edit(PowerToolKey key, SiteInfo siteInfo, IDictionary instance_conf);
		void Uninstall(PowerToolKey key, SiteInfo siteInfo, IDictionary instance_conf);
		IDictionary GetInstanceConfiguration(PowerToolKey key, SiteInfo siteInfo);
		IDictionary GetInstance(PowerToolKey key, SiteInfo siteInfo);
		void Export(string datafolderpath, PowerToolInstanceData ptidata, PowerToolKey key, SiteInfo siteInfo);
		void Import(string datafolderpath, PowerToolInstanceData ptidata, PowerToolKey key, SiteInfo siteInfo);
	}
}
