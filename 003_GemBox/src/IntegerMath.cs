#nullable disable
using System.Linq;


internal sealed class IntegerMath
{
    public IntegerMath()
    {
    }

    /// <summary>
    /// Counts the right shifts needed to reach zero. Example: 40 needs six shifts, giving 5, since
    /// 32 ≤ 40 &lt; 64. Zero or negative input throws.
    /// </summary>
    public static int Log2Floor(int value)
    {
        if (value <= 0)
        {
            throw new System.ArgumentException(value.ToString() + StringTable.GetLabel(-535654345));
        }

        int result = -1;
        int remaining = value;
        while (remaining > 0)
        {
            remaining >>= 1;
            result++;
        }
        return result;
    }

    /// <summary>
    /// Tries multiples of the larger value until one divides by the smaller; at most `smaller`
    /// iterations. Example: 4 and 6 gives 6, then 12, so the result is 12. The product can overflow
    /// int for large inputs.
    /// </summary>
    public static int LeastCommonMultiple(int first, int second)
    {
        if (first <= 0 || second <= 0)
        {
            throw new System.ArgumentException(StringTable.GetLabel(-535654365));
        }

        int larger;
        int smaller;
        if (first > second)
        {
            larger = first;
            smaller = second;
        }
        else
        {
            larger = second;
            smaller = first;
        }

        for (int factor = 1; factor <= smaller; factor++)
        {
            if (larger * factor % smaller == 0)
            {
                return factor * larger;
            }
        }

        throw new System.InvalidOperationException(StringTable.GetLabel(-535653489) + first.ToString() + StringTable.GetLabel(-535572382) + second.ToString());
    }

    /// <summary>
    /// Folds from the last element toward the first; at least two values are required. Only
    /// elements before the last two are checked here, and the last two are checked inside
    /// LeastCommonMultiple.
    /// </summary>
    public static int LeastCommonMultipleOf(int[] values)
    {
        if (values.Length < 2)
        {
            throw new System.InvalidOperationException(StringTable.GetLabel(-535653417));
        }

        int result = LeastCommonMultiple(values[values.Length - 1], values[values.Length - 2]);
        for (int i = values.Length - 3; i >= 0; i--)
        {
            if (values[i] <= 0)
            {
                throw new System.ArgumentException(StringTable.GetLabel(-535653624));
            }
            result = LeastCommonMultiple(result, values[i]);
        }
        return result;
    }

    /// <summary>
    /// Returns 0 whenever either input is 0, rather than the other value. Example: 12 and 18 gives
    /// remainders 6, then 0, so the result is 6.
    /// </summary>
    public static int GreatestCommonDivisor(int first, int second)
    {
        if (first < 0 || second < 0)
        {
            throw new System.ArgumentException(StringTable.GetLabel(-535653525));
        }

        int larger;
        int smaller;
        if (first > second)
        {
            larger = first;
            smaller = second;
        }
        else
        {
            larger = second;
            smaller = first;
        }

        if (smaller == 0)
        {
            return 0;
        }

        int divisor = smaller;
        while (divisor != 0)
        {
            int remainder = larger % divisor;
            larger = divisor;
            divisor = remainder;
        }
        return larger;
    }

    /// <summary>
    /// A zero anywhere makes the pair call return 0, and the 0 then propagates through every later
    /// step.
    /// </summary>
    public static int GreatestCommonDivisorOf(int[] values)
    {
        if (values.Length < 2)
        {
            throw new System.InvalidOperationException(StringTable.GetLabel(-535653417));
        }

        int result = GreatestCommonDivisor(values[values.Length - 1], values[values.Length - 2]);
        for (int i = values.Length - 3; i >= 0; i--)
        {
            if (values[i] < 0)
            {
                throw new System.ArgumentException(StringTable.GetLabel(-535653624));
            }
            result = GreatestCommonDivisor(result, values[i]);
        }
        return result;
    }
}
