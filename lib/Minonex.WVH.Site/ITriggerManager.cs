using System;

namespace Minonex.WVH.Site
{
	/// <summary>
	/// The engine's event hub, handed to Service.RegisterListeners: subscribe adds
	/// a handler, under a name unique among the event's handlers, to an event.
	/// </summary>
	public interface ITriggerManager
	{
		void subscribe(TriggerEvent evt, string name, TriggerDelegate handler);
	}
}
