/// <summary>
/// An ArrayValue of sbyte that reports DataTypeCode.SignedByte as its kind. Clone builds a new
/// instance through the private copy constructor, which passes the source to the base copy
/// constructor.
/// </summary>
internal sealed class SignedByteType
    : ArrayValue<sbyte>
{
    #region Constructors and destructors

    public SignedByteType( ByteSource subject)
        : base(subject) {}

    private SignedByteType( SignedByteType set)
        : base(set) { }

    #endregion

    #region Explicit interface implementations

    [System.Runtime.CompilerServices.SpecialName]
    public override DataTypeCode GetKind() => DataTypeCode.SignedByte;

    public override ElementRef Clone() => new SignedByteType(this);

    #endregion
}
