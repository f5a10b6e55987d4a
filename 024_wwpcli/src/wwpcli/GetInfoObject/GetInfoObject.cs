/*
 * Command-line entry point for getinfo: it requires at least four arguments, runs OperationGetinfo
 * on them, and turns the outcome into a HandlerExitCode process exit code.
 */
namespace Minonex.WinPro.CLI
{
	using System;

internal class GetInfoObject
	{
		[STAThread]
			static int Main(string[] args)
		{

			if (args.Length < 4) {
				LocalLog.Log(Usage.OperationGetinfoUsage());
				return (int)HandlerExitCode.InvalidArgument;
			}

			OperationGetinfo getinfo = new OperationGetinfo();
			try {
				getinfo.PerformOperation(args);
				return (int)HandlerExitCode.Success;
			}
			catch (UsageException) {
				LocalLog.Log(Usage.OperationGetinfoUsage());
				return (int)HandlerExitCode.InvalidArgument;
			}
			catch {
				return (int)HandlerExitCode.InvalidArgument;
			}
		}
	}
}
