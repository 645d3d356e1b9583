/*
 * Appends the English ordinal suffix to an integer.
 */
namespace ELLEDEX.Shared.Extensions;

public static class ExtensionMethods
{
    public static string Ordinal(this int number)
    {
        // Only the last two digits decide: 112 leaves 12, inside 11 to 13, so "112th"; 23 leaves
        // 3, so "23rd"; negatives keep a negative remainder and get "th".
        var numberStr = number.ToString();

        //if one of following numbers appear, return 'th'
        numberStr += (number %= 100) is >= 11 and <= 13 ? "th" : (number % 10) switch
        {
            1 => "st",
            2 => "nd",
            3 => "rd",
            _ => "th"
        };
        return numberStr;
    }
}
