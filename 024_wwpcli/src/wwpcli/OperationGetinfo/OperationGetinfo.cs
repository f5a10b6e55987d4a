namespace Minonex.WinPro.CLI
{
	using MinonexLogger;
	using LOG = MinonexLogger.Log;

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
