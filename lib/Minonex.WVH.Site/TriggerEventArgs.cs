using System;

namespace Minonex.WVH.Site
{
	/// <summary>
	/// What the engine passes to a trigger handler about the event that fired.
	/// </summary>
	[Serializable]
	public class TriggerEventArgs : EventArgs
	{
	}
}
