/// <summary>
/// Holds one member, Single, equal to zero and therefore every default value.
/// </summary>
internal enum PrecisionMode : global::System.Int32 {
  Single = 0
}
