using System;

namespace Minonex.WVH
{
	/// <summary>
	/// How one service of a site is exported or imported.
	/// </summary>
	[Serializable]
	public class SiteServiceOptions
	{
		public string ServiceName;
		public string ServiceVersion;
		public int PoolID;
		public string Server;
		public bool ConfigOnly;
	}
}
