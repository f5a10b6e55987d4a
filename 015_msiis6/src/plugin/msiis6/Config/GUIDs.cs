/*
 * Holds the GUID string that the config interfaces use for their instance quota.
 */
namespace Minonex.Services.msftpsvc
{
	public struct GUIDs
	{
		public const string Instance	= "54706BC6-B37C-477e-87E6-614896716CBC";
	}
}
