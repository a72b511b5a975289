/// <summary>
/// A fixed set of three levels, each registered by its ordinal so that FromLevel can map 1 to 3
/// back to an instance.
/// </summary>
internal sealed class Level
{
    /// <summary>
    /// Must be declared before Low, Medium and High, since their constructors store into it during
    /// static initialization; slot 0 stays null.
    /// </summary>
    private static Level[] levels = new Level[4];
    public static Level Low = new Level(1);
    public static Level Medium = new Level(2);
    public static Level High = new Level(3);
    private int ordinal;

    private Level(int ordinal)
    {
        this.ordinal = ordinal;
        Level.levels[this.GetLevel()] = this;
    }

    public int GetLevel() => this.ordinal;

    public static Level FromLevel(int ordinal) => Level.levels[ordinal];
}
