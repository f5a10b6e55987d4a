using System;

namespace Minonex.WVH.ServicePlugin
{
	/// <summary>
	/// A limit that may not be set below the value of another config property
	/// (the count in use, e.g. "CurrentUsersCount").
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class MinLimitAttribute : Attribute
	{
		private string m_property;

		public MinLimitAttribute(string property)
		{
			m_property = property;
		}

		public string Property
		{
			get { return m_property; }
		}
	}
}
