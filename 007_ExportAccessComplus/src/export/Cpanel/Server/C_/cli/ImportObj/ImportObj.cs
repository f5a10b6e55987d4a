using System;

namespace Minonex.WinPro.CLI
{
    using System;
    /**************************************************************************
    ** Class: ImportObject
    **
    **************************************************************************/
    class ImportObject
    {
        [STAThread]
        static int Main(string[] args)
        {
            // check if there are at least 4 args , if not show usage
            if (args.Length < 4)
            {
                LocalLog.Log(Usage.OperationImportUsage());
                return 1;
            }

            // create a Operation of type Import
            OperationImport importOp = new OperationImport();

            try
            {
                // perfrom  Import operation
                importOp.PerformOperation(args);
                return 0; 
            }
            catch (UsageException)
            {
                LocalLog.Log(Usage.OperationImportUsage());
                return 1;
            }
            catch
            {
                return 1; 
            }
        }
    }
}
