/// <summary>
/// Kinds of entries.
/// </summary>
internal enum EntryOptions
{
    /// <summary>
    /// Procedural is 0, so it is the value of an unset field.
    /// </summary>
    Procedural = 0,
    Document = 1,
    Class = 2,
    Designer = 3
}
