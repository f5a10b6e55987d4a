using System;

namespace Minonex.WVH.ServicePlugin
{
	/// <summary>
	/// The value a config property has until someone sets it.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public class DefaultAttribute : Attribute
	{
		private object m_value;

		public DefaultAttribute(bool value)
		{
			m_value = value;
		}

		public DefaultAttribute(string value)
		{
			m_value = value;
		}

		public DefaultAttribute(int value)
		{
			m_value = value;
		}

		public DefaultAttribute(string[] value)
		{
			m_value = value;
		}

		public object Value
		{
			get { return m_value; }
		}
	}
}
