internal sealed partial class PropertyBag : PropertyBase<PropertyBag>
{
  /// <summary>
  /// The parameterless form uses id 0.
  /// </summary>
  public PropertyBag() : this(0U) {}
  public PropertyBag(uint id)
  {
    // Every bag gets a header built from its id.
    SetHeader(new HeaderValue(id));
  }
  public sealed partial class HeaderBlock
  {
    /// <summary>
    /// Only code inside HeaderBlock can create instances.
    /// </summary>
    private HeaderBlock()
    {
      // The list starts empty, so ToString emits no entry lines until pairs are added.
      entries = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>>();
    }
    /// <summary>
    /// Builds multi-line text: eight labelled values on separate lines, the first two ending with a
    /// quote character, then one line per entry (label, key, separator, value), then ExtraText.
    /// </summary>
    public override string ToString()
    {
      // The builder is seeded with the first label, so GetValue1 follows it directly.
      System.Text.StringBuilder builder = new System.Text.StringBuilder(StringLookup.Get(-956760334));
      builder.Append(GetValue1()).Append('"').AppendLine();
      builder.Append(StringLookup.Get(-956760370)).Append(GetValue2()).Append('"').AppendLine();
      builder.Append(StringLookup.Get(-956760278)).Append(GetValue3()).AppendLine();
      builder.Append(StringLookup.Get(-956760308)).Append(GetValue4()).AppendLine();
      builder.Append(StringLookup.Get(-956760212)).Append(GetValue5()).AppendLine();
      builder.Append(StringLookup.Get(-956760240)).Append(GetValue6()).AppendLine();
      builder.Append(StringLookup.Get(-956760142)).Append(GetValue7()).AppendLine();
      builder.Append(StringLookup.Get(-956760172)).Append(GetValue8()).AppendLine();
      foreach (System.Collections.Generic.KeyValuePair<string, string> entry
        in Entries)
      {
        builder.Append(StringLookup.Get(-956760071)).Append(entry.Key).Append(StringLookup.Get(
          -956745376)).Append(entry.Value).AppendLine();
      }
      // A null ExtraText adds nothing, while an empty one still adds a blank line.
      if (ExtraText != null) {
        builder.AppendLine(ExtraText);
      }
      return builder.ToString();
    }
  }
}
