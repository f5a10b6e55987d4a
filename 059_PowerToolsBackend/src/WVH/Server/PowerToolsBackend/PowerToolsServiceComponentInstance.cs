/*
 * Lifecycle hooks for a service component instance. Start and Stop only write an info line to the
 * action log and hold no state.
 */
using Minonex.WVH;
using Minonex.WVH.ServiceBackendPlugin;
using LanmeFen.Backend;
namespace Minonex.Services.PowerTools.Backend
{
	public class PowerToolsServiceComponentInstance : ServiceComponentInstance
	{
		public PowerToolsServiceComponentInstance(ServiceComponentInstanceData data) : 
			base(data)
		{
		}
		public override void Start()
		{
			ActionLog.Info("PowerToolsServiceComponentInstance::Start called");
		}

		public override void Stop()
		{
			ActionLog.Info("PowerToolsServiceComponentInstance::Stop called");
		}
	}
}
