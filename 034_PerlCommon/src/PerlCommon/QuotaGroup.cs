/*
 * Holds one GUID string constant; const values are compiled into calling code, so changing it
 * requires rebuilding callers.
 */
using System.Runtime;

namespace Minonex.Services.Perl
{
    public class QuotaGroupID 
    {
        public const string WebHosting = "A053B184-325C-4f0b-9F45-0A3E095667CE";
    }
}
