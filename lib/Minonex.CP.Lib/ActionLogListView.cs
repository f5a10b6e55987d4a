using System;

namespace Minonex.CP.Lib
{
	/// <summary>
	/// Whose action log a list shows: the whole ISP's or one site's.
	/// </summary>
	public enum ActionLogListView
	{
		ISPView,
		SiteView
	}
}
