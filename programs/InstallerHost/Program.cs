// The installers' host (missing from the tree, where installutil or an MSI ran the installer classes):
// runs one installer class of the main library as installutil runs an installer assembly. The
// /name=value arguments become the installer's Context parameters (/scriptpath=..., /sqlserver=...),
// Install runs with a state dictionary, its child installers each with their own, then Commit, and
// the state is kept beside the library for /u (Uninstall); a failed Install is rolled back. Mono's
// System.Configuration.Install leaves out the base Installer's part (events, child installers) and
// misparses the command line, so the host does that part itself where the platform doesn't.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Configuration.Install;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Serialization.Formatters.Binary;

namespace Minonex.InstallerHost
{
	/// <summary>
	/// InstallerHost [/u] TypeName [argument ...] [/name=value ...]: installs (or uninstalls) with the installer
	/// class TypeName of the Minonex library (made with the arguments given); exits 0 when the installation completed, 1 when not.
	/// </summary>
	public class Program
	{
		// where Installer keeps the child installers' states in its own (as the platform names it)
		private const string NestedStates = "_reserved_nestedSavedStates";

		public static int Main(string[] args)
		{
			bool uninstall = false;
			string typeName = null;
			ArrayList options = new ArrayList();
			ArrayList arguments = new ArrayList();
			foreach (string arg in args)
			{
				string name = arg.TrimStart('/', '-').ToLower();
				if (name == "u" || name == "uninstall")
					uninstall = true;
				else if (arg.StartsWith("/") || arg.StartsWith("-"))
					options.Add(arg);
				else if (typeName == null)
					typeName = arg;
				else
					arguments.Add(arg);
			}
			if (typeName == null)
			{
				Console.Error.WriteLine("Usage: InstallerHost [/u] TypeName [constructor argument ...] [/name=value ...]");
				return 1;
			}

			// Windows gives every process the machine's name (the resource-manager step names its role after it)
			if (Environment.GetEnvironmentVariable("COMPUTERNAME") == null)
				Environment.SetEnvironmentVariable("COMPUTERNAME", Environment.MachineName.ToUpperInvariant());
			Assembly library = Assembly.Load("Minonex");
			Installer installer;
			try
			{
				installer = (Installer) Activator.CreateInstance(library.GetType(typeName, true), arguments.ToArray());
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("Cannot load the installer {0}: {1}", typeName, e.Message);
				return 1;
			}
			installer.Context = CreateContext((string[]) options.ToArray(typeof(string)));
			string statePath = Path.Combine(Path.GetDirectoryName(library.Location), typeName + ".InstallState");

			return uninstall ? Uninstall(installer, statePath) : Install(installer, statePath);
		}

		/// <summary>
		/// The exception with its causes: Mono's InstallException keeps its inner exception in a field of its own,
		/// which its ToString leaves out.
		/// </summary>
		private static string Describe(Exception e)
		{
			string text = e.ToString();
			FieldInfo inner = typeof(InstallException).GetField("innerException", BindingFlags.Instance | BindingFlags.NonPublic);
			for (Exception x = e; x is InstallException && x.InnerException == null && inner != null; )
			{
				x = (Exception) inner.GetValue(x);
				if (x == null)
					break;
				text += "\n ---> " + x;
			}
			return text;
		}

		#region Phases

		/// <summary>
		/// Install, then Commit and keep the state; or, when Install fails, Rollback.
		/// </summary>
		private static int Install(Installer installer, string statePath)
		{
			Console.WriteLine("Running a transacted installation of {0}.", installer.GetType().FullName);
			Console.WriteLine("Beginning the Install phase of the installation.");
			Hashtable state = new Hashtable();
			try
			{
				RunInstall(installer, state);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("An exception occurred during the Install phase.");
				Console.Error.WriteLine(Describe(e));
				Console.WriteLine("Beginning the Rollback phase of the installation.");
				try
				{
					RunRollback(installer, state);
					Console.WriteLine("The Rollback phase completed successfully.");
				}
				catch (Exception rollback)
				{
					Console.Error.WriteLine("An exception occurred during the Rollback phase.");
					Console.Error.WriteLine(Describe(rollback));
				}
				Console.Error.WriteLine("The installation failed, and the rollback has been performed.");
				return 1;
			}

			Console.WriteLine("The Install phase completed successfully, and the Commit phase is beginning.");
			try
			{
				RunCommit(installer, state);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("An exception occurred during the Commit phase.");
				Console.Error.WriteLine(Describe(e));
				return 1;
			}
			using (FileStream file = File.Create(statePath))
			{
				new BinaryFormatter().Serialize(file, state);
			}
			Console.WriteLine("The Commit phase completed successfully.");
			Console.WriteLine("The transacted install has completed.");
			return 0;
		}

		/// <summary>
		/// Uninstall with the state kept by the install (none if there is no such file); once
		/// uninstalled, that state is forgotten.
		/// </summary>
		private static int Uninstall(Installer installer, string statePath)
		{
			Console.WriteLine("The uninstall of {0} is beginning.", installer.GetType().FullName);
			IDictionary state = null;
			if (File.Exists(statePath))
			{
				using (FileStream file = File.OpenRead(statePath))
				{
					state = (IDictionary) new BinaryFormatter().Deserialize(file);
				}
			}
			try
			{
				RunUninstall(installer, state);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("An exception occurred while uninstalling.");
				Console.Error.WriteLine(Describe(e));
				return 1;
			}
			File.Delete(statePath);
			Console.WriteLine("The uninstall has completed.");
			return 0;
		}

		#endregion

		#region The base Installer's part

