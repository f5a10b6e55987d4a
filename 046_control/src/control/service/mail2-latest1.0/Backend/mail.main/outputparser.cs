/*
 * Splits output text into fields; an empty string yields no fields, not one empty field.
 */
using System;

namespace Minonex.Services.mail.Backend
{
    internal class outputparser
    {
        public static string[] ParseData(string data, char separator)
        {
            if (data == "") {
                return new string[0];
            }
            return data.Split(separator);
        }

        public static string[] ParseNLSeparatedData(string data)
        {
            // Normalizes CRLF and drops trailing newlines, so "a\r\nb\r\n" gives ["a","b"].
            return ParseData(data.Replace("\r\n", "\n").TrimEnd('\n'), '\n');
        }
    }
}
