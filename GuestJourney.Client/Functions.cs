using System.Linq;
using System.Net;
using System.Text.RegularExpressions;

namespace GuestJourney.Client
{
    public static class Functions
    {
        /// <summary>
        /// Pastes into the HTML editors as text: whatever markup the source brings (styles, classes, Word's
        /// comments and tags) is dropped, and only the text stays, with its line breaks.
        /// </summary>
        public static string OnPasteText(string html)
        {
            if (string.IsNullOrEmpty(html))
            {
                return html;
            }

            var text = Regex.Replace(html, @"<!--.*?-->|<(style|script|head)\b.*?</\1\s*>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<br\b[^>]*>|</(p|div|li|h[1-6]|tr)\s*>", "\n", RegexOptions.IgnoreCase);
            text = WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", ""));
            var lines = text.Replace("\r", "").Split('\n')
                .Select(line => Regex.Replace(line, @"\s+", " ").Trim().Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;"));
            return Regex.Replace(string.Join("<br>", lines), "^(<br>)+|(<br>)+$", "");
        }
    }
}
