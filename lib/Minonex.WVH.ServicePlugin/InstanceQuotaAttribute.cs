using System;

namespace Minonex.WVH.ServicePlugin
{
	/// <summary>
	/// The quota type (a GUID string) that counts the instances of a config
	/// interface's component: one per site that has it.
	/// </summary>
	[AttributeUsage(AttributeTargets.Interface)]
	public class InstanceQuotaAttribute : Attribute
	{
		private string m_quotaType;

		public InstanceQuotaAttribute(string quotaType)
		{
			m_quotaType = quotaType;
		}

		public string QuotaType
		{
			get { return m_quotaType; }
		}
	}
}
