using System;

namespace Minonex.WVH
{
	/// <summary>
	/// One hit of the global search.
	/// </summary>
	[Serializable]
	public class SearchData
	{
		public int ID;
		public string Type;
		public string Name;
		public string ShortName;
		public string Description;
	}
}
