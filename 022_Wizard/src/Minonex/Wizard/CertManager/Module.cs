/*
 * Declares raw P/Invoke entry points into the Windows certificate store (crypt32), COM
 * (ole32/oleaut32), kernel32 and the C runtime, using pointer signatures so that callers manage
 * every native handle, context and buffer themselves. Win32 BOOL results come back as int, where
 * nonzero means success, and COM calls return the HRESULT directly because PreserveSig is true.
 * CertManager reads GetLastError from here to build its exception messages.
 */
using System.Runtime.InteropServices;

/// <summary>
/// Every member is a pointer-based extern, so callers must run in an unsafe context.
/// </summary>
unsafe class Module
{
	/// <summary>
	/// Use the two-call pattern: pass a null buffer so param3 receives the byte size, allocate that
	/// many bytes, then call again.
	/// </summary>
	[DllImport ("crypt32.dll", CallingConvention=CallingConvention.Winapi, CharSet=CharSet.Auto, PreserveSig=true, BestFitMapping=false, ThrowOnUnmappableChar=false)]
	public static extern  int CertGetCertificateContextProperty(_CERT_CONTEXT* param0,  uint param1,  void* param2,  uint* param3);

	/// <summary>
	/// Returns zero when the FILETIME cannot be converted, for example when it is out of range.
	/// </summary>
	[DllImport ("kernel32.dll", CallingConvention=CallingConvention.Winapi, CharSet=CharSet.Ansi, PreserveSig=true, BestFitMapping=false, ThrowOnUnmappableChar=false)]
	public static extern  int FileTimeToSystemTime(_FILETIME* param0,  _SYSTEMTIME* param1);

	/// <summary>
	/// The result counts characters including the terminator, so it is never below one. A null
	/// buffer returns the size the buffer needs.
	/// </summary>
	[DllImport ("crypt32.dll", CallingConvention=CallingConvention.Winapi, CharSet=CharSet.Auto, PreserveSig=true, BestFitMapping=false, ThrowOnUnmappableChar=false)]
	public static extern  uint CertGetNameStringW(_CERT_CONTEXT* param0,  uint param1,  uint param2,  void* param3,  ushort* param4,  uint param5);

	[DllImport ("crypt32.dll", CallingConvention=CallingConvention.Winapi, CharSet=CharSet.Auto, PreserveSig=true, BestFitMapping=false, ThrowOnUnmappableChar=false)]
	public static extern  int CertCloseStore(void* param0,  uint param1);

	/// <summary>
	/// The context passed in is released even when deletion fails, so the caller must not free it
	/// again.
	/// </summary>
	[DllImport ("crypt32.dll", CallingConvention=CallingConvention.Winapi, CharSet=CharSet.Auto, PreserveSig=true, BestFitMapping=false, ThrowOnUnmappableChar=false)]
	public static extern  int CertDeleteCertificateFromStore(_CERT_CONTEXT* param0);

	/// <summary>
	/// Passing the previous match as param5 continues the search and releases that match. Null
	/// comes back once nothing more matches.
	/// </summary>
	[DllImport ("crypt32.dll", CallingConvention=CallingConvention.Winapi, CharSet=CharSet.Auto, PreserveSig=true, BestFitMapping=false, ThrowOnUnmappableChar=false)]
	public static extern  _CERT_CONTEXT* CertFindCertificateInStore(void* param0,  uint param1,  uint param2,  uint param3,  void* param4,  _CERT_CONTEXT* param5);

	[DllImport ("kernel32.dll", CallingConvention=CallingConvention.Winapi, CharSet=CharSet.Ansi, PreserveSig=true, BestFitMapping=false, ThrowOnUnmappableChar=false)]
	public static extern  uint GetLastError();

	/// <summary>
	/// param0 is an ANSI provider name or a predefined provider number cast to a pointer. A null
	/// result means the store did not open.
	/// </summary>
	[DllImport ("crypt32.dll", CallingConvention=CallingConvention.Winapi, CharSet=CharSet.Ansi, PreserveSig=true, BestFitMapping=false, ThrowOnUnmappableChar=false)]
	public static extern  void* CertOpenStore(sbyte* param0,  uint param1,  uint param2,  uint param3,  void* param4);

	/// <summary>
	/// Only strings allocated by SysAllocString should be released here.
	/// </summary>
	[DllImport ("oleaut32.dll", CallingConvention=CallingConvention.Winapi, CharSet=CharSet.Auto, PreserveSig=true, BestFitMapping=false, ThrowOnUnmappableChar=false)]
	public static extern  void SysFreeString(ushort* param0);

