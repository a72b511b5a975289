namespace GemBox.Presentation;

/// <summary>
/// Undefined is zero, so an unset Alignment reads as Undefined; horizontal, vertical, inside and
/// outside values share one value space.
/// </summary>
internal enum Alignment : int
{
    /// <summary>
    /// Undefined.
    /// </summary>
    Undefined = 0,

    /// <summary>
    /// Left.
    /// </summary>
    Left = 1,

    /// <summary>
    /// Right.
    /// </summary>
    Right = 2,

    /// <summary>
    /// Center.
    /// </summary>
    Center = 3,

    /// <summary>
    /// Top.
    /// </summary>
    Top = 4,

    /// <summary>
    /// Bottom.
    /// </summary>
    Bottom = 5,

    /// <summary>
    /// Inside.
    /// </summary>
    Inside = 6,

    /// <summary>
    /// Outside.
    /// </summary>
    Outside = 7
}
