using Minonex.WVH;
using Minonex.WVH.ServicePlugin;

namespace Minonex.Services.WebHosting
{
  /// <summary>
  /// This is the config used by the vscu component
  /// </summary>
  public interface WebHosting_VSCU_Config:IPluginConfig
  {
    #region Methods which require documentation

    #region home directory

    #region home directory

    /// <summary>
    /// This property represent the home directory - the root directory of the reseller
    /// </summary>
    [SystemGenerated]
    string homedir {get;set;}

    #endregion

    #endregion

    #endregion
  }
}
