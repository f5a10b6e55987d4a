/*
 * Shared constants for the FTP backend: relative directory names, the service name passed to the
 * service-control calls, and a bytes-per-megabyte factor.
 */
using System.Security.Permissions;

using Microsoft.Win32;
using System.DirectoryServices;

using LanmeFen.WVH;
using Minonex.WVH;
using Minonex.WVH.ServiceBackendPlugin;
using LanmeFen.Backend;

// Minonex.Services.msftpsvc.Backend namespace
namespace Minonex.Services.msftpsvc.Backend
{
    /// <summary>
    /// Placeholder for the msftpsvc constants
    /// </summary>
    public class FTPConstants
    {
        public static readonly string FTPROOT = @"Inetpub\ftproot";
        public static readonly string LOGFILESDIR = "LogFiles";
        public static readonly string SERVICENAME = "msftpsvc";
        public static readonly string PUBLICDIR = @"Users\Public";
        /// <summary>
        /// Equals 1024 * 1024, so dividing 3145728 bytes by it gives 3.
        /// </summary>
        public const int BYTESINMB = 1048576;

        public FTPConstants()
        {
        }
    }
}
