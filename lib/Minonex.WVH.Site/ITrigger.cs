using System;

namespace Minonex.WVH.Site
{
	/// <summary>
	/// A named handler of an engine event; EventSync runs while the engine waits.
	/// </summary>
	public interface ITrigger
	{
		string Name
		{
			get;
		}

		void EventSync(object source, TriggerEventArgs args, TriggerResponse response);
	}
}
