using System;
using System.Diagnostics;
using System.Security.Cryptography;
using System.Text;

namespace LanmeFen.Backend
{
	/// <summary>
	/// Backend helpers: running a program and taking its output, and the reversible
	/// encryption of stored secrets (users' passwords are kept as
	/// SimpleEncrypt(password, USERPWD_KEY) in "User".EPassword).
	/// </summary>
	public class Util
	{
		public const string USERPWD_KEY = "Minonex.User.EPassword";

		/// <summary>
		/// Runs a program and returns what it wrote on its standard output; throws
		/// when it exits with a non-zero code or outlasts the timeout (milliseconds,
		/// 0 for none).
		/// </summary>
		public static string Run(string program, string arguments, int timeout)
		{
			return Run(program, arguments, null, null, timeout);
		}

		/// <summary>
		/// As Run(program, arguments, timeout), writing input (if not null) to the
		/// program's standard input and starting it in workingDir (if not null).
		/// </summary>
		public static string Run(string program, string arguments, string input, string workingDir, int timeout)
		{
			ProcessStartInfo info = new ProcessStartInfo(program, arguments);
			info.UseShellExecute = false;
			info.CreateNoWindow = true;
			info.RedirectStandardOutput = true;
			info.RedirectStandardError = true;
			info.RedirectStandardInput = input != null;
			if (workingDir != null)
				info.WorkingDirectory = workingDir;

			OutputCollector output = new OutputCollector();
			OutputCollector error = new OutputCollector();
			Process process = new Process();
			process.StartInfo = info;
			process.OutputDataReceived += new DataReceivedEventHandler(output.Add);
			process.ErrorDataReceived += new DataReceivedEventHandler(error.Add);
			process.Start();
			process.BeginOutputReadLine();
			process.BeginErrorReadLine();
			try
			{
				if (input != null)
				{
					process.StandardInput.Write(input);
					process.StandardInput.Close();
				}
				if (timeout > 0 && !process.WaitForExit(timeout))
				{
					process.Kill();
					throw new Exception(String.Format("{0} did not finish within {1} ms", program, timeout));
				}
				process.WaitForExit();
				if (process.ExitCode != 0)
					throw new Exception(String.Format("{0} exited with code {1}: {2}", program, process.ExitCode, error.Text));
				return output.Text;
			}
			finally
			{
				process.Close();
			}
		}

		public static string SimpleEncrypt(string text, string key)
		{
			byte[] plain = Encoding.UTF8.GetBytes(text);
			ICryptoTransform encryptor = CreateCipher(key).CreateEncryptor();
			return Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
		}

		public static string SimpleDecrypt(string text, string key)
		{
			byte[] cipher = Convert.FromBase64String(text);
			ICryptoTransform decryptor = CreateCipher(key).CreateDecryptor();
			return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length));
		}

		/// <summary>
		/// Triple DES keyed by the MD5 hash of the key text. ECB, so that the same
		/// text always encrypts the same way and a typed password can be checked
		/// against the stored one.
		/// </summary>
		private static TripleDES CreateCipher(string key)
		{
			TripleDES des = TripleDES.Create();
			des.Key = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(key));
			des.Mode = CipherMode.ECB;
			des.Padding = PaddingMode.PKCS7;
			return des;
		}

		/// <summary>
		/// Gathers the lines a process writes on one of its streams.
		/// </summary>
		private class OutputCollector
		{
			private StringBuilder m_text = new StringBuilder();

			public void Add(object sender, DataReceivedEventArgs e)
			{
				if (e.Data == null)
					return;
				lock (m_text)
					m_text.Append(e.Data).Append('\n');
			}

			public string Text
			{
				get
				{
					lock (m_text)
						return m_text.ToString();
				}
			}
		}
	}
}
