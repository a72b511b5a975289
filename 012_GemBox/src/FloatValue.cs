/*
 * Holds a value of the EXIF Long type as an unsigned 32-bit number and formats it with the
 * invariant culture. Setting accepts whatever the base type accepts, plus int values that are not
 * negative. Clone goes through the private copy constructor, which passes the instance to the base
 * copy constructor.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;

internal sealed class FloatValue : ValueBase<uint>
{
  public FloatValue(ValueSeries<uint> rt)
    : base(rt)
  {
  }

  public FloatValue(ValueSource anchor)
    : base(anchor)
  {
  }

  private FloatValue(FloatValue other)
    : base((CellBase) other)
  {
  }

  [SpecialName]
  public override ExifDataType __n5c823e16faed35d9e056b4b6() => ExifDataType.Long;

  [SpecialName]
  protected override string FormatValue() => this.__n06d97ed39e23cd8443033bed().ToString((IFormatProvider) CultureInfo.InvariantCulture);

  /// <summary>
  /// The base conversion is tried first. An int is taken only when it is not negative: 5 is stored
  /// as 5u and returns true, while -1 changes nothing and returns false. Any other type also
  /// returns false.
  /// </summary>
  public override bool TrySetValue(object A_1)
  {
    if (base.TrySetValue(A_1))
      return true;
    if (A_1 is int num)
    {
      if (num >= 0)
      {
        this.__ne0572316f911211fc5152115((uint) num);
        return true;
      }
      return false;
    }
    return false;
  }

  public override CloneableValue Clone()
  {
    return new FloatValue(this);
  }
}
