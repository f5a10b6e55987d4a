// Stand-in for the Microsoft Disk Quota type library's interop assembly (namespace DiskQuotaTypeLibrary:
// what tlbimp makes from %windir%\system32\dskquota.dll), which no registry serves. Only what the tree
// calls: the volume's quota control (DiskQuotaControl, its coclass DiskQuotaControlClass: Initialize,
// QuotaState, TranslateLogonNameToSID, FindUser), a user's quota entry (DIDiskQuotaUser.QuotaLimit) and
// QuotaStateConstants, as the File Manager's FileManagerRemoteService reads a site administrator's quota.
// These are declarations of the COM types with their type-library GUIDs, nothing more: creating a
// DiskQuotaControlClass asks the runtime for the COM class, which fails as the platform does (on Mono:
// DllNotFoundException for ole32.dll). On Windows build against tlbimp's assembly instead.
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace DiskQuotaTypeLibrary
{
	/// <summary>The quota state of a volume.</summary>
	public enum QuotaStateConstants
	{
		dqStateDisable = 0,
		dqStateTrack = 1,
		dqStateEnforce = 2
	}

	/// <summary>A user's quota entry on a volume (DIDiskQuotaUser).</summary>
	[ComImport, Guid("7988B57A-EC89-11CF-9C00-00AA00A14F56"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface DIDiskQuotaUser
	{
		double QuotaLimit { [DispId(7)] get; [DispId(7)] set; }
	}

	/// <summary>The quota control of a volume (IDIDiskQuotaControl).</summary>
	[ComImport, Guid("7988B575-EC89-11CF-9C00-00AA00A14F56"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IDIDiskQuotaControl
	{
		QuotaStateConstants QuotaState { [DispId(1)] get; [DispId(1)] set; }

		[DispId(10)]
		void Initialize([MarshalAs(UnmanagedType.BStr)] string path, bool bReadWrite);

		[DispId(13)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string TranslateLogonNameToSID([MarshalAs(UnmanagedType.BStr)] string LogonName);

		[DispId(14)]
		DIDiskQuotaUser FindUser([MarshalAs(UnmanagedType.Struct)] object LogonName);
	}

	/// <summary>The quota control's coclass interface.</summary>
	[ComImport, Guid("7988B575-EC89-11CF-9C00-00AA00A14F56"), CoClass(typeof(DiskQuotaControlClass))]
	public interface DiskQuotaControl : IDIDiskQuotaControl
	{
	}

	/// <summary>The quota control's COM class (CLSID_DiskQuotaControl).</summary>
	[ComImport, Guid("7988B571-EC89-11CF-9C00-00AA00A14F56"), ClassInterface(ClassInterfaceType.None)]
	public class DiskQuotaControlClass : DiskQuotaControl
	{
		public virtual extern QuotaStateConstants QuotaState
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			set;
		}

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void Initialize([MarshalAs(UnmanagedType.BStr)] string path, bool bReadWrite);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.BStr)]
		public virtual extern string TranslateLogonNameToSID([MarshalAs(UnmanagedType.BStr)] string LogonName);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern DIDiskQuotaUser FindUser([MarshalAs(UnmanagedType.Struct)] object LogonName);
	}
}
