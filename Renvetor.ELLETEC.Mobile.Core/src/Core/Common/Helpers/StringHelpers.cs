using System.Globalization;

namespace Renvetor.ELLETEC.Core.Common.Helpers
{
    /// <summary>
    /// String helpers the view models use on email lists and tab names.
    /// </summary>
    public static class StringHelpers
    {
        /// <summary>
        /// Replaces the last occurrence of <paramref name="find"/>; the text is returned unchanged when it has none.
        /// </summary>
        public static string ReplaceLast(this string text, string find, string replace)
        {
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(find))
            {
                return text;
            }
            int index = text.LastIndexOf(find, StringComparison.Ordinal);
            return index < 0 ? text : text.Remove(index, find.Length).Insert(index, replace ?? string.Empty);
        }

        /// <summary>
        /// "FULL ACCESS" and "full access" both become "Full Access".
        /// </summary>
        public static string ToTitleCase(this string text)
        {
            return string.IsNullOrEmpty(text) ? text : CultureInfo.InvariantCulture.TextInfo.ToTitleCase(text.ToLowerInvariant());
        }
    }
}
