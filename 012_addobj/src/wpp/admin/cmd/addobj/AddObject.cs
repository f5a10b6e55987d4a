/*
 * Command-line entry point that checks for at least four arguments, hands them to OperationAdd,
 * and turns the outcome into an exit code.
 */
using System;

namespace Minonex.WinPro.CLI
{
	class AddObject
	{
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static int Main(string[] args)
		{
			if( args.Length < 4 )
			{
				Console.WriteLine( Usage.OperationAddUsage() );
				return 1;
			}

			OperationAdd operationAdd = new OperationAdd();

			try
			{
	
				operationAdd.PerformOperation( args );

				return 0;

			}
			catch( UsageException )
			{
				Console.WriteLine( Usage.OperationAddUsage() );

				return 1;

			}

			catch
			{
				// Any other exception exits with 1 without printing anything.
				return 1;
			}
		}
	}
}
