/// <summary>
/// Ushort-backed sample arrangement numbered from 1, so zero matches no member.
/// </summary>
internal enum PlanarConfiguration : ushort
{
    Chunky = 1,
    Planar = 2,
}
