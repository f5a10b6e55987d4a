/*
 * Checks DNS names against letters, digits and hyphens: a single record label, or a zone name
 * split on dots with each label checked alike. Each method returns false with a message at the
 * first failed rule, else true with an empty message.
 */
using System;
using System.Runtime;
using System.Text.RegularExpressions;


namespace Minonex.Services.DNS
{
    public class DNSGeneraicValidator
    {
        public static bool RecordNameValidate(string data, out string ErrorMessage)
        {
            string strRegex = @"[a-zA-Z0-9-]+";

            // A leading hyphen is rejected first, because the character check below would accept
            // it.
            if (data.StartsWith("-"))
            {
                
                ErrorMessage = "Invalid character '-' at the begining";
                return false;
                
               
            }

            // Match finds the first run of allowed characters, which equals the input only if
            // every character is allowed: "ab_c" matches "ab" and fails. An empty label gives an
            // empty match and passes.
            Match result = Regex.Match(data, strRegex);
            string temp = result.ToString();

						if (temp != data)
						{
							ErrorMessage = "Input contains invalid characters";
							return false;
						}

						// Exactly 63 characters passes; 64 fails.
						if (data.Length > 63)
						{
							ErrorMessage = "Input should be less than 63 characters";
							return false;
						}

						ErrorMessage = "";
						return true;
					}

        public static bool ZoneNameValidate(string zonename, out string ErrorMessage)
        {
            if (null == zonename || "" == zonename)
            {
                ErrorMessage = "Empty zone name";
                return false;
            }

            String[] strArray = zonename.Split('.');
            foreach (string data in strArray)
            {
                string strRegex = @"[a-zA-Z0-9-]+";

                if (data.StartsWith("-"))
                {

                    ErrorMessage = "Invalid character '-' at the begining";
                    return false;


                }

                Match result = Regex.Match(data, strRegex);
                string temp = result.ToString();

                

                if (temp != data)
                {
                    ErrorMessage = "Input contains invalid characters";
                    return false;
                }
                ErrorMessage = "";             
            }
            // This limit applies to the whole dotted name, not to each label.
            if (zonename.Length > 63)
            {
                ErrorMessage = "Input should be less than 63 characters";
                return false;
            }

            ErrorMessage = "";
            return true;

        }
    }
} 
