/*
 * Locates installed power tools and runs operations on them by compiling each tool's own script.
 * The tool list is rebuilt from the registry on every access: each tool entry gives a name and
 * version, which point to a dsp2.xml descriptor under the archive root. Public operations look up
 * a tool by key, compile its dapi.cs at run time, create the script object and call one
 * IDAPIInterface method. Export and Import first deserialize the stored instance configuration the
 * script is built with.
 */
using System;
using System.Collections;
using System.CodeDom.Compiler;
using System.IO;
using System.Web;

using Minonex;
using Minonex.WVH;
using LanmeFen.WVH;
using LanmeFen.Backend;
using Microsoft.Win32;

namespace Minonex.Services.PowerTools
{
	/// <summary>
	/// Deriving from MarshalByRefObject lets callers in another application domain use an instance
	/// by reference.
	/// </summary>
	public class PTManager : MarshalByRefObject
	{
		static public string archiveRootPath = null;		
		static Hashtable _PowerToolListCache = null;
		
		public PTManager()
		{			
		}
		
		internal static string POWERTOOLROOT
		{
			get {
				// Read from the registry once and kept in the static field; a null result is read
				// again on the next access.
				if (archiveRootPath == null)
				{
					archiveRootPath = RegistryManager.GetValue( Registry.LocalMachine, Constants.SVCCOMPKEY + "\\powertools\\backend",  "archivePath");
				}
				return archiveRootPath;
			}
		}
		
		public PowerToolXMLData[] GetPowerToolsList()
		{
			// Copy list!
			PowerToolXMLData[] programs = new PowerToolXMLData[PowerToolListCache.Values.Count];
			
			// Copy values from cache into array.
			PowerToolListCache.Values.CopyTo(programs, 0);
			// A fresh array, so callers can change it without touching the table; its order
			// follows the Hashtable and is unspecified.
			return programs;
		}	
	
    
		public PowerToolXMLData GetPowerToolData(PowerToolKey key)
		{
			// Linear search using four-field key equality; since the list is rebuilt per call,
			// each lookup rereads the registry and descriptors.
			foreach(PowerToolXMLData t in GetPowerToolsList())
				if (t.Key == key)
					return t;
			// No match gives null, which GetScript then dereferences when building the script
			// path.
			return null;
		}
    
    
		public void Install( PowerToolKey key, SiteInfo siteInfo, IDictionary instance_conf )
		{
			PowerToolXMLData data = GetPowerToolData(key);
			IDAPIInterface script = GetScript(data, siteInfo, instance_conf);
			script.Install();
		}
    
		public void Edit( PowerToolKey key, SiteInfo siteInfo, IDictionary instance_conf )
		{
			PowerToolXMLData data = GetPowerToolData(key);
			IDAPIInterface script = GetScript(data, siteInfo, instance_conf);
			script.Reconfigure();
		}
    
		public void Uninstall( PowerToolKey key, SiteInfo siteInfo, IDictionary instance_conf )
		{
			PowerToolXMLData data = GetPowerToolData(key);
			IDAPIInterface script = GetScript(data, siteInfo, instance_conf);
			script.Remove();
		}
    
		public IDictionary GetInstanceConfiguration( PowerToolKey key, SiteInfo siteInfo )
		{
			PowerToolXMLData data = GetPowerToolData(key);
			IDAPIInterface script = GetScript(data, siteInfo, null);
			return script.GetInstanceConfiguration();
		}
    
		public IDictionary GetInstance( PowerToolKey key, SiteInfo siteInfo )
		{
			PowerToolXMLData data = GetPowerToolData(key);
			IDAPIInterface script = GetScript(data, siteInfo, null);
			return script.GetInstance();
		}
		
		public IDictionary GetInstances(SiteInfo siteInfo){
			PowerToolXMLData[] programs = GetPowerToolsList();
			Hashtable tools = new Hashtable();
			foreach (PowerToolXMLData tool in programs){
				IDAPIInterface script = GetScript(tool,siteInfo,null);
				// Keyed by tool name; Hashtable.Add throws if two tools share a name. Every tool's
				// script is compiled here.
				tools.Add(tool.Name,script.GetInstance());
			}
			return tools;
		}
    	
