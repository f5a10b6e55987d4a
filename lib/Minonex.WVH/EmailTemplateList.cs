using System;

namespace Minonex.WVH
{
	/// <summary>
	/// One page of EmailTemplateData, and how many there are in all.
	/// </summary>
	[Serializable]
	public class EmailTemplateList
	{
		public EmailTemplateData[] entries;
		public int totalCount;
	}
}
