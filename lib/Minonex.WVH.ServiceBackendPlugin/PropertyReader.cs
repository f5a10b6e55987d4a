using System;
using System.Reflection;

namespace Minonex.WVH.ServiceBackendPlugin
{
	/// <summary>
	/// Behind an imported property delegate (IntProperty, StringProperty...): each
	/// call reads the exported property afresh, as the delegate's type.
	/// </summary>
	internal class PropertyReader<T>
	{
		private object m_owner;
		private PropertyInfo m_property;

		public PropertyReader(object owner, PropertyInfo property)
		{
			m_owner = owner;
			m_property = property;
		}

		public T Read()
		{
			return (T) PluginWiring.ConvertTo(typeof(T), m_property.GetValue(m_owner, null));
		}
	}
}
