/*
 * A fixed-size binary record that holds one 32-bit value. The validators passed to the base class
 * require a record type of 74 and a length of 4. ReadBody and WriteBody move only that value;
 * Create sets the type, the length and a value of 4, and Clone copies all three.
 */
#nullable disable
internal sealed class LayoutSettings : ValueBase<LayoutSettings>
{
  private uint dataValue;

  public LayoutSettings()
    : base(LayoutSettings.RecordTypeValidator, LayoutSettings.RecordLengthValidator)
  {
  }

  private static readonly Validator<ushort>.EqualityValidator RecordTypeValidator = new Validator<ushort>.EqualityValidator(ResourceStrings.GetString(-1865392058), (ushort) 74);
  private static readonly Validator<uint>.EqualityValidator RecordLengthValidator = new Validator<uint>.EqualityValidator(ResourceStrings.GetString(-1864922898), 4U);

  public uint GetDataValue() => this.dataValue;

  public void SetDataValue(uint value) => this.dataValue = value;

  protected override void ReadBody(BinaryDataReader reader)
  {
    // Reads exactly four bytes, matching the required record length.
    this.SetDataValue(reader.ReadUInt32());
  }

  protected override void WriteBody(PaddedStringWriter writer)
  {
    writer.Write(this.GetDataValue());
  }

  public static LayoutSettings Create()
  {
    LayoutSettings settings = new LayoutSettings();
    settings.__n013a075e5ad1088c0bf3cd33(LayoutSettings.RecordTypeValidator.GetValue());
    settings.__n68971b0089bd69343a665066(LayoutSettings.RecordLengthValidator.GetValue());
    settings.SetDataValue(4U);
    return settings;
  }

  public override LayoutSettings Clone()
  {
    LayoutSettings settings = new LayoutSettings();
    settings.__n013a075e5ad1088c0bf3cd33(this.__n65ce78b65f5dcf62d7076b63());
    settings.__n68971b0089bd69343a665066(this.__nb895ec34fe6101546bbe5978());
    settings.SetDataValue(this.GetDataValue());
    return settings;
  }
}
