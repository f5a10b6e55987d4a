using System;

namespace Minonex.WVH
{
	/// <summary>
	/// What to export or import of a user.
	/// </summary>
	[Serializable]
	public class ExportImportOptionsUser
	{
		public string UserName;
		public string UserFolderLocation;
		public string Description;
		public bool WithAllServices;
		public UserServiceOptions[] SvcOptions;
	}
}
