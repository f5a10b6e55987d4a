using System;
using Minonex.WVH;

namespace LanmeFen.WVH
{
	/// <summary>
	/// Checks the format of the values typed into the forms (e-mail, IP address,
	/// domain name, user name, lists of these, free text, lengths) and throws the
	/// Validation*Exception that names the fault. An empty value passes the format
	/// checks: whether a field may be empty is the required-field validator's rule.
	/// Lists are separated by commas, semicolons or white space.
	/// </summary>
	public class Validator
	{
		private const int MaxEmailLength = 254;
		private const int MaxDomainLength = 255;
		private const int MaxLabelLength = 63;

		private const string EmailLocalChars = "!#$%&'*+-/=?^_`{|}~.";
		private const string SpecialChars = "`~!#^&*()|<>{}[];\"'";
		private static readonly char[] ListSeparators = new char[] { ',', ';', ' ', '\t', '\r', '\n' };

		public static void ValidateEmail(string email)
		{
			if (IsEmpty(email))
				return;
			if (email.Length > MaxEmailLength)
				throw new ValidationEmailLengthException(MaxEmailLength);

			int at = email.IndexOf('@');
			if (at <= 0 || at != email.LastIndexOf('@') || at == email.Length - 1)
				throw new ValidationEmailException();
			string local = email.Substring(0, at);
			string domain = email.Substring(at + 1);

			foreach (char c in local)
			{
				if (!IsAsciiLetterOrDigit(c) && EmailLocalChars.IndexOf(c) < 0)
					throw new ValidationEmailInvalidCharsException();
			}
			foreach (char c in domain)
			{
				if (!IsHostChar(c))
					throw new ValidationEmailInvalidCharsException();
			}
			if (local.StartsWith(".") || local.EndsWith(".") || local.IndexOf("..") >= 0)
				throw new ValidationEmailException();

			try
			{
				ValidateFQDN(domain);
			}
			catch (SDPException e)
			{
				throw new ValidationEmailException(e);
			}
		}

		public static void ValidateIPAddress(string ip)
		{
			if (IsEmpty(ip))
				return;
			string[] parts = ip.Split('.');
			if (parts.Length != 4)
				throw new ValidationIPException();
			foreach (string part in parts)
			{
				if (part.Length == 0 || part.Length > 3)
					throw new ValidationIPException();
				foreach (char c in part)
				{
					if (c < '0' || c > '9')
						throw new ValidationIPException();
				}
				if (Int32.Parse(part) > 255)
					throw new ValidationIPException();
			}
		}

		public static void ValidateIPAddressList(string list)
		{
			foreach (string ip in SplitList(list))
				ValidateIPAddress(ip);
		}

		/// <summary>
		/// A fully qualified domain name: at least two dot-separated labels of
		/// letters, digits and inner hyphens, 63 characters a label, 255 in all.
		/// </summary>
		public static void ValidateFQDN(string name)
		{
			if (IsEmpty(name))
				return;
			if (name.Length > MaxDomainLength)
				throw new ValidationDomainLengthException(MaxDomainLength);
			foreach (char c in name)
			{
				if (!IsHostChar(c))
					throw new ValidationDomainInvalidCharsException();
			}
			string[] labels = name.Split('.');
			if (labels.Length < 2)
				throw new ValidationDomainException();
			foreach (string label in labels)
				CheckLabel(label);
		}

		public static void ValidateFQDNList(string list)
		{
			foreach (string name in SplitList(list))
				ValidateFQDN(name);
		}

		/// <summary>
		/// The names a server is stored under: each a fully qualified domain name
		/// or a plain host name (a single label).
		/// </summary>
		public static void ValidateStoreFQDNList(string list)
		{
			foreach (string name in SplitList(list))
			{
				if (name.IndexOf('.') >= 0)
				{
					ValidateFQDN(name);
					continue;
				}
				foreach (char c in name)
				{
					if (!IsHostChar(c))
						throw new ValidationDomainInvalidCharsException();
				}
				CheckLabel(name);
			}
		}

		/// <summary>
		/// Letters, digits, '-', '_' and '.', not starting with a dot.
		/// </summary>
		public static void ValidateUsername(string name)
		{
			if (IsEmpty(name))
				return;
			if (name.StartsWith("."))
				throw new ValidationUsernameException();
			foreach (char c in name)
			{
				if (!IsAsciiLetterOrDigit(c) && c != '-' && c != '_' && c != '.')
					throw new ValidationUsernameException();
			}
		}

		/// <summary>
		/// Free text without the special characters `~!#^&amp;*()|&lt;&gt;{}[];"' .
		/// </summary>
		public static void ValidateAlfaNumericText(string text)
		{
			if (IsEmpty(text))
				return;
			if (text.IndexOfAny(SpecialChars.ToCharArray()) >= 0)
				throw new ValidationInvalidCharsException();
		}

		public static void ValidateStringLength(string text, int minLength, int maxLength, string name)
		{
			int length = text == null ? 0 : text.Length;
			if (length < minLength || length > maxLength)
				throw new ValidationStringLengthException(minLength.ToString(), maxLength.ToString());
		}

		private static void CheckLabel(string label)
		{
			if (label.Length == 0 || label.Length > MaxLabelLength)
				throw new ValidationDomainException();
			if (label.StartsWith("-") || label.EndsWith("-"))
				throw new ValidationDomainException();
		}

		private static string[] SplitList(string list)
		{
			if (IsEmpty(list))
				return new string[0];
			System.Collections.ArrayList entries = new System.Collections.ArrayList();
			foreach (string entry in list.Split(ListSeparators))
			{
				if (entry.Length > 0)
					entries.Add(entry);
			}
			return (string[]) entries.ToArray(typeof(string));
		}

		private static bool IsEmpty(string value)
		{
			return value == null || value.Length == 0;
		}

		private static bool IsAsciiLetterOrDigit(char c)
		{
			return (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9');
		}

		private static bool IsHostChar(char c)
		{
			return IsAsciiLetterOrDigit(c) || c == '-' || c == '.';
		}
	}
}
