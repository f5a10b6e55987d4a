/// <summary>A Win32 FILETIME: 100-nanosecond intervals since 1601 (UTC), in two halves.</summary>
public struct _FILETIME
{
	public uint dwLowDateTime;
	public uint dwHighDateTime;
}
