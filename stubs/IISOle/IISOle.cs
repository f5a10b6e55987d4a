// Stand-in for the IIS ADSI extension interop assembly (namespace IISOle: what tlbimp makes from
// %windir%\system32\inetsrv\adsiis.dll), which no registry serves. Only what the tree calls: the
// MIME map entry of the metabase's MimeMap property (IISMimeType, its coclass MimeMapClass with
// Extension and MimeType), as w3svcBackendServer's AddMimeMap, RemoveMimeMap and IsMimeExist use it.
// These are declarations of the COM types with their type-library GUIDs, nothing more: creating a
// MimeMapClass asks the runtime for the COM class, which fails as the platform does (on Mono:
// DllNotFoundException for ole32.dll). On Windows build against tlbimp's assembly instead.
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace IISOle
{
	/// <summary>A MIME map entry of the metabase (IISMimeType): a file extension and its MIME type.</summary>
	[ComImport, Guid("9036B028-A780-11D0-9B3D-0080C710EF95"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IISMimeType
	{
		string MimeType { [return: MarshalAs(UnmanagedType.BStr)] get; [param: MarshalAs(UnmanagedType.BStr)] set; }

		string Extension { [return: MarshalAs(UnmanagedType.BStr)] get; [param: MarshalAs(UnmanagedType.BStr)] set; }
	}

	/// <summary>The MIME map entry's coclass interface.</summary>
	[ComImport, Guid("9036B028-A780-11D0-9B3D-0080C710EF95"), CoClass(typeof(MimeMapClass))]
	public interface MimeMap : IISMimeType
	{
	}

	/// <summary>The MIME map entry's COM class (CLSID_MimeMap).</summary>
	[ComImport, Guid("9036B027-A780-11D0-9B3D-0080C710EF95"), ClassInterface(ClassInterfaceType.None)]
	public class MimeMapClass : MimeMap
	{
		public virtual extern string MimeType
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}

		public virtual extern string Extension
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}
	}
}
