using Minonex.WVH.ServicePlugin;
using Minonex.WVH.ServiceBackendPlugin;
using Minonex.Common;

namespace Minonex.Services.Webalizer.Backend
{
    public class WebalizerServiceComponent : ServiceComponent
    {
		public WebalizerServiceComponent(Minonex.WVH.ServiceComponentData data, IService service) : base(data)
        {
        }
    }
}
