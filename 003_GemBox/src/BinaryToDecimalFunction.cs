/*
 * Converts a text value made of binary digits into a number value. The single argument, or the
 * first cell of a reference, is read as text. Text of up to nine characters is parsed as plain
 * binary. A ten-character text keeps its last nine characters as bits and uses its first character
 * to choose between plain parsing and a complement-plus-one path. Characters other than 0 and 1
 * among the bits end in #NUM through the FormatException catch.
 */
using System;

internal sealed class BinaryToDecimalFunction : FunctionBase2, IImageMixer
{
    public BinaryToDecimalFunction()
    {
    }

    /// <summary>
    /// Shared instance handed out through the IImageMixer interface.
    /// </summary>
    public static IImageMixer Instance = new BinaryToDecimalFunction();

    public override Expression Evaluate(int rowIndex, int columnIndex, Expression a)
    {
        string text;
        if (a is ReferenceValue)
        {
            ReferenceValue reference = (ReferenceValue)a;
            text = ValueConverter3.ToText(reference.GetValueAt(reference.GetFirstIndex()));
        }
        else
        {
            text = ValueConverter3.ToText(a);
        }
        if (text.Length > 10)
        {
            return ErrorValue.Num;
        }
        string text2;
        bool flag;
        if (text.Length < 10)
        {
            text2 = text;
            flag = true;
        }
        else
        {
            text2 = text.Substring(1);
            flag = text.StartsWith(StringTable.GetLabel(-535580147));
        }
        string text3;
        try
        {
            if (flag)
            {
                text3 = this.ParseBinary(text2).ToString();
            }
            else
            {
                string s = BinaryToDecimalFunction.Complement(text2);
                int num = this.ParseBinary(s);
                num++;
                text3 = StringTable.GetLabel(-535577421) + num.ToString();
            }
        }
        catch (FormatException)
        {
            return ErrorValue.Num;
        }
        return new NumberValue((double)long.Parse(text3));
    }

    private int ParseBinary(string bin)
    {
        int num = 0;
        int length = bin.Length;
        int num2 = length - 1;
        for (int i = 0; i < length; i++)
        {
            // Each character must parse as a single integer digit that is 0 or 1.
            int digit = int.Parse(bin.Substring(i, 1));
            if (digit > 1)
            {
                throw new FormatException();
            }
            // Weights each digit by 2 to the power of its distance from the end, so "101" sums 4 +
            // 0 + 1 = 5; an empty string returns 0.
            int num3 = (int)(digit * Math.Pow(2.0, (double)num2));
            num += num3;
            num2--;
        }
        return num;
    }

    private static string Complement(string bin)
    {
        // XOR with a mask of bin.Length one bits flips every bit, and Convert.ToString drops
        // leading zeros, so the loop pads the result back to the original width. For "001", 1 ^ 7
        // = 6 gives "110" with no padding, and the caller's +1 then yields 7.
        string text = Convert.ToString(Convert.ToInt64(bin, 2) ^ (1L << bin.Length) - 1L, 2);
        while (text.Length < bin.Length)
        {
            text = StringTable.GetLabel(-535580147) + text;
        }
        return text;
    }

    public Expression Evaluate(Expression[] args, EvalContext context)
    {
        if (args.Length != 1)
        {
            return ErrorValue.Value;
        }
        return this.Evaluate(context.GetRowIndex(), context.GetColumnIndex(), args[0]);
    }
}
