/// <summary>
/// Members carry no explicit values, so they number from zero in declaration order; inserting or
/// reordering one renumbers every later member and changes any stored number.
/// </summary>
internal enum CellDataType
{
    /// <summary>
    /// Text.
    /// </summary>
    Text,

    /// <summary>
    /// Text identity.
    /// </summary>
    TextIdentity,

    /// <summary>
    /// Number.
    /// </summary>
    Number,

    /// <summary>
    /// Date and time.
    /// </summary>
    DateTime,

    /// <summary>
    /// Color.
    /// </summary>
    Color,

    /// <summary>
    /// List break.
    /// </summary>
    ListBreak,

    /// <summary>
    /// Culture info.
    /// </summary>
    CultureInfo,

    /// <summary>
    /// Condition.
    /// </summary>
    Condition,

    /// <summary>
    /// Error.
    /// </summary>
    Error,

    /// <summary>
    /// Fill column by character.
    /// </summary>
    FillColumnByChar,
}
