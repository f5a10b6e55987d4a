/*
 * Exposes one fixed GUID string as a compile-time constant on a struct.
 */
namespace Minonex.Services.Perl
{
	public struct GUIDs
	{
		public const string Instance = "4AC7312E-2E36-4171-8EB1-AAE400AF96B1";
	}
}
