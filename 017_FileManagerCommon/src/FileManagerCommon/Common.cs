using Minonex.Interfaces.Common;

namespace Minonex.Services.FileManager
{
    /// <summary>
    /// List of all GUIDs used in this service.
    /// </summary>
    public class QuotaGroupID
    {
        /// <summary>
        /// Quota for the FileManager Service.
        /// </summary>
        public const string WebHosting = "A053B184-325C-4f0b-9F45-0A3E095667CE";
    }
    public struct GUIDs
    {
        public const string Instance = "046A4333-F988-4a1e-89C1-11CD9CC44909";
    }
}
