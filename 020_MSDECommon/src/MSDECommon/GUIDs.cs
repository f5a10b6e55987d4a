/*
 * Provides one fixed GUID string as a compile-time constant.
 */
namespace Minonex.Services.MSDE
{
    public struct GUIDs
    {
        /// <summary>
        /// Being const, this value is copied into code that uses it, so changing it means
        /// rebuilding those callers.
        /// </summary>
        public const string Instance = "0D25F841-D9F1-43EF-B0E3-B2B2C2466B55";
    }
}
