/// <summary>
/// Holds one platform value that is read as a 32-bit unsigned field and written back as an int, on
/// top of a base class that is given two validators constructed with 1 and 4. CreateDefault passes
/// both validators' values to the inherited __n013a075e5ad1088c0bf3cd33 and
/// __n68971b0089bd69343a665066 and picks Win64. Clone instead copies the current values through the
/// matching getters, so a clone keeps whatever was read or set.
/// </summary>
internal sealed class CoreSettings : ValueBase<CoreSettings>
{
    private CoreSettings.PlatformType platform;

    public CoreSettings() : base(typeValidator, lengthValidator) { }

    private static readonly Validator<ushort>.EqualityValidator typeValidator = new Validator<ushort>.EqualityValidator(ResourceStrings.GetString(-1865392058), 1);
    private static readonly Validator<uint>.EqualityValidator lengthValidator = new Validator<uint>.EqualityValidator(ResourceStrings.GetString(-1864922898), 4u);

    public CoreSettings.PlatformType GetPlatform() => this.platform;

    public void SetPlatform(CoreSettings.PlatformType value) => this.platform = value;

    /// <summary>
    /// The raw number is cast straight to PlatformType with no range check, so a value outside 0 to
    /// 3 becomes an unnamed enum value.
    /// </summary>
    protected override void ReadFields(BinaryDataReader reader) => this.SetPlatform((PlatformType)(int)reader.ReadUInt32());

    protected override void WriteFields(PaddedStringWriter a) => a.Write((int)this.GetPlatform());

    public static CoreSettings CreateDefault()
    {
        var result = new CoreSettings();
        result.__n013a075e5ad1088c0bf3cd33(typeValidator.GetValue());
        result.__n68971b0089bd69343a665066(lengthValidator.GetValue());
        result.SetPlatform(PlatformType.Win64);
        return result;
    }

    public override CoreSettings Clone()
    {
        var result = new CoreSettings();
        result.__n013a075e5ad1088c0bf3cd33(this.__n65ce78b65f5dcf62d7076b63());
        result.__n68971b0089bd69343a665066(this.__nb895ec34fe6101546bbe5978());
        result.SetPlatform(this.GetPlatform());
        return result;
    }

    /// <summary>
    /// Members take the implicit values 0 to 3 in declaration order, and those numbers are what
    /// gets read and written.
    /// </summary>
    public enum PlatformType
    {
        Win16,

        Win32,

        Mac,

        Win64,
    }
}
