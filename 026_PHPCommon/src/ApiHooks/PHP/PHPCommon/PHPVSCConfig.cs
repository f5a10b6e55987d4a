/*
 * Defines a plugin configuration interface with one integer setting, tied by attributes to the
 * GUID strings declared alongside it.
 */
using Minonex.WVH;
using Minonex.WVH.ServicePlugin;

namespace Minonex.Services.PHP
{
    public class QuotaGroupID
    {
        public const string WebHosting = "A053B184-325C-4f0b-9F45-0A3E095667CE";
    }
    public struct GUIDs
    {
        public const string Instance = "675A434D-5BBC-456a-90FA-CD7FEA4D6509";
    }

    [InstanceQuota(GUIDs.Instance)]
    [QuotaGroup(QuotaGroupID.WebHosting)]
    public interface PHPVSCConfig : IPluginConfig
    {
        /// <summary>
        /// The value 1 is supplied through the Default attribute, since the interface itself holds
        /// no code.
        /// </summary>
        [Default(1)]
        [ParentModifiable]
        int PhpType { get; set; }
    }
}
