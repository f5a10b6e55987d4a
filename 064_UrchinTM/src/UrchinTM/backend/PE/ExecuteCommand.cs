/*
 * Runs an external program and returns its exit code with trimmed standard output and error, as
 * one string or as lines filling a caller-supplied array. Standard error is read asynchronously
 * while standard output drains, then the process is awaited.
 */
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
				// Reading error on its own task stops the child from blocking on a full error pipe
				// while output is read.
				System.Threading.Tasks.Task<string> errTask = pexec.StandardError.ReadToEndAsync();
				
				stdout = pexec.StandardOutput.ReadToEnd().Trim();
				pexec.WaitForExit();
				stderr = errTask.Result.Trim();
				lExitCode = pexec.ExitCode;
				pexec.Close();
			}
			catch (Exception e)
			{
				// -99 marks a failure such as an unstartable program; both outputs get the
				// exception message.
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
				System.Threading.Tasks.Task<string> errTask = pexec.StandardError.ReadToEndAsync();
				
				// Might wish to implement paging instead of overflowing.
				string line;
				// Lines fill slots from index 0, so the array needs room for every output line.
				while((line = pexec.StandardOutput.ReadLine()) != null)
				{
					stdout[i++] = line.Trim();
				}
				pexec.WaitForExit();
				stderr = errTask.Result.Trim();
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