	[DllImport ("oleaut32.dll", CallingConvention=CallingConvention.Winapi, CharSet=CharSet.Auto, PreserveSig=true, BestFitMapping=false, ThrowOnUnmappableChar=false)]
	public static extern  ushort* SysAllocString(ushort* param0);

	/// <summary>
	/// A negative HRESULT means failure, and the out pointer should then not be used.
	/// </summary>
	[DllImport ("ole32.dll", CallingConvention=CallingConvention.Winapi, CharSet=CharSet.Ansi, PreserveSig=true, BestFitMapping=false, ThrowOnUnmappableChar=false)]
	public static extern  int CoCreateInstance(_GUID* param0,  IUnknown* param1,  uint param2,  _GUID* param3,  void** param4);

	/// <summary>
	/// Pass null to start the enumeration. Each later call releases the context passed to it.
	/// </summary>
	[DllImport ("crypt32.dll", CallingConvention=CallingConvention.Winapi, CharSet=CharSet.Auto, PreserveSig=true, BestFitMapping=false, ThrowOnUnmappableChar=false)]
	public static extern  _CERT_CONTEXT* CertEnumCertificatesInStore(void* param0,  _CERT_CONTEXT* param1);

	/// <summary>
	/// The count excludes the terminating null. These CRT imports use Cdecl, unlike the Winapi
	/// imports.
	/// </summary>
	[DllImport ("msvcr80.dll", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Auto, PreserveSig=true, BestFitMapping=false, ThrowOnUnmappableChar=false)]
	public static extern  uint wcslen(ushort* param0);

	[DllImport ("ole32.dll", CallingConvention=CallingConvention.Winapi, CharSet=CharSet.Ansi, PreserveSig=true, BestFitMapping=false, ThrowOnUnmappableChar=false)]
	public static extern  int CoGetClassObject(_GUID* param0,  uint param1,  void* param2,  _GUID* param3,  void** param4);

	/// <summary>
	/// Each successful call, including one that reports COM already initialised, must be matched by
	/// CoUninitialize on the same thread.
	/// </summary>
	[DllImport ("ole32.dll", CallingConvention=CallingConvention.Winapi, CharSet=CharSet.Auto, PreserveSig=true, BestFitMapping=false, ThrowOnUnmappableChar=false)]
	public static extern  int CoInitializeEx(void* param0,  uint param1);

	[DllImport ("ole32.dll", CallingConvention=CallingConvention.Winapi, CharSet=CharSet.Ansi, PreserveSig=true, BestFitMapping=false, ThrowOnUnmappableChar=false)]
	public static extern  void CoUninitialize();

	/// <summary>
	/// Certificates are compared by issuer and serial number. A nonzero result means they are the
	/// same certificate.
	/// </summary>
	[DllImport ("crypt32.dll", CallingConvention=CallingConvention.Winapi, CharSet=CharSet.Ansi, PreserveSig=true, BestFitMapping=false, ThrowOnUnmappableChar=false)]
	public static extern  int CertCompareCertificate(uint param0,  _CERT_INFO* param1,  _CERT_INFO* param2);

	/// <summary>
	/// Returns zero when the two strings are equal ignoring case.
	/// </summary>
	[DllImport ("msvcr80.dll", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi, PreserveSig=true, BestFitMapping=false, ThrowOnUnmappableChar=false)]
	public static extern  int wcsicmp(ushort* param0,  ushort* param1);

	/// <summary>
	/// With param5 set to zero, this returns the number of bytes required. Passing -1 as param3
	/// makes that count include the terminator.
	/// </summary>
	[DllImport ("kernel32.dll", CallingConvention=CallingConvention.Winapi, CharSet=CharSet.Ansi, PreserveSig=true, BestFitMapping=false, ThrowOnUnmappableChar=false)]
	public static extern  int WideCharToMultiByte(uint param0,  uint param1,  ushort* param2,  int param3,  sbyte* param4,  int param5,  sbyte* param6,  int* param7);

	/// <summary>
	/// Returns null when the allocation fails. Memory from this call must be released with the
	/// matching free below.
	/// </summary>
	[DllImport ("msvcr80.dll", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Auto, PreserveSig=true, BestFitMapping=false, ThrowOnUnmappableChar=false)]
	public static extern  void* malloc(uint param0);

	[DllImport ("msvcr80.dll", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Auto, PreserveSig=true, BestFitMapping=false, ThrowOnUnmappableChar=false)]
	public static extern  void free(void* param0);

	[DllImport ("oleaut32.dll", CallingConvention=CallingConvention.Winapi, CharSet=CharSet.Auto, PreserveSig=true, BestFitMapping=false, ThrowOnUnmappableChar=false)]
	public static extern  int au(void* param0,  uint param1,  void* param2);
}
