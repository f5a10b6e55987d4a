/*
 * Getinfo operation: its per-object step logs entry, then passes XMLData to
 * ObjectInstance.GetInfo.
 */
namespace Minonex.WinPro.CLI
{

public class OperationGetinfo: Operation
	{
	public OperationGetinfo()
		{
			}
		protected override void PerformOperationOnObject()
		{
LocalLog.Log("Inside GetinfoObj PerformOperationOnObject");
			ObjectInstance.GetInfo(XMLData);
		}
	}
}
