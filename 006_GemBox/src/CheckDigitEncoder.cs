/*
 * Turns a string of decimal digits into a pattern string. It strips a separator text and checks
 * the length, then appends one pattern per digit and one for a computed check digit, with the same
 * text at the start and the end. BuildName runs the whole encoding.
 */
#nullable disable
using System;

internal sealed class CheckDigitEncoder : ValidatedText, IBarcodeEncoder
{
    /// <summary>
    /// Indexed by digit value 0 to 9; the computed check digit also falls in this range.
    /// </summary>
    private readonly string[] _patterns = new string[]
    {
        ResourceStrings.GetString (-1865234250),
        ResourceStrings.GetString (-1865234246),
        ResourceStrings.GetString (-1865234258),
        ResourceStrings.GetString (-1865234286),
        ResourceStrings.GetString (-1865234298),
        ResourceStrings.GetString (-1865230179),
        ResourceStrings.GetString (-1865234294),
        ResourceStrings.GetString (-1865234178),
        ResourceStrings.GetString (-1865234206),
        ResourceStrings.GetString (-1865234218)
    };

    public CheckDigitEncoder (string a)
    {
        Value = a;
    }

    private string Encode ()
    {
        Value = Value.Replace (ResourceStrings.GetString (-1865220544), string.Empty);

        // Only 5, 6, 9 or 11 characters are accepted; any other length is passed to Fail.
        switch (Value.Length)
        {
            case 5:
            case 6:
            case 9:
            case 11:
                break;
            default:
                Fail (ResourceStrings.GetString (-1865234214));
                break;
        }

        var result = ResourceStrings.GetString (-1865220809);
        int sum = 0;

        foreach (var digit in Value)
        {
            try
            {
                // A non-digit character makes Convert.ToInt32 throw, and the catch passes the
                // exception message on to Fail.
                int value = Convert.ToInt32 (digit.ToString ());
                result += _patterns [value];
                sum += value;
            }
            catch (Exception e)
            {
                Fail (ResourceStrings.GetString (-1865232634) + e.Message);
            }
        }

        // The check digit brings the sum to a multiple of 10. Digits 1,2,3,4,5 sum to 15,
        // remainder 5, so the check is 5; a sum of 20 has remainder 0, which gives check 0 rather
        // than 10.
        int remainder = sum % 10;
        int check = 10 - (remainder == 0 ? 10 : remainder);
        result += _patterns [check];
        result += ResourceStrings.GetString (-1865220809);
        return result;
    }

    protected override string BuildName () => Encode ();
}
