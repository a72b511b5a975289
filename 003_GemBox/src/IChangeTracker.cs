/// <summary>
/// Single query contract whose IsDirty method reports state as a boolean.
/// </summary>
internal interface IChangeTracker {
  bool IsDirty();
}
