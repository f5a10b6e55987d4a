/// <summary>A crypt32 bit string: its bytes and the unused bits of the last one.</summary>
public unsafe struct _CRYPT_BIT_BLOB
{
	public uint cbData;
	public byte* pbData;
	public uint cUnusedBits;
}
