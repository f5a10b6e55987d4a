using System;

namespace Minonex.WVH
{
	/// <summary>
	/// No plug-in serves the named service or component on this control panel.
	/// </summary>
	[Serializable]
	public class PluginMissingException : SDPException
	{
		public PluginMissingException(string name) : base("The plug-in for {0} is not installed", "", name)
		{
		}
	}
}
