/// <summary>
/// Three edge direction values backed by uint, with Unknown as zero.
/// </summary>
internal enum EdgeDirection : uint
{
    Unknown = 0u,
    Degree0To45Or45To0 = 1u,
    Degree0ToDOrDTo0 = 2u,
}
