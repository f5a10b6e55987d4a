/// <summary>
/// The decoded body of a certificate (crypt32's CERT_INFO): serial, issuer, validity, subject and
/// public key; CertManager reads the validity (NotBefore, NotAfter).
/// </summary>
public unsafe struct _CERT_INFO
{
	public uint dwVersion;
	public _CRYPTOAPI_BLOB SerialNumber;
	public _CRYPT_ALGORITHM_IDENTIFIER SignatureAlgorithm;
	public _CRYPTOAPI_BLOB Issuer;
	public _FILETIME NotBefore;
	public _FILETIME NotAfter;
	public _CRYPTOAPI_BLOB Subject;
	public _CERT_PUBLIC_KEY_INFO SubjectPublicKeyInfo;
	public _CRYPT_BIT_BLOB IssuerUniqueId;
	public _CRYPT_BIT_BLOB SubjectUniqueId;
	public uint cExtension;
	public void* rgExtension;
}
