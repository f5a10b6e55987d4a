using System;

namespace Minonex.WVH.ServiceFrontendPlugin
{
	/// <summary>
	/// The front end of a service as the ISP administrator manages it.
	/// </summary>
	public interface IService : IPageNavigation
	{
	}
}
