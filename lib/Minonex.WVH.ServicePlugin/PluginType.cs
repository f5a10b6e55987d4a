using System;

namespace Minonex.WVH.ServicePlugin
{
	/// <summary>
	/// The kind of plug-in or engine part an [Import] reaches, and the kind of a
	/// plug-in assembly's version entry. Spellings of one kind share its value.
	/// </summary>
	[Serializable]
	public enum PluginType
	{
		Service = 0,
		SVC = Service,
		Component = 1,
		COMPONENT = Component,
		ServiceMenu = 2,
		ComponentMenu = 3,
		ResellerComponent = 4,
		ResellerComponentMenu = 5,
		VirtualServiceComponent = 6,
		VSC = VirtualServiceComponent,
		VirtualServiceComponentInstance = 7,
		Trigger = 8,
		TRIGGER = Trigger,
		SYNCTASK = 9,
		BACKUP = 10,
		RESTORE = 11,
		ConfigManager = 12,
		CompManager = 13,
		PersistencyManager = 14,
		Class = 15,
		Function = 16,
		Request = 17,
		SvcInterfaceServiceComponent = 18,
		CALL_TYPE_IDENTITY = 19,
		Core = 20,
		Local = 21,
		Native = 22,
		IIS = 23,
		Backend = 24,
		OU = 25,
		CYORG = 26,
		CYSERVICE = 27,
		User = 28,
		Server = 29,
		Unique = 30
	}
}
