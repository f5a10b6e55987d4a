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
		Button,
		CommandLink,
		Confirm,
		DELETE,
		DETAIL,
		DIVE_IN = DiveIn,
		Delete = DELETE,
		Detail = DETAIL,
		Details,
		Diveto,
		EDIT = Edit,
		EditPopup,
		FLIP_STATUS,
		Link,
		Modify,
		OTHER,
		Other = OTHER,
		PREVIEW,
		REMOVE = Remove,
		RemoveItem,
		SCRIPTSIMPLE,
		SingleState,
		SysCommand,
		ToolTip,
		UsageReport,
		User,
		UserStatus,
		VIEW,
		View = VIEW,
		delete = DELETE,
		dive,
		diveIn = DiveIn,
		edit = Edit
	}
}
