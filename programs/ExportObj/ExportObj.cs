using System;

namespace Minonex.WinPro.CLI
{
	/// <summary>
	/// ExportObj.exe: exports the orgs the XML lists to their export folders.
	/// </summary>
	class ExportObject
	{
		[STAThread]
		static int Main(string[] args)
		{
			if (args.Length < 4)
			{
				LocalLog.Log(Usage.OperationExportUsage());
				return 1;
			}

			OperationExport exportOp = new OperationExport();

			try
			{
				exportOp.PerformOperation(args);
				return 0;
			}
			catch (UsageException)
			{
				LocalLog.Log(Usage.OperationExportUsage());
				return 1;
			}
			catch
			{
				return 1;
			}
		}
	}
}
