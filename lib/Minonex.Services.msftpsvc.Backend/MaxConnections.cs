namespace Minonex.Services.msftpsvc.Backend
{
	/// <summary>
	/// The most connections an FTP site is given: a larger value (beyond IIS's 32-bit
	/// metabase property) is stored as this, the front end's unlimited number of connections.
	/// </summary>
	public enum MaxConnections
	{
		Maxconnections = 2000000000,
	}
}
