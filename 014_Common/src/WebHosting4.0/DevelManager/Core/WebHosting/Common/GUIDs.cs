namespace Minonex.Services.WebHosting
{
  /// <summary>
  /// This class is used to define all the GUID's used in the product.
  /// Here we define all the GUID's which will equate a resource defined in the common xml.
  /// All the GUID use to equate a resource with the in built quota, also are defined here.
  /// </summary>
  public class GUIDs
  {
   /// <summary>
   /// GUID is used to associate a resource with the config
   /// </summary>
    public const string WebHosting = "A053B184-325C-4f0b-9F45-0A3E095667CE";

     /// <summary>
     /// GUID is used to associate a resource with the DiskQuota
     /// </summary>
    public const string DiskSpace = "F0758450-3059-459e-8549-999EFD94A8E9";

    /// <summary>
    /// GUID is used to associate a resource with the BandwidthQuota
    /// </summary>
    public const string Bandwidth = "E365F62C-76A1-4167-B08A-75443F8D488C";

    /// <summary>
     /// GUID is used to associate a resource with the number of MaxUsers
    /// </summary>
    public const string NumUsers = "B4317C72-E9F9-4954-8D26-BEBBC5F5D6F4";
  }


}
