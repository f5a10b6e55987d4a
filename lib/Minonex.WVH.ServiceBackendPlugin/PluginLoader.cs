using System;
using System.Reflection;
using LanmeFen.WVH;
using Minonex.WVH;
using Minonex.WVH.ServicePlugin;

namespace Minonex.WVH.ServiceBackendPlugin
{
	/// <summary>
	/// The plug-in host's part that the engine calls on back-end plug-ins:
	/// materialises a config interface over a stored EDictionary (entries that are
	/// missing take the property's [Default]), fills a plug-in's config field (the
	/// base constructors call Attach), calls the protected UpdateItems, and invokes
	/// a [SvcMethod] by name. Imports are bound by a PluginWiring.
	/// </summary>
	public class PluginLoader
	{
		private const BindingFlags InstanceMembers = BindingFlags.Instance | BindingFlags.Public
			| BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		/// <summary>
		/// The config interface over the dictionary: each property reads and writes
		/// the entry of its name. Properties with a [Default] and no entry get their
		/// default written in first.
		/// </summary>
		public static object Materialise(Type configInterface, EDictionary config)
		{
			ApplyDefaults(configInterface, config);
			foreach (Type parent in configInterface.GetInterfaces())
				ApplyDefaults(parent, config);
			return config.GetMapper(configInterface);
		}

		private static void ApplyDefaults(Type configInterface, EDictionary config)
		{
			foreach (PropertyInfo property in configInterface.GetProperties())
			{
				if (config.ContainsKey(property.Name))
					continue;
				object[] defaults = property.GetCustomAttributes(typeof(DefaultAttribute), true);
				if (defaults.Length != 0)
					config[property.Name] = ((DefaultAttribute) defaults[0]).Value;
			}
		}

		/// <summary>
		/// The field named config that a plug-in class declares (on itself or a
		/// parent class), or null.
		/// </summary>
		public static FieldInfo ConfigField(Type type)
		{
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				FieldInfo field = t.GetField("config", InstanceMembers);
				if (field != null)
					return field;
			}
			return null;
		}

		/// <summary>
		/// Run by the base constructors before the subclass's constructor body:
		/// fills the plug-in's config field with its config interface over the
		/// data's config (a new, empty one when the data has none), then binds its
		/// imports from the PluginWiring that is creating it, if any.
		/// </summary>
		internal static void Attach(object plugin, ConfigData data)
		{
			FieldInfo field = ConfigField(plugin.GetType());
			if (field != null && field.FieldType.IsInterface)
			{
				EDictionary config = data != null ? data.config : null;
				if (config == null)
				{
					config = new EDictionary();
					if (data != null)
						data.config = config;
				}
				field.SetValue(plugin, Materialise(field.FieldType, config));
			}
			if (PluginWiring.Current != null)
				PluginWiring.Current.Wire(plugin);
		}

		/// <summary>
		/// Tells the plug-in that the config entries named in items were changed;
		/// oldConfig holds the entries as they were before.
		/// </summary>
		public static void UpdateItems(object plugin, string[] items, EDictionary oldConfig)
		{
			MethodInfo method = FindMethod(plugin.GetType(), "UpdateItems", new Type[] { typeof(string[]), typeof(IPluginConfig) });
			object[] args = new object[] { items, new PluginConfig(oldConfig) };
			if (method == null)
			{
				method = FindMethod(plugin.GetType(), "UpdateItems", new Type[] { typeof(string[]) });
				args = new object[] { items };
			}
			if (method == null)
				throw new MissingMethodException(plugin.GetType().FullName, "UpdateItems");
			Call(method, plugin, args);
		}

		private static MethodInfo FindMethod(Type type, string name, Type[] parameters)
		{
			return type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
				null, parameters, null);
		}

		/// <summary>
		/// Calls the plug-in's [SvcMethod] of that name whose parameters take the
		/// arguments, and returns its result. A method of that name without
		/// [SvcMethod] is refused; the method's own exception is thrown as it is.
		/// </summary>
		public static object InvokeSvcMethod(object plugin, string name, object[] args)
		{
			if (args == null)
				args = new object[0];
			bool named = false;
			bool service = false;
			foreach (MethodInfo method in plugin.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (method.Name != name)
					continue;
				named = true;
				if (!method.IsDefined(typeof(SvcMethodAttribute), true))
					continue;
				service = true;
				if (Accepts(method.GetParameters(), args))
					return Call(method, plugin, args);
			}
			if (service)
				throw new SDPException("The service method {0} of {1} does not take these arguments", "", name, plugin.GetType().FullName);
			if (named)
				throw new SDPException("{0} of {1} is not a service method", "", name, plugin.GetType().FullName);
			throw new MissingMethodException(plugin.GetType().FullName, name);
		}

		private static bool Accepts(ParameterInfo[] parameters, object[] args)
		{
			if (parameters.Length != args.Length)
				return false;
			for (int i = 0; i < args.Length; i++)
			{
				Type type = parameters[i].ParameterType;
				if (args[i] == null ? type.IsValueType : !type.IsInstanceOfType(args[i]))
					return false;
			}
			return true;
		}

		private static object Call(MethodInfo method, object target, object[] args)
		{
			try
			{
				return method.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				throw e.InnerException;
			}
		}
	}
}
