/// <summary>
/// A sealed FlagHolder that declares no members of its own.
/// </summary>
sealed class EmptyStore: FlagHolder
{
}
