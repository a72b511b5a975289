/// <summary>
/// Binary record field holding one unsigned 16-bit value. Two static validators, expecting 19 and
/// 2u, are passed to the base constructor. Create sets the two base values to those expected values
/// and the value to 0. Clone copies both base values and the value from this instance. ReadContent
/// and WriteContent read and write the value as a UInt16.
/// </summary>
internal sealed class ShortField : ValueBase<ShortField>
{
    private ushort value;

    public ShortField()
        : base(typeValidator, flagsValidator)
    {
    }

    /// <summary>
    /// Static initializers run before any instance constructor, so base(typeValidator,
    /// flagsValidator) always receives these objects even though they are declared after the
    /// constructor.
    /// </summary>
    private static readonly Validator<ushort>.EqualityValidator typeValidator = new Validator<ushort>.EqualityValidator(ResourceStrings.GetString(-1865392058), 19);
    private static readonly Validator<uint>.EqualityValidator flagsValidator = new Validator<uint>.EqualityValidator(ResourceStrings.GetString(-1864922898), 2u);

    public ushort GetValue()
    {
        return this.value;
    }

    public void SetValue(ushort value)
    {
        this.value = value;
    }

    protected override void ReadContent(BinaryDataReader reader)
    {
        this.SetValue(reader.ReadUInt16());
    }

    protected override void WriteContent(PaddedStringWriter writer)
    {
        writer.Write(this.GetValue());
    }

    public static ShortField Create()
    {
        var result = new ShortField();
        result.__n013a075e5ad1088c0bf3cd33(typeValidator.GetValue());
        result.__n68971b0089bd69343a665066(flagsValidator.GetValue());

        result.SetValue(0);
        return result;
    }

    public override ShortField Clone()
    {
        var result = new ShortField();
        result.__n013a075e5ad1088c0bf3cd33(this.__n65ce78b65f5dcf62d7076b63());
        result.__n68971b0089bd69343a665066(this.__nb895ec34fe6101546bbe5978());

        result.SetValue(this.GetValue());
        return result;
    }
}
