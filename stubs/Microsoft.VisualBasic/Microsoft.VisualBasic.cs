// Stand-in for Microsoft.VisualBasic.dll, which Debian's Mono does not ship and whose NuGet
// package lacks these members. It holds only the four members that the register page calls:
// Strings.Trim, Strings.InStrRev, Strings.Right and Conversion.Str.
using System;
using System.Globalization;

namespace Microsoft.VisualBasic
{
    public static class Strings
    {
        // Removes leading and trailing spaces; "" for null.
        public static string Trim(string str)
        {
            return str == null ? "" : str.Trim(' ');
        }

        // 1-based position of the last occurrence of StringMatch in StringCheck, 0 if none.
        public static int InStrRev(string StringCheck, string StringMatch)
        {
            if (string.IsNullOrEmpty(StringCheck) || string.IsNullOrEmpty(StringMatch))
                return 0;
            return StringCheck.LastIndexOf(StringMatch, StringComparison.Ordinal) + 1;
        }

        // The last Length characters of str, the whole of it when shorter.
        public static string Right(string str, int Length)
        {
            if (Length < 0)
                throw new ArgumentException("Length must not be negative.", "Length");
            if (str == null)
                return "";
            return Length >= str.Length ? str : str.Substring(str.Length - Length);
        }
    }

    public static class Conversion
    {
        // A number's invariant text, with a leading space for the sign unless it is negative.
        public static string Str(object Number)
        {
            if (Number == null)
                throw new ArgumentNullException("Number");
            // Going through decimal makes a double outside decimal's range, such as 1E+30 or NaN,
            // throw OverflowException here, where the library's Str returns text for it.
            string text = Convert.ToString(Convert.ToDecimal(Number, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
            return text.StartsWith("-") ? text : " " + text;
        }
    }
}
