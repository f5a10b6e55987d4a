using System;
using Minonex.WVH;

namespace Minonex.WVH.ServiceFrontendPlugin
{
	/// <summary>
	/// Base of a service's front end for a site's users (useradmin area): their
	/// pages, shortcuts and options forms. A plug-in's Config field follows the
	/// user's service it is given.
	/// </summary>
	public abstract class VirtualServiceUser : FrontendPlugin, IVirtualServiceUser
	{
		private VirtualServiceUserData m_Data;

		internal override string Area
		{
			get { return "useradmin"; }
		}

		public VirtualServiceUserData VirtualServiceUserData
		{
			get { return m_Data; }
			set
			{
				m_Data = value;
				FillConfig("Config", value);
			}
		}
	}
}
