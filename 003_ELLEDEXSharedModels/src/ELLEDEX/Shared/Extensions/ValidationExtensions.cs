/*
 * Fluent validation: each check returns a (result, message) tuple with the caller's message passed
 * through unchanged, and the tuple Validate overload runs such checks in order and stops at the
 * first failure. The boolean overload just requires every predicate to hold.
 */
using System.Text.RegularExpressions;

namespace ELLEDEX.Shared.Extensions;

public static class ValidationExtensions
{
    /// <summary>
    /// True only when every predicate passes; All stops at the first false and returns true for an
    /// empty list.
    /// </summary>
    public static bool Validate<T>(this T obj, params Func<T, bool>[] predicates) =>
        predicates.All(p => p(obj));

    public static (bool result, string errorMessage) Validate<T>(this T obj, params Func<T, (bool, string)>[] predicates)
    {
        // Checks run in the given order and later ones are not evaluated, so only the first
        // failing message comes back.
        foreach (var predicate in predicates)
        {
            var (result, errorMessage) = predicate(obj);
            if (!result)
            {
                return (false, errorMessage);
            }
        }

        // No predicates, or all passed, means success with an empty message.
        return (true, string.Empty);
    }

    /// <summary>
    /// Comparisons are strict: a string of length 5 fails both IsGreaterThan(5) and IsLessThan(5).
    /// A null string throws here, since Length is read, so list IsNotNullOrWhitespace earlier in
    /// Validate.
    /// </summary>
    public static (bool result, string errorMessage) IsGreaterThan(this string a, int length, string errorMessage = "") =>
    (a.Length > length, errorMessage);

    public static (bool result, string errorMessage) IsLessThan(this string a, int length, string errorMessage = "") =>
        (a.Length < length, errorMessage);

    public static (bool result, string errorMessage) IsEqualToLength(this string a, int length, string errorMessage = "") =>
        (a.Length == length, errorMessage);

    public static (bool result, string errorMessage) IsNotNullOrWhitespace(this string a, string errorMessage = "") =>
        (!string.IsNullOrWhiteSpace(a), errorMessage);

    public static (bool result, string errorMessage) IsEqualToString(this string a, string b, string errorMessage = "") =>
        (a == b, errorMessage);

    public static (bool result, string errorMessage) IsValidEmailAddress(this string email, string errorMessage = "") =>
        (!string.IsNullOrEmpty(email) && Regex.IsMatch(email, @"^(([^<>()[\]\.,;:\s@\""]+(\.[^<>()[\]\.,;:\s@\""]+)*)|(\"".+\""))@(([^<>()[\]\.,;:\s@\""]+\.)+[^<>()[\]\.,;:\s@\""]{2,})$", RegexOptions.IgnoreCase), errorMessage);

    /// <summary>
    /// An empty string passes, since All over no characters is true, and char.IsDigit accepts
    /// Unicode digits beyond 0 to 9.
    /// </summary>
    public static (bool result, string errorMessage) ContainsOnlyDigits(this string a, string errorMessage = "") =>
        (a.All(c => char.IsDigit(c)), errorMessage);

    public static (bool result, string errorMessage) IsGreaterThan(this int a, int length, string errorMessage = "") =>
    (a > length, errorMessage);

    public static (bool result, string errorMessage) IsLessThan(this int a, int length, string errorMessage = "") =>
        (a < length, errorMessage);

    public static (bool result, string errorMessage) IsGreaterThan(this decimal a, decimal length, string errorMessage = "") =>
    (a > length, errorMessage);

    public static (bool result, string errorMessage) IsLessThan(this decimal a, decimal length, string errorMessage = "") =>
        (a < length, errorMessage);


}
