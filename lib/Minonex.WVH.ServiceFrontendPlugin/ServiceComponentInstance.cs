using System;

namespace Minonex.WVH.ServiceFrontendPlugin
{
	/// <summary>
	/// Base of a service component's front end on a server (ispadmin area): the
	/// server's component pages, shortcuts and options forms.
	/// </summary>
	public abstract class ServiceComponentInstance : FrontendPlugin, IServiceComponentInstance
	{
		internal override string Area
		{
			get { return "ispadmin"; }
		}
	}
}
