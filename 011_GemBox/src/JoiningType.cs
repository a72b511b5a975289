/// <summary>
/// Six joining types with implicit values 0 to 5; RightJoining is the zero default.
/// </summary>
internal enum JoiningType
{
    RightJoining,
    LeftJoining,
    DualJoining,
    JoinCausing,
    NonJoining,
    Transparent
}
