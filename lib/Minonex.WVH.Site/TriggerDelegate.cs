using System;

namespace Minonex.WVH.Site
{
	/// <summary>
	/// A handler of an engine event (an ITrigger's EventSync).
	/// </summary>
	public delegate void TriggerDelegate(object source, TriggerEventArgs args, TriggerResponse response);
}
