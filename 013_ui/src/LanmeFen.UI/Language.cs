/*
 * Singleton mapping English culture display names to culture names such as en-US. The map is built
 * once, from the subfolder names of the application's resources directory. Because the static
 * field constructs it and reads HttpContext.Current, the first use of the class must happen during
 * a request. A missing or empty resources directory falls back to four fixed entries.
 */
using System;
using System.Web;
using System.Collections;
using System.IO;
using System.Globalization;

namespace LanmeFen.UI.I18N
{
	public class Language
	{
		public static Language INSTANCE = new Language();
		private Hashtable LanguageMap;

		private Language ()
		{
			initLanguageList();
		}

		private void initLanguageList ()
		{
			string rootdir;
			// The resources directory is resolved under the physical path of the application root.
			rootdir = HttpContext.Current.Request.MapPath(HttpContext.Current.Request.ApplicationPath);
			DirectoryInfo rootDir = new DirectoryInfo(rootdir + "\\resources");
			if (rootDir.Exists)
			{
				DirectoryInfo[] availableDirs = rootDir.GetDirectories();
				
				if ((availableDirs == null) || (availableDirs.Length <= 0))
				{
					createDefaultLanguageList();
				}
				else
				{
					CultureInfo availCulInfo = null;
					LanguageMap = new Hashtable();
					foreach (DirectoryInfo dir in availableDirs)
					{
						try
						{
							// A folder name that is not a valid culture name throws
							// ArgumentException and is skipped.
							availCulInfo = new CultureInfo(dir.Name);
							// Duplicates are detected by culture name, so two folders resolving to
							// the same culture add one entry.
							if (!LanguageMap.ContainsValue(availCulInfo.Name))
							{
								LanguageMap.Add(availCulInfo.EnglishName, availCulInfo.Name);
							}
						}
						catch (ArgumentNullException)
						{
							continue;
						}
						catch (ArgumentException)
						{
							continue;
						}
						availCulInfo = null;
					}
					// Makes sure a folder-built map always contains en-US, the value
					// GetCILanguageName falls back to.
					if (!LanguageMap.ContainsValue("en-US")) {
						LanguageMap.Add("English (US)", "en-US");
					}
				}
			}
			else
			{
				createDefaultLanguageList();
			}
		}
		private void createDefaultLanguageList()
		{
			LanguageMap = new Hashtable();
			LanguageMap.Add("English (US)", "en-US");
			LanguageMap.Add("English (United Kingdom)", "en-GB");
			LanguageMap.Add("German (German)", "de-DE");
			LanguageMap.Add("French", "fr");
		}

		/* return list of available/supported languages */
		public ICollection LanguageList {
			get {
				return LanguageMap.Keys;
			}
		}

		/* check if a language is currently supported */
		public bool Exists(string language) {
			// Keys are English display names, so a culture name such as de-DE is not found here.
			return (language != null) && LanguageMap.ContainsKey(language);
		}

		public string GetCILanguageName(string language)
		{
			if ((language != null) && LanguageMap.ContainsKey(language))
			{
				// An unknown or null display name maps to en-US instead of failing.
				return (string)LanguageMap[language];
			}else {
				//return english as the default
				return "en-US";
			}
		}
		
		public string GetDefaultLanguage() {
			return "English (US)";
		}
		
		/// <summary>
		/// Reverse lookup by culture name, ignoring case, with a linear scan over the keys. It
		/// returns null when nothing matches.
		/// </summary>
		public string GetLanguageByLocale(string locale)
		{
			foreach (string key in LanguageMap.Keys)
			{
				if (String.Compare((string)LanguageMap[key], locale, true) == 0)
				{
					return key;
				}
			}
			return null;
		}
	}
}
