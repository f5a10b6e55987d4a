/*
 * Gives webalizer component instances lifecycle hooks that each return at once, so starting,
 * stopping, refreshing or updating an instance does no work here; only the constructor passes data
 * to the base class.
 */
using Minonex.WVH.ServiceBackendPlugin;
using Minonex.WVH;

namespace Minonex.Services.Webalizer.Backend
{
	public class WebalizerServiceComponentInstance : ServiceComponentInstance
	{
		public WebalizerServiceComponentInstance(Minonex.WVH.ServiceComponentInstanceData data): base(data)
		{
        }
		public override void Stop()
        {
            return;                
        }

        public override void Start()
        {
            return;
        }
        public override void Refresh()
        {
            return;
        }

        public void Update(Minonex.WVH.VirtualServiceComponentData data)
        {
            return;
        }
	}
	
	
}
