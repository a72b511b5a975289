/// <summary>
/// Value that is absent, a 64-bit integer or text, with the state encoded by the text field alone.
/// Null text means absent, which is also the default struct; empty text means the number field
/// holds the value; non-empty text means text. Parse, equality, hashing and formatting all branch
/// on these three states. Because the string constructor stores text as given, new
/// StringOrNumber("") is the same value as the number 0.
/// </summary>
internal readonly struct StringOrNumber : System.IEquatable<StringOrNumber>, System.IFormattable
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly string text;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly long number;

    public StringOrNumber(string text)
    {
        this.text = text;
        
        number = 0L;
    }

    public StringOrNumber(long number)
    {
        // Empty text marks the number state, so text is never null here.
        text = string.Empty;
        
        this.number = number;
    }

    public bool IsNull()
    {
        return text == null;
    }

    public bool IsEmpty()
    {
        return text != null && text.Length == 0;
    }

    public string GetText()
    {
        return text;
    }

    public long GetNumber()
    {
        return number;
    }

    /// <summary>
    /// Returns the text for text values and null for absent ones, and the boxed number otherwise.
    /// </summary>
    public object GetValue()
    {
        if(!IsEmpty())
            return text;

        return number;
    }

    public static StringOrNumber Parse(string text)
    {
        if(!string.IsNullOrEmpty(text))
        {
            long parsed;
            
            // NumberStyles.Integer accepts leading and trailing white space and a leading sign
            // under invariant rules. So " -7 " becomes the number -7, while "1.5" or a value
            // beyond the range of long stays text.
            if(!long.TryParse(text, System.Globalization.NumberStyles.Integer, (System.IFormatProvider)System.Globalization.NumberFormatInfo.InvariantInfo, out parsed))
                return new StringOrNumber(text);
            
            return new StringOrNumber(parsed);
        }
        
        // Null or empty input yields the absent value.
        return default(StringOrNumber);
    }

    public double ResolveValue(AngleLookup lookup)
    {
        // Text is looked up by name; numbers are used directly.
        if(!IsEmpty())
            return lookup[GetText()];

        return GetNumber();
    }

    public double ResolveScaled(AngleLookup lookup)
    {
        return NumberMath.Scale(ResolveValue(lookup));
    }

    public double ResolveTruncated(AngleLookup lookup)
    {
        return NumberMath.Truncate(ResolveValue(lookup));
    }

    /// <summary>
    /// The hash follows the same three states as Equals: absent hashes to 0, and numbers and texts
    /// hash their own value.
    /// </summary>
    public override int GetHashCode()
    {
        if(!IsNull())
        {
            if(!IsEmpty())
            {
                return GetText().GetHashCode();
            }

            return GetNumber().GetHashCode();
        }

        return 0;
    }

    /// <summary>
    /// Absent equals only absent, and a number never equals text; for example, text "5" differs
    /// from the number 5.
    /// </summary>
    public bool Equals(StringOrNumber other)
    {
        if(IsNull())
        {
            return other.IsNull();
        }

        if(IsEmpty())
        {
            if(!other.IsEmpty())
            {
                return false;
            }

            return GetNumber() == other.GetNumber();
        }

        if(other.IsEmpty())
        {
            return false;
        }

        return GetText() == other.GetText();
    }

    public override bool Equals(object obj)
    {
        if(obj is StringOrNumber)
        {
            StringOrNumber other = (StringOrNumber)obj;

            return Equals(other);
        }

        return false;
    }

    public override string ToString()
    {
        return ToString((string)null, (System.IFormatProvider)null);
    }

    public string ToString(string format, System.IFormatProvider provider)
    {
        if(IsNull())
        {
            return string.Empty;
        }

        if(!IsEmpty())
        {
            return GetText();
        }

        // Only numbers use the format and provider; text is returned unchanged.
        return GetNumber().ToString(format, provider);
    }

    public static bool operator ==(StringOrNumber left, StringOrNumber right)
    {
        return left.Equals(right);
    }

    public static bool operator !=(StringOrNumber left, StringOrNumber right)
    {
        return !(left == right);
    }

    public static implicit operator StringOrNumber(string value)
    {
        return new StringOrNumber(value);
    }

    public static implicit operator StringOrNumber(long value)
    {
        return new StringOrNumber(value);
    }

    public static implicit operator StringOrNumber(int value)
    {
        return new StringOrNumber((long)value);
    }
}
