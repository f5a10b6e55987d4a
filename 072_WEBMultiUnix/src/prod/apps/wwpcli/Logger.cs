/*
 * Writes timestamped console lines, with Info, Warning and Error adding a label and exception
 * message; all output is suppressed while Operation.QuietMode is set.
 */
#region using
using System;
#endregion

namespace Minonex.WinPro.CLI
{
	public class LocalLog
	{
		public static void Log(string message)
		{
			if(!Operation.QuietMode)
				Console.WriteLine("{0} : {1}", DateTime.Now, message);
		}

		public static void Info(string message)
		{
			Log("Info: " + message);
		}

		public static void Warning(string message, Exception e)
		{
			Log("Warning: " + message + " : " + e.Message);
		}

		public static void Error(string message)
		{
			Log("Error: " + message);
		}

		public static void Error(string message, Exception e)
		{
			Log("Error: " + message + " : " + e.Message);
		}
	}
}
