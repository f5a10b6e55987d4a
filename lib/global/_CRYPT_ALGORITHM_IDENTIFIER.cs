/// <summary>A crypt32 algorithm: its object id and parameters.</summary>
public unsafe struct _CRYPT_ALGORITHM_IDENTIFIER
{
	public sbyte* pszObjId;
	public _CRYPTOAPI_BLOB Parameters;
}
