/// <summary>A crypt32 blob: a length and the bytes.</summary>
public unsafe struct _CRYPTOAPI_BLOB
{
	public uint cbData;
	public byte* pbData;
}
