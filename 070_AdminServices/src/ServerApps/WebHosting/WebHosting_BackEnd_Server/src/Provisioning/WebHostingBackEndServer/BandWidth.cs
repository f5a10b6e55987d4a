/*
 * Holds HTTP and FTP inbound and outbound traffic figures as doubles, grouped into totals, raw
 * readings and deltas.
 */
using System.Management;

namespace Minonex.Services.WebHosting
{
	/// <summary>
	/// As a struct, each assignment or pass by value copies all twelve fields.
	/// </summary>
	public struct BandWidthData
	{
		public double HTTPIn_Total;
		public double HTTPOut_Total;
		public double FTPIn_Total;
		public double FTPOut_Total;

		public double HTTPIn_Raw;
		public double HTTPOut_Raw;
		public double FTPIn_Raw;
		public double FTPOut_Raw;

		public double HTTPIn_Delta;
		public double HTTPOut_Delta;
		public double FTPIn_Delta;
		public double FTPOut_Delta;
	};
}
