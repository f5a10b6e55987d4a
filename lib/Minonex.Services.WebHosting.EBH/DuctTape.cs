using System;

namespace Minonex.Services.WebHosting.EBH
{
	/// <summary>
	/// Binds a back-end step's errors to the error tag its caller gave: Put names the
	/// tag of the step that follows (per thread), Ensimize turns a failure's message into
	/// the product's error, under that tag.
	/// </summary>
	public class DuctTape
	{
		[ThreadStatic]
		private static string s_tag;

		/// <summary>The error tag of the steps that follow; null for none.</summary>
		public static void Put(string errortag)
		{
			s_tag = errortag;
		}

		/// <summary>Throws the failure's message as the product's error, tagged when a tag is set.</summary>
		public static void Ensimize(string message)
		{
			if (s_tag == null || s_tag == "")
			{
				throw new Exception(message);
			}
			throw new Exception(s_tag + ": " + message);
		}
	}
}
