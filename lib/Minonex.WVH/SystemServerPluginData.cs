/*
 * A plug-in on a managed server, filled from a dictionary, data reader or XML node through Data's
 * constructors; the class holds only the plug-in's name, display name and display version, and the
 * overrides give its column and table.
 */
using System;
using System.Collections;
using System.Data;
using LanmeFen.WVH;

namespace Minonex.WVH
{
	/// <summary>
	/// A plug-in installed on a managed server.
	/// </summary>
	[Serializable]
	public class SystemServerPluginData : Data
	{
		public const string PRIMARY_KEY = "SystemServerPluginID";
		public const string TABLE_NAME = "Minonex_WVH_Configuration.dbo.SystemServerPlugin";

		public string Name;
		public string DisplayName;
		public string DisplayVersion;

		public SystemServerPluginData()
		{
		}

		public SystemServerPluginData(IDictionary dict) : base(dict)
		{
		}

		public SystemServerPluginData(IDataReader rdr) : base(rdr)
		{
		}

		public SystemServerPluginData(EXMLNode root) : base(root)
		{
		}

		public override string getPrimaryKey()
		{
			return PRIMARY_KEY;
		}

		public override string getTableName()
		{
			return TABLE_NAME;
		}
	}
}
