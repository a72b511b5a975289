/// <summary>
/// VersionedSegment whose tag is fixed by the constructor; it reports supported version 0 and
/// answers true from its other protected override.
/// </summary>
internal sealed class FixedUIntSource : VersionedSegment {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly uint tag;
    internal FixedUIntSource(uint tag) => this.tag = tag;
    public override uint GetTag() => tag;
    protected override bool __ncce22eae29aa3320fb377785() => true;
    protected override uint GetSupportedVersion() => 0;
}