		public void Export( string datafolderpath ,PowerToolInstanceData ptidata , PowerToolKey key , SiteInfo siteInfo )
		{
			// If the stored data does not deserialize to a dictionary, the as cast yields null and
			// GetScript uses the two-argument constructor.
			IDictionary instance_conf = MinonexFormatter.Deserialize(ptidata.InstanceData) as IDictionary;
			PowerToolXMLData data = GetPowerToolData(key);
			IDAPIInterface script = GetScript(data, siteInfo, instance_conf);
			script.Export(datafolderpath);
		}
		
		
		public void Import( string datafolderpath ,PowerToolInstanceData ptidata , PowerToolKey key , SiteInfo siteInfo )
		{
			IDictionary instance_conf = MinonexFormatter.Deserialize(ptidata.InstanceData) as IDictionary;
			PowerToolXMLData data = GetPowerToolData(key);
			IDAPIInterface script = GetScript(data, siteInfo, instance_conf);
			script.Import(datafolderpath);
		}
    
    
		private static IDAPIInterface GetScript(PowerToolXMLData ptdata, SiteInfo siteInfo, IDictionary instance_conf)
		{
			string dapicode = LoadDapiScript(ptdata);
      
			// Compiled afresh on every call; nothing here keeps the resulting assembly.
			CompilerResults compilerResults = DAPICompiler.CompileScript( dapicode, DAPICompiler.Languages.CSharp );

			if (compilerResults.Errors.Count == 0)
			{
				// Queries pass no configuration and get the two-argument constructor; operations
				// that change the instance pass it as a third argument.
				if (instance_conf == null)
					return DAPICompiler.CreateInstance( compilerResults.CompiledAssembly, new object[] { siteInfo, ptdata });
				else
					return DAPICompiler.CreateInstance( compilerResults.CompiledAssembly, new object[] { siteInfo, ptdata, instance_conf });
			}
			else
			{
				string errMsg = string.Format("Failed to compile script for '{0}'. Error: ", ptdata.Name);
				foreach (CompilerError compileErr in compilerResults.Errors)
				{
					// With two errors the message reads "Failed to compile script for 'x'. Error:
					// e1\ne2\n".
					errMsg += compileErr.ErrorText + "\n";
				}
				throw new Exception(errMsg);
			}
		}
    
		private static string LoadDapiScript(PowerToolXMLData ptdata)
		{
			string dapifile = ptdata.LocalPath + @"\dapi.cs";
			using (StreamReader doc = new StreamReader( dapifile ))
				return doc.ReadToEnd();
		}
    
		
		public Hashtable PowerToolListCache
		{
			get {
				// Nothing is reused: each get rebuilds the table from the registry and overwrites
				// the static field.
				_PowerToolListCache = GetToolsFromArchive();	
				return _PowerToolListCache;
			}
		}
		
		private Hashtable GetToolsFromArchive(){
			Hashtable PowerToolMapping = new Hashtable();
			
			//First get the list of selected tools
			
			Hashtable updateHelper = GetToolsListFromRegistry();
			
			foreach (string toolidKey in updateHelper.Keys){
				// Only Hashtable entries describe a tool; any other value under the tools key is
				// skipped.
				if (updateHelper[toolidKey] is Hashtable){
					Hashtable tool = (Hashtable)updateHelper[toolidKey];
					string toolname = (string)tool["name"];
					string version = (string)tool["version"];

					PowerToolXMLData ptdata = GetToolFromXML(toolname,version);
					
					// Keyed by the registry entry name, not the tool name.
					PowerToolMapping.Add(toolidKey,ptdata);
					
				}
			}
			
			
			return PowerToolMapping;
			
		}
		private PowerToolXMLData GetToolFromXML(string name, string version)
		{
			
			// For name blog and version 1.0 this is {root}\blog\1.0\dsp2.xml.
			string ptfilename = POWERTOOLROOT + "\\" + name + "\\" + version + "\\dsp2.xml";			
			PowerToolXMLData ptdata = new PowerToolXMLData(ptfilename);
			return ptdata;
		}
		
		
		private static  Hashtable GetToolsListFromRegistry( )
		{			
			
			return RegistryManager.Registry2Hashtable( Registry.LocalMachine, Constants.SVCCOMPKEY + "\\powertools\\tools"  );			
		}
		
	}
}
