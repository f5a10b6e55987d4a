using System;
using Minonex.WVH;
using Minonex.WVH.ServicePlugin;

namespace Minonex.CP.services
{
	/// <summary>
	/// The version of an installed front-end plug-in as the About pages show it:
	/// the service or component it serves, the kind of entry, and its assembly's
	/// version, copyright and description.
	/// </summary>
	public class VersionInfo
	{
		public ServiceComponentID UID;
		public PluginType ComponentType;
		public string AssemblyVersion;
		public string AssemblyCopyright;
		public string AssemblyDescription;
	}
}
