using System.Resources;
using System.Web;
using System.Web.SessionState;
using System;
using System.Globalization;

namespace LanmeFen.UI.I18N
{
	public class ResConsts
	{
		public static readonly string ResourceManager = "ResourceManager";

		public static readonly string Culture = "Culture";

		public static readonly string CILetterCode = "CICode";

		public static readonly string ExactAppPath = "ExactAppPath";

		public ResConsts()
		{
		}

	}

	public class GlobalStrings
	{
		private static bool IsI18nAvailable = true;

		/// <summary>
		/// Gets the localized version of the specified string.
		/// </summary>
		/// <param name="str">The string to localize. If str is of the format MSGID_x, where x is an integer,
		/// then this will return the resource identified by by MSGID_x in the .po file for the current culture</param>
		/// <returns>If the string passed in is of the format MSGID_x, and the resource is found
		/// in the current locale, then the localized version is returned. Else, this function returns 
		/// the same string as passed in.</returns>
		public static string GetString(string str)
		{

			if (!IsI18nAvailable || str == null || str == "" || !str.StartsWith("MSGID_"))
			{
				return str;
			}

			CultureInfo info = null;
			try
			{
				info = GlobalStrings.GetCurrentCultureInfo();


				System.Resources.ResourceManager RM = 
					(System.Resources.ResourceManager) HttpContext.Current.Application[ResConsts.ResourceManager];
				
				if(RM!=null && IsI18nAvailable)
				   return RM.GetString(str, info);
				else
				   return str;
			}
			catch{}
			return str;
			
		}



		public static CultureInfo GetCurrentCultureInfo()
		{					CultureInfo info = null;
			try
			{
				
				if(HttpContext.Current.Session==null)
				{
					info = GetCultureInfoFromRequest();
				}
				else
				{
					info = (CultureInfo)
						(HttpContext.Current.Session[ResConsts.Culture]);
				}
			}
			catch {}
		
			if(info == null)
			{
				info = new CultureInfo("en-US");
			}
			return info;
		}
	
		private static CultureInfo GetCultureInfoFromRequest()
		{
			string logLocale = null;
			HttpCookie langCookie = HttpContext.Current.Request.Cookies["login_language"];

			if (langCookie != null)
			{
				logLocale = langCookie.Value;
			}
			return new CultureInfo(LanmeFen.UI.I18N.Language.INSTANCE.GetCILanguageName(logLocale), false);
		}
	}

}
