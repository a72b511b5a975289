/// <summary>
/// Declares an internal static class with no members, so it holds no state and offers no behavior.
/// </summary>
internal static class IdentityHelpers {
}
