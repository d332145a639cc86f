/*
 * Stands in for UnityEngine.WWW: a web request. Nothing is sent; the request completes at once
 * with no error and an empty answer. EscapeURL encodes for real.
 */
using System.Text;

namespace UnityEngine
{
    public class WWW
    {
        public WWW(string url)
        {
        }

        public string error { get { return null; } }

        /// <summary>
        /// Letters, digits and "-_." stay, a space becomes "+", every other UTF-8 byte "%XX".
        /// </summary>
        public static string EscapeURL(string s)
        {
            StringBuilder escaped = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(s))
            {
                char c = (char)b;
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.')
                    escaped.Append(c);
                else if (c == ' ')
                    escaped.Append('+');
                else
                    escaped.Append('%').Append(b.ToString("X2"));
            }
            return escaped.ToString();
        }
    }
}
