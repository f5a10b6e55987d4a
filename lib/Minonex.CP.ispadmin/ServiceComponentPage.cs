using System;
using Minonex.WVH.ServiceFrontendPlugin;

namespace Minonex.CP.ispadmin
{
	/// <summary>
	/// The base of the ISP administrator's pages on a service component (DNS's
	/// zones across servers): the component chosen on the home page or named by
	/// the page's address (scid), which its backend wrappers work on.
	/// </summary>
	public class ServiceComponentPage : ISPAdminPage
	{
		protected override void OnInit(EventArgs e)
		{
			ReadQueryString();
			base.OnInit(e);
		}

		protected virtual void ReadQueryString()
		{
			ControlPanelContext.ReadQueryString(Request);
		}
	}
}
