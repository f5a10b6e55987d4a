/*
 * Declares the webalizer service component, whose constructor passes only its data to the base
 * class and ignores the service argument.
 */
using Minonex.WVH.ServicePlugin;
using Minonex.WVH.ServiceBackendPlugin;

namespace Minonex.Services.Webalizer.Backend
{
    public class WebalizerServiceComponent : ServiceComponent
    {
		public WebalizerServiceComponent(Minonex.WVH.ServiceComponentData data, IService service) : base(data)
        {
        }
    }
}
