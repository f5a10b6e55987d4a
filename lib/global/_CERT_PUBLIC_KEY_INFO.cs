/// <summary>A certificate's public key and its algorithm.</summary>
public struct _CERT_PUBLIC_KEY_INFO
{
	public _CRYPT_ALGORITHM_IDENTIFIER Algorithm;
	public _CRYPT_BIT_BLOB PublicKey;
}
