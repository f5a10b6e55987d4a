using System;

namespace Minonex.WVH
{
	/// <summary>
	/// How one service of a user is exported or imported.
	/// </summary>
	[Serializable]
	public class UserServiceOptions
	{
		public string ServiceName;
		public string ServiceVersion;
		public bool ConfigOnly;
	}
}
