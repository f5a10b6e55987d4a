using System;

namespace Minonex.WVH.Site
{
	/// <summary>
	/// What a trigger handler hands back to the engine about the event it handled.
	/// </summary>
	[Serializable]
	public class TriggerResponse
	{
	}
}
