/*
 * Holds one fixed GUID string as a compile-time constant.
 */
namespace Minonex.Services.Webalizer
{
	public struct GUIDs
	{
		/// <summary>
		/// Being const, callers embed this value when they compile.
		/// </summary>
		public const string Instance = "9B9FE79D-C055-48ac-94BA-BC22E3B328CA";
	}
}
