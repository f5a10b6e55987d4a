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
		Uninstall
	}
}
