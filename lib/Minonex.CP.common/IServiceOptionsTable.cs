using System;
using System.Collections;
using System.Web.UI.WebControls;
using LanmeFen.WVH;
using Minonex.WVH;

namespace Minonex.CP.common
{
	/// <summary>
	/// A table of a service's options and its components' options (GenericServiceOptionsTable and its kinds),
	/// as the service configuration wizard pages hold it: they make it, give it the forms' creators, load it
	/// from the plan or the service and read the edited configuration back.
	/// </summary>
	public interface IServiceOptionsTable
	{
		bool HasButtons { get; set; }
		ServiceOptionsFormCreator ServiceFormCreator { get; set; }
		ServiceComponentOptionsFormCreator ServiceComponentFormCreator { get; set; }
		void SetServiceConfig(EDictionary config);
		EDictionary GetServiceConfig();
		void SetServiceComponentConfig(ComponentData data);
		IDictionary GetServiceComponentConfigs();
	}
}