		/// <summary>
		/// True where the platform's Installer.Install raises the events and runs the child
		/// installers itself (the .NET Framework); false on Mono, whose Installer does nothing.
		/// </summary>
		private static readonly bool PlatformRunsChildren = ProbePlatform();

		private class Probe : Installer
		{
			public bool Ran;

			public override void Install(IDictionary stateSaver)
			{
				Ran = true;
			}
		}

		private static bool ProbePlatform()
		{
			Installer parent = new Installer();
			Probe child = new Probe();
			parent.Installers.Add(child);
			parent.Context = new InstallContext();
			parent.Install(new Hashtable());
			return child.Ran;
		}

		/// <summary>
		/// BeforeInstall, the installer's own Install, each child installer with a state of its own
		/// (kept in this state), AfterInstall.
		/// </summary>
		private static void RunInstall(Installer installer, IDictionary state)
		{
			if (PlatformRunsChildren)
			{
				installer.Install(state);
				return;
			}
			Raise(installer, "OnBeforeInstall", state);
			installer.Install(state);
			ArrayList states = new ArrayList();
			try
			{
				foreach (Installer child in installer.Installers)
				{
					child.Context = installer.Context;
					Hashtable childState = new Hashtable();
					states.Add(childState);
					RunInstall(child, childState);
				}
			}
			finally
			{
				state[NestedStates] = states.ToArray(typeof(IDictionary));
			}
			Raise(installer, "OnAfterInstall", state);
		}

		private static void RunCommit(Installer installer, IDictionary state)
		{
			if (PlatformRunsChildren)
			{
				installer.Commit(state);
				return;
			}
			Raise(installer, "OnCommitting", state);
			installer.Commit(state);
			IDictionary[] states = (IDictionary[]) state[NestedStates];
			for (int i = 0; i < installer.Installers.Count; i++)
			{
				installer.Installers[i].Context = installer.Context;
				RunCommit(installer.Installers[i], states[i]);
			}
			Raise(installer, "OnCommitted", state);
		}

		/// <summary>
		/// Undoes an install that failed: the children that were installed, last first, each with
		/// its state; the other steps go on when one fails, and the last failure is thrown.
		/// </summary>
		private static void RunRollback(Installer installer, IDictionary state)
		{
			if (PlatformRunsChildren)
			{
				installer.Rollback(state);
				return;
			}
			Exception failure = null;
			Raise(installer, "OnBeforeRollback", state);
			installer.Rollback(state);
			IDictionary[] states = (IDictionary[]) state[NestedStates];
			for (int i = installer.Installers.Count - 1; i >= 0; i--)
			{
				if (states == null || i >= states.Length)
					continue;
				installer.Installers[i].Context = installer.Context;
				try
				{
					RunRollback(installer.Installers[i], states[i]);
				}
				catch (Exception e)
				{
					Console.Error.WriteLine("An exception occurred during the Rollback of {0}: {1}", installer.Installers[i], e.Message);
					failure = e;
				}
			}
			Raise(installer, "OnAfterRollback", state);
			if (failure != null)
				throw failure;
		}

		/// <summary>
		/// Uninstalls the installer and its children, last first, each with its state (null when
		/// none was kept); the other steps go on when one fails, and the last failure is thrown.
		/// </summary>
		private static void RunUninstall(Installer installer, IDictionary state)
		{
			if (PlatformRunsChildren)
			{
				installer.Uninstall(state);
				return;
			}
			Exception failure = null;
			try
			{
				Raise(installer, "OnBeforeUninstall", state);
				installer.Uninstall(state);
			}
			catch (Exception e)
			{
				failure = e;
			}
			IDictionary[] states = state == null ? null : (IDictionary[]) state[NestedStates];
			for (int i = installer.Installers.Count - 1; i >= 0; i--)
			{
				installer.Installers[i].Context = installer.Context;
				try
				{
					RunUninstall(installer.Installers[i], states == null ? null : states[i]);
				}
				catch (Exception e)
				{
					Console.Error.WriteLine("An exception occurred while uninstalling {0}: {1}", installer.Installers[i], e.Message);
					failure = e;
				}
			}
			Raise(installer, "OnAfterUninstall", state);
			if (failure != null)
				throw failure;
		}

		/// <summary>
		/// Calls one of Installer's protected On* methods, which raise its events.
		/// </summary>
		private static void Raise(Installer installer, string method, IDictionary state)
		{
			MethodInfo raise = typeof(Installer).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic);
			try
			{
				raise.Invoke(installer, new object[] { state });
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}

		#endregion

		#region Command line

		/// <summary>
		/// The context of an installutil command line: each /name=value (or -name=value) is a
		/// parameter, a bare /name one whose value is ""; messages go to the console unless
		/// /LogToConsole=false.
		/// </summary>
		private static InstallContext CreateContext(string[] options)
		{
			StringDictionary parameters = new StringDictionary();
			foreach (string option in options)
			{
				string text = option.Substring(1);
				int equals = text.IndexOf('=');
				if (equals < 0)
					parameters[text] = "";
				else
					parameters[text.Substring(0, equals)] = text.Substring(equals + 1);
			}
			string console = parameters["LogToConsole"];
			bool toConsole = console == null || console == "" || console.ToLower() == "true"
				|| console.ToLower() == "yes" || console == "1";

			// Mono's InstallContext decides on console logging when made, from its own parse
			InstallContext context = new InstallContext(null, new string[] { "LogToConsole=" + (toConsole ? "true" : "false") });
			context.Parameters.Clear();
			foreach (DictionaryEntry entry in parameters)
				context.Parameters[(string) entry.Key] = (string) entry.Value;
			return context;
		}

		#endregion
	}
}
