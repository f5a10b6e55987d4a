using System;

namespace Minonex.WinPro.CLI
{
	/// <summary>
	/// UpdateObj.exe: changes an org, reseller, user or template as the XML says.
	/// </summary>
	class UpdateObject
	{
		[STAThread]
		static int Main(string[] args)
		{
			if (args.Length < 4)
			{
				LocalLog.Log(Usage.OperationUpdateUsage());
				return 1;
			}

			OperationUpdate updateOp = new OperationUpdate();

			try
			{
				updateOp.PerformOperation(args);
				return 0;
			}
			catch (UsageException)
			{
				LocalLog.Log(Usage.OperationUpdateUsage());
				return 1;
			}
			catch
			{
				return 1;
			}
		}
	}
}
