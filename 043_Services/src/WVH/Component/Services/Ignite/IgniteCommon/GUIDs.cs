namespace Minonex.Services.Ignite
{
    /// <summary>
    /// GUIDs for all required instances and quotas
    /// </summary>
	public struct GUIDs
	{
		public const string Instance	= "B1AD6F2D-3290-4184-AE34-8C03CACFA391";
	}
}
