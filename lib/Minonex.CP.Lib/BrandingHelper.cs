using System;
using System.IO;
using System.Web;
using LanmeFen.WVH;
using Minonex.WVH;

namespace Minonex.CP.Lib
{
	/// <summary>
	/// The branding files (style sheet, banner, logo) that apply to the current
	/// login, as its ISP or reseller uploaded them. The engine keeps each file under
	/// its type ("OrganizationCss", "ResellerBanner", "UserLogo"...) with the name it
	/// was uploaded under; a logo placed on the right has that name prefixed with
	/// "RI0549". The pages get the files through the web site: each one the login
	/// needs is written to brandingFiles/users/ under the login's name and type, and
	/// these copies are deleted when the login starts or ends, so that a new upload
	/// is picked up.
	/// </summary>
	public class BrandingHelper
	{
		private const string RIGHT_LOGO_PREFIX = "RI0549";
		private const string USER_FILES = "brandingFiles/users";

		private static BrandingHelper s_Instance = new BrandingHelper();

		public static BrandingHelper getInstance()
		{
			return s_Instance;
		}

		private static string FolderOnDisk
		{
			get { return Path.Combine(Globals.ExactApplicationPath, USER_FILES.Replace('/', Path.DirectorySeparatorChar)); }
		}

		/// <summary>The start of the copies' names for the current login.</summary>
		private static string LoginPrefix
		{
			get { return ConnectionManager.CurrentProvEngine().Login.user + "_"; }
		}

		/// <summary>
		/// The address of the branding file of the type that applies to the login, or
		/// null when none was uploaded; its uploaded name goes into fileName[0].
		/// </summary>
		public string GetBrandingFile(string[] fileName, string type)
		{
			IProvEngineConn conn = ConnectionManager.CurrentProvEngine();
			string uploaded = UploadedName(conn.ReadBrandingConfig(type));
			if (uploaded == null)
				return null;
			fileName[0] = uploaded;

			string copy = LoginPrefix + type + Path.GetExtension(uploaded);
			string onDisk = Path.Combine(FolderOnDisk, copy);
			if (!File.Exists(onDisk))
			{
				Directory.CreateDirectory(FolderOnDisk);
				using (FileStream file = new FileStream(onDisk, FileMode.Create))
				{
					byte[] contents = conn.ReadBrandingBlob(type);
					file.Write(contents, 0, contents.Length);
				}
			}
			return Globals.ApplicationPath + "/" + USER_FILES + "/" + HttpUtility.UrlPathEncode(copy);
		}

		/// <summary>Where the login's logo of this type goes: "left" or "right".</summary>
		public string getLogoPosition(string type)
		{
			string uploaded = UploadedName(ConnectionManager.CurrentProvEngine().ReadBrandingConfig(type));
			if (uploaded != null && uploaded.StartsWith(RIGHT_LOGO_PREFIX))
				return "right";
			return "left";
		}

		/// <summary>The name the current organization's own file of this type was uploaded under.</summary>
		public string getuploadedFileName(string type)
		{
			string uploaded = UploadedName(ConnectionManager.CurrentProvEngine().DownloadBrandingConfig(type));
			if (uploaded == null)
				return "";
			if (uploaded.StartsWith(RIGHT_LOGO_PREFIX))
				return uploaded.Substring(RIGHT_LOGO_PREFIX.Length);
			return uploaded;
		}

		/// <summary>Deletes the copies of the current login's branding files.</summary>
		public void deleteUserBrandingFile()
		{
			if (!Directory.Exists(FolderOnDisk))
				return;
			foreach (string file in Directory.GetFiles(FolderOnDisk, LoginPrefix + "*"))
				File.Delete(file);
		}

		/// <summary>
		/// The ISP's own HTML for the home page of an area ("siteadmin", "useradmin"):
		/// the file brandingFiles/isp/&lt;area&gt;.html of the site, or null if there is none.
		/// </summary>
		public static string GetISPCustomizedHtml(string area)
		{
			string file = Path.Combine(Path.Combine(Path.Combine(Globals.ExactApplicationPath, "brandingFiles"), "isp"), area + ".html");
			if (!File.Exists(file))
				return null;
			using (StreamReader reader = new StreamReader(file))
			{
				return reader.ReadToEnd();
			}
		}

		private static string UploadedName(EDictionary config)
		{
			if (config == null)
				return null;
			string name = config["value"] as string;
			if (name == null || name == "")
				return null;
			return name;
		}
	}
}
