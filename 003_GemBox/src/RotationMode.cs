/// <summary>
/// uint rotation ranges with Unknown at zero, so the default is unknown.
/// </summary>
internal enum RotationMode : uint
{
    Unknown = 0u,
    Degree0To45Or45To0 = 1u,
    Degree0ToDOrDTo0 = 2u,
}
