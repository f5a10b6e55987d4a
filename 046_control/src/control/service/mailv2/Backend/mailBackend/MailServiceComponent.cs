/*
 * Service component type that only passes its data to the base class; the service argument is
 * unused.
 */
using Minonex.WVH;
using Minonex.WVH.ServiceBackendPlugin;

namespace Minonex.Services.mail.Backend
{
    public class MailServiceComponent : ServiceComponent
    {
        public MailServiceComponent(ServiceComponentData data, IService service)
            : base(data)
        {
        }
    }
}
