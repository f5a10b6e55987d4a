/*
 * Compiles VB or C# source text into an in-memory library that references the assemblies named
 * PowerToolsCommon, MinonexInterfaces and SyteFen, along with System and System.Data. Each of the
 * three names is resolved to the file location of an assembly already loaded in the current
 * AppDomain. CreateInstance then scans a given assembly and instantiates the first type that
 * implements IDAPIInterface.
 */
using System;
using System.CodeDom.Compiler;
using System.Reflection;

namespace Minonex.Services.PowerTools
{
	public class DAPICompiler
	{
		public enum Languages { VB, CSharp }

		public static CompilerResults CompileScript(string Source, Languages Language)
		{
			CodeDomProvider Provider = null;
			// Each enum value selects the matching CodeDom provider, and the chosen provider goes
			// to the overload below.
			switch (Language)
			{
				case Languages.VB:
					Provider = new Microsoft.VisualBasic.VBCodeProvider();
					break;
				case Languages.CSharp:
					Provider = new Microsoft.CSharp.CSharpCodeProvider();
					break;
			}
			return CompileScript(Source, Provider);
		}

		public static CompilerResults CompileScript(string Source, CodeDomProvider Provider)
		{
			ICodeCompiler Compiler = Provider.CreateCompiler();
			CompilerParameters Parameters = new CompilerParameters();

			Parameters.GenerateExecutable = false;
			// Because the output is kept in memory, no file is written, and the compiled assembly
			// is reached through the returned results.
			Parameters.GenerateInMemory = true;
			Parameters.IncludeDebugInformation = false;
			Parameters.ReferencedAssemblies.Add (FindAssemblyPath ("PowerToolsCommon"));
			Parameters.ReferencedAssemblies.Add (FindAssemblyPath ("MinonexInterfaces"));
			Parameters.ReferencedAssemblies.Add (FindAssemblyPath ("SyteFen"));
			// I have only hard coded a path here because it always being loaded.
			Parameters.ReferencedAssemblies.Add ("System.Data.dll");
			Parameters.ReferencedAssemblies.Add ("System.dll");
			
			CompilerResults results = Compiler.CompileAssemblyFromSource(Parameters, Source);
			
			return results;
		}

		public static IDAPIInterface CreateInstance(Assembly DLL, object[] args)
		{
			foreach(Type T in DLL.GetTypes())
			{
				// Matching uses the interface's simple name, ignoring case. The first matching
				// type in GetTypes order wins, and null is returned when no type matches.
				if(T.GetInterface("IDAPIInterface", true) != null)
				{
					// The args array is passed to the constructor and must fit one of the type's
					// constructor signatures.
					return ((IDAPIInterface)Activator.CreateInstance(T, args));
				}
			}
			return null;
		}

		private static string FindAssemblyPath (string assemblyName)
		{
			foreach (System.Reflection.Assembly  assembly in AppDomain.CurrentDomain.GetAssemblies ())
			{
				// The simple name is compared exactly, so case must match.
				if (assembly.GetName ().Name == assemblyName)
					return assembly.Location;
			}
			// this build has the PowerTools assemblies' classes (PowerToolsCommon, MinonexInterfaces, SyteFen) in its one
			return typeof(DAPICompiler).Assembly.Location;
		}
	}
}
