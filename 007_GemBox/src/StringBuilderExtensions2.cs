/*
 * StringBuilder helpers: take the text and empty the builder in one call, reverse a slice in
 * place, and read the code point at an index, joining a surrogate pair into one value.
 */
using System.Text;

internal static class StringBuilderExtensions2
{
    public static string ToStringAndClear(this StringBuilder builder)
    {
        string result = builder.ToString();
        // Setting Length to 0 empties the builder but keeps its capacity for reuse.
        builder.Length = 0;
        return result;
    }

    public static void ReverseRange(this StringBuilder builder, int start, int length)
    {
        // Example: start 2, length 5 gives half 2 and last 6, so indexes 2↔6 and 3↔5 swap and
        // index 4 stays. Length 0 or 1 swaps nothing.
        int half = length / 2;
        int last = start + length - 1;
        for (int i = 0; i < half; i++)
        {
            // Swaps UTF-16 units, so a surrogate pair inside the range ends up in reversed order.
            int left = start + i;
            int right = last - i;
            char value = builder[left];
            builder[left] = builder[right];
            builder[right] = value;
        }
    }

    public static int GetCodePointAt(this StringBuilder builder, int index)
    {
        return GetCodePointAt(builder, ref index);
    }

    public static int GetCodePointAt(this StringBuilder builder, ref int index)
    {
        char c = builder[index];
        // A lone high surrogate, one at the end, or any other char is returned as is, and index
        // stays where it was.
        if (!char.IsHighSurrogate(c) || index + 1 >= builder.Length || !char.IsLowSurrogate(builder[index + 1]))
        {
            return c;
        }
        char highSurrogate = c;
        StringBuilder stringBuilder = builder;
        char lowSurrogate = stringBuilder[++index];
        return char.ConvertToUtf32(highSurrogate, lowSurrogate);
    }
}
