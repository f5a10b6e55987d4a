using System;

namespace LanmeFen.UI.FormTable
{
	/// <summary>
	/// How a CustomControlRow lays out its controls: KeyedStacked puts them under the
	/// row's key, across all the columns of the form table.
	/// </summary>
	public enum CustomControlRowMode
	{
		KeyedStacked
	}
}
