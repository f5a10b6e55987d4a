/// <summary>
/// A certificate in a crypt32 store (CERT_CONTEXT): its encoded bytes, its decoded body and the
/// store that holds it.
/// </summary>
public unsafe struct _CERT_CONTEXT
{
	public uint dwCertEncodingType;
	public byte* pbCertEncoded;
	public uint cbCertEncoded;
	public _CERT_INFO* pCertInfo;
	public void* hCertStore;
}
