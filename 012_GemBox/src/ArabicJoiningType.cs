/// <summary>
/// Lists six joining types a character can have in Arabic-script shaping.
/// </summary>
internal enum ArabicJoiningType
{
    RightJoining = 0,
    LeftJoining = 1,
    DualJoining = 2,
    JoinCausing = 3,
    NonJoining = 4,
    Transparent = 5,
}
