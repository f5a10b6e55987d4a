using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using Minonex.WVH.ServicePlugin;

namespace Minonex.WVH.ServiceBackendPlugin
{
	/// <summary>
	/// Binds the [Import]s of plug-in objects to what other plug-in objects and the
	/// engine's managers [Export], by export name and exporter name. The engine
	/// registers the exporters of one operation (the managers as "ConfigManager",
	/// "StatisticManager", "IPManager"; each plug-in under its service name, e.g.
	/// "WebHosting", "w3svc", "msdns"), creating the plug-ins through Create so that
	/// their imports are bound before their constructor bodies run, then calls Wire
	/// on each plug-in for what was exported later.
	/// An imported delegate field is bound to an exported method, to a reader of an
	/// exported property (a property of the plug-in or of its config interface), or
	/// takes an exported value; an importing method is added to an exported
	/// delegate field (an event the exporter raises).
	/// </summary>
	public class PluginWiring
	{
		private const BindingFlags InstanceMembers = BindingFlags.Instance | BindingFlags.Public
			| BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		/// <summary>
		/// Thread-local, so Creates running on other threads never see each other's wiring.
		/// </summary>
		[ThreadStatic]
		private static PluginWiring s_current;

		private ArrayList m_names = new ArrayList();
		private ArrayList m_exporters = new ArrayList();

		/// <summary>
		/// The wiring that is creating a plug-in on this thread, or null.
		/// </summary>
		public static PluginWiring Current
		{
			get { return s_current; }
		}

		/// <summary>
		/// Registers an object whose [Export]s serve imports naming plugin.
		/// </summary>
		public void AddExporter(string plugin, object exporter)
		{
			m_names.Add(plugin);
			m_exporters.Add(exporter);
		}

		/// <summary>
		/// Creates a plug-in with the constructor that takes args, binding its
		/// imports from the exporters known so far before its constructor body
		/// runs, and registers it as an exporter named plugin.
		/// </summary>
		public object Create(string plugin, Type type, params object[] args)
		{
			// The previous value is restored in finally, so Create can nest (a constructor
			// creating another plug-in). Current is also reset when the constructor throws.
			PluginWiring outer = s_current;
			s_current = this;
			object created;
			try
			{
				created = Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
					null, args, CultureInfo.InvariantCulture);
			}
			catch (TargetInvocationException e)
			{
				// Callers see the constructor's own exception, not reflection's wrapper.
				throw e.InnerException;
			}
			finally
			{
				s_current = outer;
			}
			// Registered only after its constructor completed, so a failed plug-in never serves
			// imports.
			AddExporter(plugin, created);
			return created;
		}

