using System;

using Minonex.WVH;
using Minonex.WVH.ServicePlugin;

namespace Minonex.Services.msftpsvc
{
    [InstanceQuota(GUIDs.Instance)]
    [QuotaGroup(QuotaGroupID.WebHosting)]
    public interface MSFTPConfig : IPluginConfig
    {
        /// <summary>
        /// TCP port this site will server requests for.
        /// </summary>
        [Optional, ParentModifiable]
        int FtpPort { get; set; }

        /// <summary>
        /// The maximum number of users.
        /// </summary>
        [ParentModifiable, Default(500)]
        long MaxConnections { get; set; }

        [ParentModifiable, Default(0)]
        int UserIsolationMode { get; set; }

        [SystemGenerated]
        long CurrentUsersCount { get; set; }

        [SystemGenerated]
        string UploaderGrpName { get; set; }

        /// <summary>
        /// enable or disable site
        /// </summary>
        [ParentModifiable, Optional, Default(true)]
        bool Status { get; set; }

        /// <summary>
        /// Is anonymous login allowed
        /// </summary>
        [ParentModifiable, Default(false)]
        bool AnonymousConnections { get; set; }

        /// <summary>
        /// If there is no activity within this time, service will drop the connection
        /// </summary>
        [OUModifiable, Default(900)]
        uint Timeout { get; set; }

        /// <summary>
        /// Enable or disable logging
        /// </summary>
        [OUModifiable, Default(true)]
        bool SiteLogs { get; set; }

        [OUModifiable, Default("W3C Extended Log File Format")]
        string LogType { get; set; }

        /// <summary>
        /// Set read marker
        /// </summary>
        [OUModifiable, Default(true)]
        bool IISPermRead { get; set; }

        /// <summary>
        /// Set write marker
        /// </summary>
        [OUModifiable, Default(false)]
        bool IISPermWrite { get; set; }

        /// <summary>
        /// Exit message
        /// </summary>
        [OUModifiable, Default("Exit Message")]
        string MessageExit { get; set; }

        /// <summary>
        /// Welcome message
        /// </summary>
        [OUModifiable, Default("Welcome Message")]
        string MessageWelcome { get; set; }

        /// <summary>
        /// Maximum clients
        /// </summary>
        [OUModifiable, Default("Maximum Connections Message")]
        string MessageMaxClients { get; set; }
    }

    [InstanceQuota(GUIDs.Instance)]
    [QuotaGroup(QuotaGroupID.WebHosting)]
    public interface MSFTPVSCConfig : MSFTPConfig, IPluginConfig
    {
        /// <summary>
        /// Virtual Server instance number, as recognized by IIS.
        /// </summary>
        [SystemGenerated, Export]
        int Index { get; set; }

        /// <summary>
        /// FTP URL to access this site.
        /// </summary>
        [SystemGenerated]
        string URL { get; set; }
    }

    public interface MSFTPVSCUserConfig : IPluginConfig
    {
        /// <summary>
        /// Enable logging access to user FTP site.
        /// </summary>
        [UserModifiable, Default(true)]
        bool UserLog { get; set; }

        /// <summary>
        /// enables Read Marker
        /// </summary>
        [UserModifiable, Default(true)]
        bool IISPermRead { get; set; }

        /// <summary>
        /// enables Write Marker
        /// </summary>
        [OUModifiable, Default(false)]
        bool IISPermWrite { get; set; }

        [SystemGenerated]
        string URL { get; set; }

        [SystemGenerated]
        int port { get; set; }

        [SystemGenerated]
        string homedir { get; set; }

        /// <summary>
        /// is user is ContentUploader
        /// </summary>
        [UserModifiable, Default(false)]
        bool ContentUploader { get; set; }
    }

    public interface MsftpSvcSCIConfig: MSFTPConfig, IPluginConfig
    {
        [ParentModifiable, Default(3)]
        int ServerSamplingInterval { get; set; }
    }
}
