namespace ELLEDEX.Client.Shared.Helper;

/// <summary>
/// Prices are held as integer tenths, for example 1.5 becomes 15.
/// </summary>
public static class PriceConversionHelper
{
    /// <summary>
    /// Converts a decimal price to an integer representation, multiplying by 10.
    /// </summary>
    /// <param name="price">The decimal price to convert.</param>
    /// <returns>An integer representation of the price.</returns>
    /// <exception cref="OverflowException">Thrown if the converted value is out of the range of a 32-bit signed integer.</exception>
    public static int DecimalToInt(this in decimal price)
    {
        // Convert.ToInt32 rounds to even, so 1.25 times 10 gives 12.5 and then 12, and fractions
        // below a tenth are lost.
        return Convert.ToInt32(price * 10);
    }

    /// <summary>
    /// Tries to convert a decimal value to an integer by multiplying it by 10.
    /// </summary>
    /// <param name="val">The decimal value to convert.</param>
    /// <param name="intVal">When this method returns, contains the integer value if the conversion was successful. Otherwise, it contains the default value (0).</param>
    /// <returns>true if the conversion was successful; otherwise, false.</returns>
    public static bool TryDecimalToInt(this in decimal val, out int intVal)
    {
        decimal tempVal = val * 10;

        // The range is checked before converting so out-of-range input returns false rather than
        // throwing OverflowException.
        if (tempVal > int.MaxValue || tempVal < int.MinValue)
        {
            intVal = default;
            return false;
        }

        intVal = Convert.ToInt32(tempVal);
        return true;
    }
    
    /// <summary>
    /// Converts a price from an integer to a decimal representation, dividing by 10.
    /// </summary>
    /// <param name="price">The price to convert, expressed as an integer.</param>
    /// <returns>The converted price as a decimal.</returns>
    public static decimal IntToDecimal(this in int price) =>
        price / 10.0m;
}
