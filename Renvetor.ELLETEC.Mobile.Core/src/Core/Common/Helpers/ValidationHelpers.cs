using System;
using System.Text.RegularExpressions;

namespace Renvetor.ELLETEC.Core.Common.Helpers
{
    /// <summary>
    /// Checks of what a user types as an email address or a (US) phone number, with the patterns the app's pages use.
    /// </summary>
    public static class ValidationHelpers
    {
        private static readonly TimeSpan _timeout = TimeSpan.FromMilliseconds(100);

        public static bool IsValidEmail(string email)
        {
            return !string.IsNullOrWhiteSpace(email)
                && Regex.IsMatch(email.Trim(), @"^([a-zA-Z0-9_\-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([a-zA-Z0-9\-]+\.)+))([a-zA-Z]{2,}|[0-9]{1,3})(\]?)$", RegexOptions.CultureInvariant, _timeout);
        }

        /// <summary>
        /// True for a ten-digit US number, optionally after "1", written with or without parentheses, dashes and spaces.
        /// </summary>
        public static bool IsValidPhoneNumber(string phoneNumber)
        {
            return !string.IsNullOrWhiteSpace(phoneNumber)
                && Regex.IsMatch(Regex.Replace(phoneNumber, @"\s", string.Empty, RegexOptions.None, _timeout), @"^(1-?)?(\([2-9][0-8]\d{1}\)|[2-9][0-8]\d{1})-?[2-9]\d{2}-?\d{4}$", RegexOptions.None, _timeout);
        }
    }
}
