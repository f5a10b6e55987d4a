/*
 * Holds one static, writable prefix joining a database name with the dbo schema.
 */
using LanmeFen.DataBase;

namespace Minonex.ResourceManager
{
    /// <summary>
    /// RMDBConstants
    /// </summary>
    public class RMDBConstants
    {
        public static string RM_TABLE_PREFIX = "Minonex_ResourceManager.dbo.";
    }
}
