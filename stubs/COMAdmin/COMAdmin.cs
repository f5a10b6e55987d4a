// Stand-in for the COM+ Admin interop assembly (namespace COMAdmin: what tlbimp makes from
// %windir%\system32\com\comadmin.dll), which no registry serves. Only what the tree calls: the
// catalog (GetCollection, CreateServiceForApplication, DeleteServiceForApplication), a catalog
// collection (Populate, SaveChanges, enumeration) and a catalog object (Name, set_Value), as the PE
// installer's RegisterPEComponentServiceInstaller uses them. These are declarations of the COM types
// with their type-library GUIDs, nothing more: creating COMAdminCatalogClass asks the runtime for the
// COM class, which fails as the platform does (on Mono: DllNotFoundException for ole32.dll). The
// interfaces declare only the called members, so on Windows build against tlbimp's assembly instead.
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace COMAdmin
{
	/// <summary>The COM+ catalog (ICOMAdminCatalog): the collections of applications and components.</summary>
	[ComImport, Guid("DD662187-DFC2-11D1-A2CF-00805FC79235")]
	public interface ICOMAdminCatalog
	{
		[return: MarshalAs(UnmanagedType.IDispatch)]
		object GetCollection([MarshalAs(UnmanagedType.BStr)] string bstrCollName);
	}

	/// <summary>The COM+ 1.5 catalog (ICOMAdminCatalog2): running an application as a Windows service.</summary>
	[ComImport, Guid("790C6E0B-9194-4CC9-9426-A48A63185696")]
	public interface ICOMAdminCatalog2 : ICOMAdminCatalog
	{
		void CreateServiceForApplication([MarshalAs(UnmanagedType.BStr)] string bstrApplicationIDOrName,
			[MarshalAs(UnmanagedType.BStr)] string bstrServiceName,
			[MarshalAs(UnmanagedType.BStr)] string bstrStartType,
			[MarshalAs(UnmanagedType.BStr)] string bstrErrorControl,
			[MarshalAs(UnmanagedType.BStr)] string bstrDependencies,
			[MarshalAs(UnmanagedType.BStr)] string bstrRunAs,
			[MarshalAs(UnmanagedType.BStr)] string bstrPassword,
			bool bDesktopOk);

		void DeleteServiceForApplication([MarshalAs(UnmanagedType.BStr)] string bstrApplicationIDOrName);
	}

	/// <summary>The catalog's coclass interface.</summary>
	[ComImport, Guid("790C6E0B-9194-4CC9-9426-A48A63185696"), CoClass(typeof(COMAdminCatalogClass))]
	public interface COMAdminCatalog : ICOMAdminCatalog2
	{
	}

	/// <summary>The catalog's COM class (CLSID_COMAdminCatalog).</summary>
	[ComImport, Guid("F618C514-DFB8-11D1-A2CF-00805FC79235"), ClassInterface(ClassInterfaceType.None)]
	public class COMAdminCatalogClass : COMAdminCatalog
	{
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		public virtual extern object GetCollection([MarshalAs(UnmanagedType.BStr)] string bstrCollName);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void CreateServiceForApplication([MarshalAs(UnmanagedType.BStr)] string bstrApplicationIDOrName,
			[MarshalAs(UnmanagedType.BStr)] string bstrServiceName,
			[MarshalAs(UnmanagedType.BStr)] string bstrStartType,
			[MarshalAs(UnmanagedType.BStr)] string bstrErrorControl,
			[MarshalAs(UnmanagedType.BStr)] string bstrDependencies,
			[MarshalAs(UnmanagedType.BStr)] string bstrRunAs,
			[MarshalAs(UnmanagedType.BStr)] string bstrPassword,
			bool bDesktopOk);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void DeleteServiceForApplication([MarshalAs(UnmanagedType.BStr)] string bstrApplicationIDOrName);
	}

	/// <summary>A collection of the catalog (ICatalogCollection), such as "Applications".</summary>
	[ComImport, Guid("6EB22872-8A19-11D0-81B6-00A0C9231C29")]
	public interface COMAdminCatalogCollection : IEnumerable
	{
		void Populate();

		int SaveChanges();
	}

	/// <summary>An item of a catalog collection (ICatalogObject), such as one application.</summary>
	[ComImport, Guid("6EB22871-8A19-11D0-81B6-00A0C9231C29")]
	public interface COMAdminCatalogObject
	{
		object Name { get; }

		void set_Value([MarshalAs(UnmanagedType.BStr)] string bstrPropName, object pval);
	}
}
