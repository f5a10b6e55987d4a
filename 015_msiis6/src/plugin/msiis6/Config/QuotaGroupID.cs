/*
 * Holds the GUID string for the WebHosting quota group attribute.
 */
using Minonex.WVH;

namespace Minonex.Services.msftpsvc
{
    public class QuotaGroupID
    {
        public const string WebHosting = "A053B184-325C-4f0b-9F45-0A3E095667CE";
    }
}
