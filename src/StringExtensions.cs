/*
 * One helper turns decimal character references into characters; the other uppercases a leading
 * lowercase letter.
 */
using System;
using System.Text.RegularExpressions;

public static class StringExtensions
{
    public static string DecodeHtmlChars(this string source)
    {
        if (string.IsNullOrEmpty(source))
            return string.Empty;

        // Each piece after the first followed a "&#" marker, so "A&#66;C" splits into "A" and
        // "66;C", and the second becomes "BC". A piece with no ';' or a non-decimal code keeps its
        // marker.
        string[] arrays = source.Split(new string[] { "&#" }, StringSplitOptions.None);
        for(int i=1; i < arrays.Length; i++)
        {
            int index = arrays[i].IndexOf(';');
            if (index < 0)
            {
                arrays[i] = "&#" + arrays[i];
                continue;
            }
            string part = arrays[i].Substring(0, index);
            try
            {
                int charCode = System.Convert.ToInt32(part);
                
                arrays[i] = ((char)charCode) + arrays[i].Substring(index+1);
            }
            catch
            {
                arrays[i] = "&#" + arrays[i];
            }
        }

        // "&amp;" is unescaped last, so "&amp;#66;" yields "&#66;" and not "B".
        return String.Join(string.Empty, arrays).Replace("&amp;", "&");
    }

    public static string Pascal(this string source)
    {
        return Regex.Replace(source, "^[a-z]", m => m.Value.ToUpper());
    }
}
