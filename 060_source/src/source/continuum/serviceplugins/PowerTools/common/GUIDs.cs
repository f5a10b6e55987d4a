/*
 * Holds the fixed instance identifier as a compile-time string constant.
 */
namespace Minonex.Services.PowerTools
{
	public struct GUIDs
	{
		public const string Instance  = "CCC9B113-92ED-434c-9990-DC740C309022";
	}
}
