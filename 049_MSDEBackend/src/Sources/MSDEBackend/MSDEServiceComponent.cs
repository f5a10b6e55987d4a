/*
 * Service component for MSDE; its constructor passes the data to the base class and ignores the
 * service argument.
 */
using LanmeFen.Backend;
using Minonex.WVH;
using Minonex.WVH.ServiceBackendPlugin;
using Minonex.WVH.ServicePlugin;

namespace Minonex.Services.MSDE.backend
{
	public class MSDEServiceComponent : ServiceComponent
	{
		public MSDEServiceComponent(ServiceComponentData data, IService service) : base (data){}
	}
}
