using System;
using System.Reflection;
using LanmeFen.WVH;
using Minonex.WVH.ServiceBackendPlugin;

namespace Minonex.WVH.ServiceFrontendPlugin
{
	/// <summary>
	/// Fills the config field that a front-end plug-in or backend wrapper declares
	/// (a field of a config interface type, public or not, named Config or
	/// VSCConfig) with the interface over a stored config, as the backend plug-ins
	/// get theirs: each property reads and writes the entry of its name, and
	/// entries that are missing take the property's [Default].
	/// </summary>
	internal class ConfigField
	{
		private const BindingFlags DeclaredFields = BindingFlags.Public | BindingFlags.NonPublic
			| BindingFlags.Instance | BindingFlags.DeclaredOnly;

		/// <summary>
		/// Sets the named field of the object (declared by its class or a parent)
		/// to the interface over config, or to null when config is null.
		/// </summary>
		public static void Fill(object target, string fieldName, EDictionary config)
		{
			for (Type type = target.GetType(); type != null && type != typeof(object); type = type.BaseType)
			{
				FieldInfo field = type.GetField(fieldName, DeclaredFields);
				if (field == null || !field.FieldType.IsInterface)
					continue;
				field.SetValue(target, config == null ? null : PluginLoader.Materialise(field.FieldType, config));
				return;
			}
		}
	}
}
