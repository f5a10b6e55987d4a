using System;

namespace Minonex.WVH.ServiceFrontendPlugin
{
	/// <summary>
	/// A front-end plug-in's pages as the control panel links to them: its icon,
	/// overview and edit pages and shortcuts, as addresses on this control panel.
	/// </summary>
	public interface IPageNavigation
	{
		string IconURL { get; }
		string OverviewPageURL { get; }
		string EditPageURL { get; }
		ShortcutLink[] ShortcutURLs { get; }
	}
}
