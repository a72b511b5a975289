/// <summary>
/// Operand descriptor that carries an interned name and a PDF version, passing the object type,
/// flags and code on to its base. IsSigned is true only for PDF 2.0.
/// </summary>
internal sealed class VersionedName : OperandBase {
    private readonly BinarySequence name;
    private readonly PdfVersion version;

    public VersionedName(string name, PdfObjectType objectType, int code, PdfVersion version = PdfVersion.PDF_1_0, ReferenceFlags flags = ReferenceFlags.Optional, ReferenceFlags? otherFlags = null)
        : base(objectType, flags, otherFlags ?? flags, code) {
        this.name = BinarySequence.Intern(name);
        this.version = version;
    }

    public BinarySequence GetName() {
        return name;
    }

    public PdfVersion GetVersion() {
        return version;
    }

    /// <summary>
    /// Every version other than PDF_2_0, including the default PDF_1_0, yields false.
    /// </summary>
    protected override bool IsSigned() {
        return GetVersion() == PdfVersion.PDF_2_0;
    }
}
