/// <summary>A Win32 GUID as CoCreateInstance takes a class or interface id.</summary>
public unsafe struct _GUID
{
	public uint Data1;
	public ushort Data2;
	public ushort Data3;
	public fixed byte Data4[8];

	/// <summary>The GUID of a System.Guid, laid out as Win32 lays it out.</summary>
	public static _GUID From(System.Guid guid)
	{
		byte[] bytes = guid.ToByteArray();
		_GUID result;
		result.Data1 = System.BitConverter.ToUInt32(bytes, 0);
		result.Data2 = System.BitConverter.ToUInt16(bytes, 4);
		result.Data3 = System.BitConverter.ToUInt16(bytes, 6);
		for (int i = 0; i < 8; i++)
			result.Data4[i] = bytes[8 + i];
		return result;
	}
}
