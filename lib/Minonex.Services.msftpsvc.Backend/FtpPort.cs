namespace Minonex.Services.msftpsvc.Backend
{
	/// <summary>
	/// FTP ports the site plug-in checks: the default FTP site's port, which only an
	/// IP-based site may take, and the value an empty port field gives (keep the old port).
	/// </summary>
	public enum FtpPort
	{
		InvalidFtpPort = 0,
		DefaultFtpPort = 21,
	}
}
