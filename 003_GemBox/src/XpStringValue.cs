/// <summary>
/// Represents a string value.
/// </summary>
internal sealed class XpStringValue : ValueBase<string> {
    /// <summary>
    /// Initializes a new instance of the <see cref="XpStringValue"/> class.
    /// </summary>
    /// <param name="reader">The reader.</param>
    public XpStringValue(ArraySourceFactory<string> reader) : base(reader) {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="XpStringValue"/> class.
    /// </summary>
    /// <param name="a"></param>
    public XpStringValue(ValueSource2 a) : base(a) {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="XpStringValue"/> class as a copy.
    /// </summary>
    /// <param name="a">The source.</param>
    private XpStringValue(XpStringValue a) : base((ComparableValue)a) {
    }

    /// <summary>
    /// Gets the data type.
    /// </summary>
    /// <value>The data type.</value>
    [System.Runtime.CompilerServices.SpecialName]
    public override DataKind GetDataType() {
        return DataKind.Byte;
    }

    /// <summary>
    /// The string and the raw value both come from the same accessor.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    protected override string GetStringValue() {
        return __nd3bfda5b48ee5c2cd89bf8c2();
    }

    public override object GetRawValue() {
        return __nd3bfda5b48ee5c2cd89bf8c2();
    }

    /// <summary>
    /// The base conversion is tried first. Only when it fails is a byte array decoded with
    /// EncodingHelper.Encoding and stored; any other type returns false.
    /// </summary>
    public override bool __ne4b571595a759992b48eeed1(object value) {
        if (base.__ne4b571595a759992b48eeed1(value)) {
            return true;
        }
        if (value is byte[] bytes) {
            __n0bd2bb87ba89b3f79a30373a(EncodingHelper.Encoding.GetString(bytes));
            return true;
        }
        return false;
    }

    /// <summary>
    /// Copies through the private constructor, which hands this instance to the base as a
    /// ComparableValue.
    /// </summary>
    public override IRecordNode Clone() {
        return new XpStringValue(this);
    }
}