		/// <summary>
		/// Binds each import of the plug-in that is not bound yet and has an
		/// exporter. Returns the names of the imports not marked optional that
		/// found none.
		/// </summary>
		public string[] Wire(object importer)
		{
			ArrayList missing = new ArrayList();
			// DeclaredOnly returns only a type's own members. Each base class is therefore walked,
			// which is also the only way to reach its private fields.
			for (Type type = importer.GetType(); type != null && type != typeof(object); type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(InstanceMembers))
				{
					ImportAttribute import = GetImport(field);
					// A reference field already set keeps its value, so repeated Wire calls do not
					// rebind. Value-type fields cannot be tested for null and are set again each
					// time.
					if (import == null || (!field.FieldType.IsValueType && field.GetValue(importer) != null))
						continue;
					object value = null;
					object owner;
					MemberInfo export = FindExport(import, importer, out owner);
					if (export != null)
						value = ImportValue(field.FieldType, owner, export);
					// An export of the wrong kind (a method into a non-delegate field, a field
					// value of another type) yields null and counts as missing.
					if (value != null)
						field.SetValue(importer, value);
					else if (!import.optional)
						missing.Add(import.Name);
				}
				foreach (MethodInfo method in type.GetMethods(InstanceMembers))
				{
					ImportAttribute import = GetImport(method);
					if (import == null)
						continue;
					object owner;
					FieldInfo evt = FindExport(import, importer, out owner) as FieldInfo;
					if (evt != null && typeof(Delegate).IsAssignableFrom(evt.FieldType))
						Subscribe(owner, evt, importer, method);
					else if (!import.optional)
						missing.Add(import.Name);
				}
			}
			return (string[]) missing.ToArray(typeof(string));
		}

		private static ImportAttribute GetImport(MemberInfo member)
		{
			object[] imports = member.GetCustomAttributes(typeof(ImportAttribute), false);
			return imports.Length == 0 ? null : (ImportAttribute) imports[0];
		}

		/// <summary>
		/// The exported member that serves the import, from the first exporter
		/// (other than the importer) with the import's plugin name that exports it;
		/// owner is the object it is read from (the exporter or its config).
		/// </summary>
		private MemberInfo FindExport(ImportAttribute import, object importer, out object owner)
		{
			string plugin = import.Plugin;
			// A ConfigManager import without a plug-in name means the "ConfigManager" exporter.
			// Other imports without a name search every exporter.
			if (plugin == null && import.Type == PluginType.ConfigManager)
				plugin = "ConfigManager";
			for (int i = 0; i < m_exporters.Count; i++)
			{
				object exporter = m_exporters[i];
				// Skipping the importer stops a plug-in that exports and imports the same name
				// from binding to itself.
				if (exporter == importer)
					continue;
				// Exporter names match case-insensitively; the first registered match wins.
				if (plugin != null && String.Compare(plugin, (string) m_names[i], true) != 0)
					continue;
				MemberInfo export = FindExport(exporter, import.Name, out owner);
				if (export != null)
					return export;
			}
			owner = null;
			return null;
		}

		private static MemberInfo FindExport(object exporter, string name, out object owner)
		{
			for (Type type = exporter.GetType(); type != null && type != typeof(object); type = type.BaseType)
			{
				// Member names match case-sensitively.
				foreach (MemberInfo member in type.GetMember(name, InstanceMembers))
				{
					if (member.IsDefined(typeof(ExportAttribute), false))
					{
						owner = exporter;
						return member;
					}
				}
			}
			FieldInfo configField = PluginLoader.ConfigField(exporter.GetType());
			object config = configField != null ? configField.GetValue(exporter) : null;
			if (config != null)
			{
				// GetProperty on an interface does not see properties of the interfaces it
				// extends. The field's type and each of its interfaces are searched in turn.
				ArrayList interfaces = new ArrayList(configField.FieldType.GetInterfaces());
				interfaces.Insert(0, configField.FieldType);
				foreach (Type configInterface in interfaces)
				{
					PropertyInfo property = configInterface.GetProperty(name);
					if (property != null && property.IsDefined(typeof(ExportAttribute), false))
					{
						owner = config;
						return property;
					}
				}
			}
			owner = null;
			return null;
		}

		/// <summary>
		/// What an import field of the given type is set to for the export.
		/// </summary>
		private static object ImportValue(Type fieldType, object owner, MemberInfo export)
		{
			bool isDelegate = typeof(Delegate).IsAssignableFrom(fieldType);
			MethodInfo method = export as MethodInfo;
			if (method != null)
				return isDelegate ? Delegate.CreateDelegate(fieldType, owner, method) : null;
			PropertyInfo property = export as PropertyInfo;
			if (property != null)
			{
				if (!isDelegate)
					return ConvertTo(fieldType, property.GetValue(owner, null));
				// The delegate's return type picks the reader's type argument: an IntProperty
				// import builds PropertyReader<int>, whose Read the delegate calls. A non-delegate
				// field instead takes the property's value once, at wiring.
				Type result = fieldType.GetMethod("Invoke").ReturnType;
				object reader = Activator.CreateInstance(typeof(PropertyReader<>).MakeGenericType(result),
					new object[] { owner, property });
				return Delegate.CreateDelegate(fieldType, reader, "Read");
			}
			FieldInfo field = (FieldInfo) export;
			object value = field.GetValue(owner);
			return fieldType.IsInstanceOfType(value) ? value : null;
		}

		/// <summary>
		/// Adds the importer's method to the exporter's delegate field, once.
		/// </summary>
		private static void Subscribe(object exporter, FieldInfo evt, object importer, MethodInfo method)
		{
			Delegate current = (Delegate) evt.GetValue(exporter);
			if (current != null)
			{
				foreach (Delegate handler in current.GetInvocationList())
				{
					// Same target and method means already subscribed, so wiring twice does not
					// double the handler.
					if (handler.Target == importer && handler.Method == method)
						return;
				}
			}
			Delegate added = Delegate.CreateDelegate(evt.FieldType, importer, method);
			// Combine with a null current gives just the new handler.
			evt.SetValue(exporter, Delegate.Combine(current, added));
		}

		/// <summary>
		/// An exported value as the type it is imported as.
		/// </summary>
		internal static object ConvertTo(Type type, object value)
		{
			if (value == null)
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			if (type.IsInstanceOfType(value))
				return value;
			// Invariant culture, so "12" becomes 12 whatever the thread's culture. A value that
			// cannot convert throws.
			return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}
	}
}
