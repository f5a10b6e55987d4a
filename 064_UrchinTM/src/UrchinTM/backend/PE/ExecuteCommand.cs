using System;
using System.Diagnostics;

namespace Minonex.Services.Urchin
{
	public class ExecuteCommand
	{
		public static int Execute(string command, string args, out string stdout, out string stderr)
		{ 
			int lExitCode=0;
			try
			{
				Process pexec = new Process();
	
				pexec.StartInfo.FileName = command;
				pexec.StartInfo.UseShellExecute = false;
				pexec.StartInfo.RedirectStandardOutput = true;
				pexec.StartInfo.RedirectStandardError = true;
				pexec.StartInfo.Arguments = args;
				pexec.Start();
				pexec.WaitForExit();
				
				stdout = pexec.StandardOutput.ReadToEnd().Trim();
				stderr = pexec.StandardError.ReadToEnd().Trim();
				lExitCode = pexec.ExitCode;
				pexec.Close();
			}
			catch (Exception e)
			{
				lExitCode = -99; 
				stdout = e.Message.ToString();
				stderr = e.Message.ToString();
			}

			return lExitCode;
		}

		public static int MultiLineExecute(string command, string args, ref string[] stdout, out string stderr)
		{ 
			int lExitCode=0;
			int i=0;

			try
			{
				Process pexec = new Process();
	
				pexec.StartInfo.FileName = command;
				pexec.StartInfo.UseShellExecute = false;
				pexec.StartInfo.RedirectStandardOutput = true;
				pexec.StartInfo.RedirectStandardError = true;
				pexec.StartInfo.Arguments = args;
				pexec.Start();
				pexec.WaitForExit();
				
				// Might wish to implement paging instead of overflowing.
				while(pexec.StandardOutput.Peek()>-1)
				{
					stdout[i++] = pexec.StandardOutput.ReadLine().Trim();
				}
				stderr = pexec.StandardError.ReadToEnd().Trim();
				lExitCode = pexec.ExitCode;
				pexec.Close();
				
			}
			catch (Exception e)
			{
				lExitCode = -99; 
				stdout[0] = e.Message.ToString();
				stderr = e.Message.ToString();
				return lExitCode;
			}

			return lExitCode;
		}
	}
}
