/// <summary>
/// Versioned segment whose format id is the constant 1668707360 and which always reports a version.
/// Create returns a new instance typed as FontTable.
/// </summary>
internal sealed class SignatureFormat : VersionedSegment {
    public SignatureFormat() {
    }
    internal static FontTable Create() {
        return new SignatureFormat();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override uint FormatId() {
        return 1668707360u;
    }
    [System.Runtime.CompilerServices.SpecialName]
    protected override bool HasVersion() {
        return true;
    }
}
