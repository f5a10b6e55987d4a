using System;

namespace Minonex.WVH.ServiceFrontendPlugin
{
	/// <summary>
	/// The actions that the administrator above an object (the ISP on a site's
	/// component, the site admin on a user's) finds for it, as addresses in that
	/// administrator's area.
	/// </summary>
	public interface IParentActions
	{
		ShortcutLink[] ParentActionURLs { get; }
	}
}
