using System;

namespace Minonex.CP.Lib
{
	/// <summary>
	/// How an uploaded branding file is stored by the engine (UploadBrandingBlob).
	/// </summary>
	public class FileFormat
	{
		/// <summary>As uploaded, byte for byte.</summary>
		public const int ORIGINAL = 1;
	}
}
