/*
 * Localizes exception messages and recognizes message IDs through GlobalStrings lookups.
 */
using System;
using System.Resources;
using System.Text;
using System.Web;
using System.Web.UI;
using Minonex.WVH;

namespace LanmeFen.UI.I18N
{
	/// <summary>
	/// Provides static methods for localizing messages
	/// </summary>
	public class Helper
	{
		public static string GetLocalizedMessage(System.Exception e)
		{
			// Any other exception, or one without details, uses its Message as the lookup key.
			// When there are arguments, the format and each argument are looked up separately,
			// then joined by String.Format.
			SDPException sdpe = e as SDPException;
			if (sdpe == null || sdpe.ExcDetails == null)
				return GlobalStrings.GetString(e.Message);

			if (sdpe.ExcDetails.Args.Length > 0)
			{
				string[] args = new string[sdpe.ExcDetails.Args.Length];
				for (int i=0; i<sdpe.ExcDetails.Args.Length; i++)
				{
					args[i] = GlobalStrings.GetString(sdpe.ExcDetails.Args[i]);	
				}

				return String.Format(GlobalStrings.GetString(sdpe.ExcDetails.Format), args);
			}
			return GlobalStrings.GetString(sdpe.ExcDetails.Format);	
		}

		public static bool IsMsgId(string str)
		{
			// Only non-null strings beginning with the exact prefix MSGID_ count as message IDs.
			if (str != null && !str.Equals("") && str.StartsWith("MSGID_"))
				return true;
			else
				return false;
		}
	}
}
