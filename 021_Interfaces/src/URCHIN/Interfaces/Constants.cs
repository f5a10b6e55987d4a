/*
 * Declares two GUID-format string constants that other code references by name.
 */
#region Usings
using global::System;
using global::System.Collections.Generic;
using global::System.Text;

using global::Minonex.Services.Urchin;
#endregion

namespace Minonex.Services.Urchin
{
    public class QuotaGroupID
    {
        /// <summary>
        /// Const, so callers embed this value at compile time and must be rebuilt if it changes.
        /// </summary>
        public const string WebHosting = "A053B184-325C-4f0b-9F45-0A3E095667CE";
    }

    public struct GUIDs { 
        public const string Instance ="FD496923-D6DA-4389-B762-DC22BB6DEFF1";
    }
}
