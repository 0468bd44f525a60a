/*
 * Extension method that upper-cases only the first character of a string.
 */
using System;

namespace GuestJourney.Shared.DTOs.Backend
{
    public static class StringExtensions
    {
        public static string FirstCharToUpper(this string input)
        {
            switch (input)
            {
                case null: throw new ArgumentNullException(nameof(input));
                case "": throw new ArgumentException($"{nameof(input)} cannot be empty", nameof(input));
                // Uses the current culture, so "hotel" becomes "Hotel" while the rest stays as
                // given, and "aBC" becomes "ABC".
                default: return input[0].ToString().ToUpper() + input.Substring(1);
            }
        }
    }
}
