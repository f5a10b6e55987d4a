using Minonex.WVH;
using Minonex.WVH.ServicePlugin;

namespace Minonex.Services.WebHosting
{
  #region WebHostingConfig

  /// <summary>
  /// This is the config interface tagged with a GUID association
  /// The system com plus components use this interface to persist the config
  /// </summary>
  
  [QuotaGroup(GUIDs.WebHosting)]
  public interface WebHostingConfig : IPluginConfig
  {
    #region Methods which require documentation

    #region home directory

    #region home directory

    /// <summary>
    /// This property represent the home directory - the root directory of the customer
    /// </summary>
    [SystemGenerated]
    [Export]
      string homedir { get; set; }
    #endregion

    #endregion

    #region ip based

    #region IP based

    /// <summary>
    /// External component should use this property to retrieve the ip 
    /// </summary>
    [ParentModifiable, Optional]
    [Export]
      string ip { get; set; }

    /// <summary>
    /// External component should use this property to check if IP based hosting is enabled
    /// </summary>
    [Export ,Optional,ParentModifiable]
      bool IsIpbased { get; set; }

    /// <summary>
    ///  External component should use this property to retrieve the NAS associted with the organization.
    /// </summary>
    [ParentModifiable,Export, Optional]
      string NAS { get; set; }

    /// <summary>
    /// External component should use this property to check if NAS based hosting is enabled
    /// </summary>
    [Export,ParentModifiable,Optional]
      bool IsNASbased { get; set; }

    /// <summary>
    /// This property indicates if the IP address should not be modified by the user interface
    /// and customer care.
    /// </summary>
    [Export, ParentModifiable, Optional]
      bool IPSelection { get; set; }

    /// <summary>
    /// This property holds the current IP address
    /// </summary>
    [Export, ParentModifiable, Optional]
    string currentIP { get; set; }

    /// <summary>
    /// This property indicates if the change ip notification should be sent
    /// </summary>
    [Export,ParentModifiable, Default(false)]
      bool ChangeIPNotification { get; set; }

    /// <summary>
    /// This property indicates if the change ip notification should always be sent
    /// </summary>
    [Export,ParentModifiable,Default(false)]
      bool GlobalChangeIPNotification { get; set; }


    #region other fields

    /// <summary>
    /// This property holds the netmask
    /// </summary>
    [ParentModifiable, Optional]
      string netmask { get; set; }

    /// <summary>
    /// This property holds the scopeid
    /// </summary>
    [ParentModifiable, Optional]
      string scopeID { get; set; }

    #endregion

    #endregion

    #region Other Config  fields

    /// <summary>
    /// This property holds the server
    /// </summary>
    [Export, SystemGenerated]
      string Server { get; set; }
    #endregion

    #endregion

    #region Quotas

    /// <summary>
    /// This property holds the number of mbs a customer can use
    /// q:name=\Web Hosting\Service Resource\Disk Space Quota
    /// </summary>
    [ParentModifiable, Default(25), Quota(GUIDs.DiskSpace, GUIDs.WebHosting)]
      int DiskQuota { get; set; }

    /// <summary>
    /// This field keeps track of the old disk quota
    /// </summary>
    [SystemGenerated]
      int OldDiskQuota { get; set; }

    /// <summary>
    /// This property holds the amount of the data a customer can transfer
    /// q:name=\Web Hosting\Service Resource\Bandwidth Quota
    /// </summary>
    [ParentModifiable, Default(1024), Quota(GUIDs.Bandwidth, GUIDs.WebHosting)]
      int BandwidthQuota { get; set; }

    /// <summary>
    /// This property holds the number of maximum users of the organization
    /// q:name=\Web User\Service Resource\Number of Users
    /// </summary>
    [ParentModifiable, Default(2), MinLimit("CurrentUsersCount") ,Quota(GUIDs.NumUsers, GUIDs.WebHosting),Export]
      long MaxUsers { get; set; }

    /// <summary>
    /// This property keeps track of the number of users that are currently created
    /// </summary>
    [SystemGenerated, Default(0)]
    long CurrentUsersCount { get; set; }

    #endregion

    #region bandwidth
    /// <summary>
    /// This property indicates when the billing cycle begins
    /// </summary>
    [ParentModifiable, Default(1)]
        int BillingCycleStartDay { get; set; }

    /// <summary>
    /// This property indicates what actions to take when the bandwidth is over
    /// Send warning mail
    /// </summary>
    [Default(true), ParentModifiable]
        bool BandwidthActionSendMail { get; set; }

    /// <summary>
    /// This indicates if the account should be stopped if over bandwidth
    /// </summary>
    [Default(false),ParentModifiable]
        bool BandwidthActionStopOrganization { get; set; }
    
    /// <summary>
    /// This property indicates if the bandwidth quota is used. 
    /// </summary>
    [Default(false),ParentModifiable]
        bool BandwidthCapped { get; set; }

    /// <summary>
    /// This property indicates if the bandwidth is capped
    /// </summary>
    [ParentModifiable, Default(false)]
        bool OldBandwidthCapped { get; set; }
    #endregion
    #endregion

  }
  #endregion


}
