using System;
using Minonex.WVH;

namespace Minonex.WVH.ServiceFrontendPlugin
{
	/// <summary>
	/// Base of a service component's front end for a site's users (useradmin area):
	/// their pages, shortcuts and options forms, and the actions the site
	/// administrator finds for a user's component (siteadmin area). A plug-in's
	/// Config field follows the user's component it is given, its VSCConfig field
	/// the site's component that one belongs to.
	/// </summary>
	public abstract class VirtualServiceComponentUser : FrontendPlugin, IVirtualServiceComponentUser
	{
		private VirtualServiceComponentData m_VSCData;
		private VirtualServiceComponentUserData m_Data;

		internal override string Area
		{
			get { return "useradmin"; }
		}

		public VirtualServiceComponentData VirtualServiceComponentData
		{
			get { return m_VSCData; }
			set
			{
				m_VSCData = value;
				FillConfig("VSCConfig", value);
			}
		}

		public VirtualServiceComponentUserData VirtualServiceComponentUserData
		{
			get { return m_Data; }
			set
			{
				m_Data = value;
				FillConfig("Config", value);
			}
		}

		/// <summary>What the user is told about their component on their account summary; nothing unless the plug-in says.</summary>
		public virtual EndUserInformation[] EndUserInformation
		{
			get { return null; }
		}

		/// <summary>The actions for the site administrator on a user's component, relative to the plug-in's siteadmin folder.</summary>
		public virtual ShortcutLink[] ParentActions
		{
			get { return null; }
		}

		public ShortcutLink[] ParentActionURLs
		{
			get { return Resolve(ParentActions, "siteadmin"); }
		}
	}
}
