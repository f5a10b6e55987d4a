using System;

namespace Minonex.WVH.ServicePlugin
{
	/// <summary>
	/// A config property that is the limit of a quota type (a GUID string), in the
	/// interface's quota group unless another group is named.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class QuotaAttribute : Attribute
	{
		private string m_quotaType;
		private string m_quotaGroup;

		public QuotaAttribute(string quotaType)
		{
			m_quotaType = quotaType;
		}

		public QuotaAttribute(string quotaType, string quotaGroup)
		{
			m_quotaType = quotaType;
			m_quotaGroup = quotaGroup;
		}

		public string QuotaType
		{
			get { return m_quotaType; }
		}

		public string QuotaGroup
		{
			get { return m_quotaGroup; }
		}
	}
}
