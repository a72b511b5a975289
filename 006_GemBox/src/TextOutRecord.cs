/*
 * An immutable text-output metafile record. It holds an origin, option bits, fill, border, x and y
 * scale, an optional rectangle and the text. All of these are set once by the private constructor
 * or copied by the protected copy constructor that Clone uses. Getters expose each field
 * unchanged. Equality, hashing and debug printing cover every field plus the base record.
 */
using System;
using System.Collections.Generic;
using System.Text;

internal sealed class TextOutRecord : EmfRecord
{
  private readonly int originX;
  private readonly int originY;
  private readonly uint options;
  private readonly TextFill fill;
  private readonly TextBorder border;
  private readonly float scaleX;
  private readonly float scaleY;
  /// <summary>
  /// Optional rectangle. When null it prints as an empty string, and it still takes part in hashing
  /// and equality through the nullable comparer.
  /// </summary>
  private readonly BoundingBox3? color;
  private readonly string text;

  /// <summary>
  /// Values are stored as given, with no checks, and never change afterwards.
  /// </summary>
  private TextOutRecord(
    EmfRecordType type,
    uint size,
    int originX,
    int originY,
    uint options,
    TextFill fill,
    TextBorder border,
    float scaleX,
    float scaleY,
    BoundingBox3? color,
    string text)
    : base(type, size)
  {
    this.originX = originX;
    this.originY = originY;
    this.options = options;
    this.fill = fill;
    this.border = border;
    this.scaleX = scaleX;
    this.scaleY = scaleY;
    this.color = color;
    this.text = text;
  }

  /// <summary>
  /// Every field is copied; the text string is shared, not duplicated.
  /// </summary>
  protected TextOutRecord(TextOutRecord other)
    : base((EmfRecord) other)
  {
    this.originX = other.originX;
    this.originY = other.originY;
    this.options = other.options;
    this.fill = other.fill;
    this.border = other.border;
    this.scaleX = other.scaleX;
    this.scaleY = other.scaleY;
    this.color = other.color;
    this.text = other.text;
  }

  protected override Type GetRecordType() => typeof (TextOutRecord);

  public int GetOriginX() => this.originX;

  public int GetOriginY() => this.originY;

  public uint GetOptions() => this.options;

  public TextFill GetFill() => this.fill;

  public TextBorder GetBorder() => this.border;

  public float GetScaleX() => this.scaleX;

  public float GetScaleY() => this.scaleY;

  public BoundingBox3? GetColor() => this.color;

  public string GetText() => this.text;

  public override string ToString()
  {
    // Two resource strings open the text, then the members and a closing brace are appended.
    StringBuilder output = new StringBuilder(ResourceStrings.GetString(-1865247839));
    output.Append(ResourceStrings.GetString(-1865244562));
    if (this.PrintMembers(output))
      output.Append(' ');
    output.Append('}');
    return output.ToString();
  }

  protected override bool PrintMembers(StringBuilder output)
  {
    // Base members come first, separated only if the base printed any. Returning true makes
    // ToString put a space before the closing brace.
    if (base.PrintMembers(output))
      output.Append(ResourceStrings.GetString(-1865244128));
    output.Append(ResourceStrings.GetString(-1865247845));
    output.Append(this.GetOriginX().ToString());
    output.Append(ResourceStrings.GetString(-1865247872));
    output.Append(this.GetOriginY().ToString());
    output.Append(ResourceStrings.GetString(-1865247757));
    output.Append(this.GetOptions().ToString());
    output.Append(ResourceStrings.GetString(-1865247775));
    output.Append(this.GetFill().ToString());
    output.Append(ResourceStrings.GetString(-1865246470));
    output.Append(this.GetBorder().ToString());
    output.Append(ResourceStrings.GetString(-1865246511));
    // Floats use ToString with no format provider, so the decimal separator follows the current
    // culture.
    output.Append(this.GetScaleX().ToString());
    output.Append(ResourceStrings.GetString(-1865246514));
    output.Append(this.GetScaleY().ToString());
    output.Append(ResourceStrings.GetString(-1865247780));
    output.Append(this.GetColor().ToString());
    output.Append(ResourceStrings.GetString(-1865247798));
    // Appended as an object, so null text adds nothing.
    output.Append((object) this.GetText());
    return true;
  }

  public static bool operator !=(TextOutRecord left, TextOutRecord right)
  {
    return !(left == right);
  }

  public static bool operator ==(TextOutRecord left, TextOutRecord right)
  {
    return (object) left == (object) right || (object) left != null && left.Equals(right);
  }

  public override int GetHashCode()
  {
    // Combines the base hash with each field in declaration order, applying the same multiplier at
    // every step.
    return ((((((((base.GetHashCode() * -1521134295 + EqualityComparer<int>.Default.GetHashCode(this.originX)) * -1521134295 + EqualityComparer<int>.Default.GetHashCode(this.originY)) * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(this.options)) * -1521134295 + EqualityComparer<TextFill>.Default.GetHashCode(this.fill)) * -1521134295 + EqualityComparer<TextBorder>.Default.GetHashCode(this.border)) * -1521134295 + EqualityComparer<float>.Default.GetHashCode(this.scaleX)) * -1521134295 + EqualityComparer<float>.Default.GetHashCode(this.scaleY)) * -1521134295 + EqualityComparer<BoundingBox3?>.Default.GetHashCode(this.color)) * -1521134295 + EqualityComparer<string>.Default.GetHashCode(this.text);
  }

  public override bool Equals(object obj)
  {
    return this.Equals(obj as TextOutRecord);
  }

  public sealed override bool Equals(EmfRecord obj) => this.Equals((object) obj);

  public bool Equals(TextOutRecord other)
  {
    // Scales are compared with float.Equals, so two NaN scales count as equal, and so do 0.0 and
    // -0.0.
    return (object) this == (object) other || base.Equals((EmfRecord) other) && EqualityComparer<int>.Default.Equals(this.originX, other.originX) && EqualityComparer<int>.Default.Equals(this.originY, other.originY) && EqualityComparer<uint>.Default.Equals(this.options, other.options) && EqualityComparer<TextFill>.Default.Equals(this.fill, other.fill) && EqualityComparer<TextBorder>.Default.Equals(this.border, other.border) && EqualityComparer<float>.Default.Equals(this.scaleX, other.scaleX) && EqualityComparer<float>.Default.Equals(this.scaleY, other.scaleY) && EqualityComparer<BoundingBox3?>.Default.Equals(this.color, other.color) && EqualityComparer<string>.Default.Equals(this.text, other.text);
  }

  public override EmfRecord Clone() => (EmfRecord) new TextOutRecord(this);
}
