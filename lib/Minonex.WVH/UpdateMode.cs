using System;

namespace Minonex.WVH
{
	/// <summary>
	/// How a back-end [SvcMethod] may be called and what the engine does around the call.
	/// </summary>
	[Serializable, Flags]
	public enum UpdateMode
	{
		None = 0,
		Immed = 1 << 0,
		Immediate = Immed,
		Create = 1 << 1,
		IfChanged = 1 << 2,
		Recursive = 1 << 3,
		READ_ONLY = 1 << 4,
		ReadOnly = READ_ONLY,
		Reader = 1 << 5,
		ONLINE = 1 << 6,
		SYSTEM = 1 << 7,
		AnyService = 1 << 8,
		Periodic = 1 << 9,
		Rollback = 1 << 10,
		SITE_PROPERTIES = 1 << 11,
		UM_GENERIC = 1 << 12
	}
}
