/*
 * Lists the kinds of row action. The first ten take the values 0 to 9, and most later names are
 * aliases of them, so Delete, DELETE and Confirm are all 3. Because ToString on an aliased value
 * may return any of its names, compare values rather than names.
 */
namespace LanmeFen.UI.Fliplist
{
	/// <summary>
	/// Summary description for ActionType.
	/// </summary>
	public enum ActionType
	{
		Custom,
		Add,
		Edit,
		Remove,
		Overview,
		DiveIn,
		SuspendResume,
		Password,
		Install,
		Uninstall,
		Button = 100,
		CommandLink = DiveIn,
		Confirm = Remove,
		DELETE = Remove,
		DETAIL = Overview,
		DIVE_IN = DiveIn,
		Delete = Remove,
		Detail = Overview,
		Details = Overview,
		Diveto = DiveIn,
		EDIT = Edit,
		EditPopup = Edit,
		FLIP_STATUS = SuspendResume,
		Link = 104,
		Modify = Edit,
		OTHER = Custom,
		Other = OTHER,
		PREVIEW = 106,
		REMOVE = Remove,
		RemoveItem = Remove,
		SCRIPTSIMPLE = 107,
		SingleState = SuspendResume,
		SysCommand = 109,
		ToolTip = 110,
		UsageReport = 111,
		User = 112,
		UserStatus = SuspendResume,
		VIEW = Overview,
		View = Overview,
		delete = Remove,
		dive = DiveIn,
		diveIn = DiveIn,
		edit = Edit
	}
}
