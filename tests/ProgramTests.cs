using System.Diagnostics;
using System.IO;
using Xunit;

namespace Minonex.Tests
{
	// The programs/ exes are started the way a user starts them: under mono, with arguments.
	public class ProgramTests
	{
		/// <summary>
		/// Walks up from the test assembly's folder to the first folder that holds Minonex.csproj.
		/// If no folder above has it, the walk reaches the root, the parent becomes null and
		/// Path.Combine throws.
		/// </summary>
		internal static string Root
		{
			get
			{
				string dir = Path.GetDirectoryName(typeof(ProgramTests).Assembly.Location);
				while (!File.Exists(Path.Combine(dir, "Minonex.csproj")))
					dir = Path.GetDirectoryName(dir);
				return dir;
			}
		}

		/// <summary>The installation's folder the seed names (MINONEX_WVH, else run/wvh of the checkout).</summary>
		internal static string Wvh
		{
			get
			{
				string wvh = System.Environment.GetEnvironmentVariable("MINONEX_WVH");
				// An empty MINONEX_WVH counts as unset and falls back to the checkout's folder.
				return wvh != null && wvh != "" ? wvh : Path.Combine(Root, "run/wvh");
			}
		}

		internal static int ExitCode;

		/// <summary>
		/// Runs the program's Debug net48 build under mono and returns its standard output and
		/// standard error, in that order. The exit code is left in the static ExitCode for the
		/// caller to read right after.
		/// </summary>
		internal static string[] Run(string program, string args)
		{
			string exe = Path.Combine(Root, "programs", program, "bin", "Debug", "net48", program + ".exe");
			ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + exe + "\" " + args);
			info.UseShellExecute = false;
			info.RedirectStandardOutput = true;
			info.RedirectStandardError = true;
			using (Process p = Process.Start(info))
			{
				string output = p.StandardOutput.ReadToEnd();
				string error = p.StandardError.ReadToEnd();
				// Both streams are read to their end before WaitForExit, so the test does not wait
				// on a child that is blocked writing to a full output pipe.
				p.WaitForExit();
				ExitCode = p.ExitCode;
				return new string[] { output, error };
			}
		}

		[Fact]
		public void IgniteUtilShowsItsUsage()
		{
			string[] result = Run("IgniteUtil", "/help");

			Assert.Contains("/install", result[0]);
			Assert.Equal("", result[1]);
		}

		[Fact]
		public void IgniteUtilRefusesAnUnknownArgumentAndAMissingValue()
		{
			Assert.Contains("Error running IgniteUtil: Invalid argument", Run("IgniteUtil", "/bogus")[1]);
			Assert.Contains("Error running IgniteUtil: Missing an argument", Run("IgniteUtil", "/i")[1]);
		}

		[Fact]
		public void ProvEngineStatusFailsAsThePlatformDoesWithoutCom()
		{
			string[] result = Run("ProvEngineStatus", "");

			Assert.NotEqual(0, ExitCode);
			// The failure may be written to either stream, so both are searched.
			Assert.Contains("BindToMoniker", result[1] + result[0]);
		}

		// The installer's registrar makes the reverse zone of the server's network (its address's first three
		// numbers) on the DNS server with the server's PTR record in it, which the DNS plug-in lists.
		[Fact]
		public void ReverseDnsRegistrarMakesTheServersReverseZoneAndPointer()
		{
			string[] result = Run("ReverseDnsRegistrar", "");

			Assert.Equal(0, ExitCode);
			Assert.Equal("", result[1]);
			Minonex.WVH.ServiceComponentInstanceData data = new Minonex.WVH.ServiceComponentInstanceData();
			data.ServerName = "localhost";
			Minonex.Services.DNS.Backend.DNSServiceComponentInstance dns = new Minonex.Services.DNS.Backend.DNSServiceComponentInstance(data);
			string[] records = dns.GetAllDNSRecords("0.0.127.in-addr.arpa");
			Assert.Single(records);
			Assert.StartsWith("1.0.0.127.in-addr.arpa|PTR|", records[0]);
			// The zone is removed so that a later run starts without it and finds a single record
			// again.
			dns.DeleteZone("0.0.127.in-addr.arpa");
		}
	}
}
