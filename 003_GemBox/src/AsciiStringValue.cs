/*
 * Holds a string value of kind DataKind.Ascii that formats as its own segment. It also accepts an
 * int when the base assignment rejects the value.
 */
using System.Globalization;

internal sealed class AsciiStringValue : ValueBase<string>
  {
    public AsciiStringValue(ArraySourceFactory<string> source)
      : base(source)
    {
    }

    public AsciiStringValue(ValueSource2 source)
      : base(source)
    {
    }

    private AsciiStringValue(AsciiStringValue other)
      : base((ComparableValue)other)
    {
    }

    public override DataKind GetKey() => DataKind.Ascii;

    protected override string FormatText() => GetSegment();

    public override bool TrySetValue(object value)
    {
      if (base.TrySetValue(value))
        return true;
      // Ints are the only fallback and are stored as invariant-culture text, so 1234 becomes
      // "1234" with no group separators.
      if (value is int number)
      {
        SetValue(number.ToString(CultureInfo.InvariantCulture));
        return true;
      }
      return false;
    }

    public override IRecordNode Copy() => new AsciiStringValue(this);
  }
