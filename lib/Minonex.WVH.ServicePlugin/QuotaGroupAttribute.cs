using System;

namespace Minonex.WVH.ServicePlugin
{
	/// <summary>
	/// The quota group (a GUID string) a config interface's quotas belong to.
	/// </summary>
	[AttributeUsage(AttributeTargets.Interface)]
	public class QuotaGroupAttribute : Attribute
	{
		private string m_id;

		public QuotaGroupAttribute(string id)
		{
			m_id = id;
		}

		public string ID
		{
			get { return m_id; }
		}
	}
}
