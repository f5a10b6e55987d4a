/// <summary>A Win32 SYSTEMTIME: a date and time by its parts, as FileTimeToSystemTime gives it.</summary>
public struct _SYSTEMTIME
{
	public ushort wYear;
	public ushort wMonth;
	public ushort wDayOfWeek;
	public ushort wDay;
	public ushort wHour;
	public ushort wMinute;
	public ushort wSecond;
	public ushort wMilliseconds;
}
