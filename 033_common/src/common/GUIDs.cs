/*
 * Holds the instance GUID string that both quota-tagged config interfaces pass to InstanceQuota;
 * it must be const because attribute arguments must be compile-time constants.
 */
namespace Minonex.Services.FrontPage
{
	public struct GUIDs
	{
		public const string Instance = "BCC9DC65-4228-4109-97B8-4DA9DE2157C5";
	}
}
