namespace Minonex.Services.DNS.Backend
{
	#region DNS Primitives Delegates - Zone Level
	/// <summary>
	/// Defines the signature of add new zone to DNS server
	/// </summary>
	public delegate int AddNewZoneDelegate(string zonename);
	/// <summary>
	/// Defines the signature of remove zone from DNS server
	/// </summary>
	public delegate int RemoveZoneDelegate(string zonename);
	#endregion
	#region DNS Primitives - Record Level 
	/// <summary>
	/// Defines the signature of Add NS record in DNS server
	/// </summary>
	public delegate int AddNSRecordDelegate(string zone, string host, string nameserver);
	/// <summary>
	/// Defines the signature of Add Host record in DNS server
	/// </summary>
	public delegate int AddHostRecordDelegate(string zone, string host, string ipaddress, bool updatereverse);
	/// <summary>
	/// Defines the signature of Add MX record in DNS server
	/// </summary>
	public delegate int AddMXRecordDelegate(string zone, string host, string mailexchanger, int precedence);
	/// <summary>
	/// Defines the signature of Add CNAME record in DNS server
	/// </summary>
	public delegate int AddCNAMERecordDelegate(string zone, string alias, string host);
	/// <summary>
	/// Defines the signature of Delete NS record in DNS server
	/// </summary>
	public delegate int DeleteNSRecordDelegate(string zone, string host, string nameserver);
	/// <summary>
	/// Defines the signature of Delete Host record in DNS server
	/// </summary>
	public delegate int DeleteHostRecordDelegate(string zone, string host, string ipaddress);
	/// <summary>
	/// Defines the signature of Delete MX record in DNS server
	/// </summary>	
	public delegate int DeleteMXRecordDelegate(string zone, string host, string mailexchanger, int precedence);
	/// <summary>
	/// Defines the signature of Delete CNAME record in DNS server
	/// </summary>
	public delegate int DeleteCNAMERecordDelegate(string zone, string alias, string host);
	#endregion	
}
