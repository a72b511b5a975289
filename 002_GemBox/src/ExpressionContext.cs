/// <summary>
/// Holds named double values for a given width and height. The constructor converts both sizes with
/// Formula.PointsToEmu and stores them under two names. It then runs the static formula table
/// through AddRange. Each entry's style is evaluated against this context and the result is stored
/// under the entry's name, so an entry can use the size values and anything added before it.
/// Callers can add further entries afterwards and read any value back through the string indexer.
/// </summary>
internal sealed class ExpressionContext {
    /// <summary>
    /// Converted width, also stored in the map under its name. GetWidth returns this field, not the
    /// map entry, so a later Add that reuses the name changes only the map.
    /// </summary>
    private readonly double width;
    /// <summary>
    /// Same arrangement as the width, for the height.
    /// </summary>
    private readonly double height;
    /// <summary>
    /// Ordinal comparison makes names case-sensitive and culture-independent. The capacity of 32 is
    /// only an initial size; the dictionary grows as the table and later Add calls insert more
    /// names.
    /// </summary>
    private readonly System.Collections.Generic.Dictionary<string, double> values = new(32, System.StringComparer.Ordinal);

    public ExpressionContext(double widthInPoints, double heightInPoints) {
        // The chained assignment stores the converted value in the field and in the map in one
        // step. Both size names must be present before AddRange, because table entries name them
        // as operands.
        this[ResourceStrings.ResolveString(1898417585)] = width = Formula.PointsToEmu(widthInPoints);
        this[ResourceStrings.ResolveString(1898417489)] = height = Formula.PointsToEmu(heightInPoints);
        // Each new context re-evaluates the shared static table, so its results follow this
        // instance's width and height.
        AddRange(Formulas);
    }

    /// <summary>
    /// Built once in the static constructor and shared by all instances. Its order matters: the
    /// MinimumValue entry comes before the four MultiplyDivide entries that name it, and every use
    /// of the two size names follows the constructor's own stores.
    /// </summary>
    private static readonly FontLookupKey[] Formulas;
    /// <summary>
    /// Each entry pairs a name with an operation and up to three operands. LiteralValue entries
    /// hold a number or another entry's name, and MaximumValue and MinimumValue take the two size
    /// names. MultiplyDivide entries take a name, then 1, then a divisor such as 2, 4 or 32; unused
    /// operands are default.
    /// </summary>
    static ExpressionContext() => Formulas = new FontLookupKey[] {
        new(ResourceStrings.ResolveString(1898173616), new(ExpressionOperation.LiteralValue, (CellValue)16200000, default, default)),
        new(ResourceStrings.ResolveString(1898173611), new(ExpressionOperation.LiteralValue, (CellValue)8100000, default, default)),
        new(ResourceStrings.ResolveString(1898173662), new(ExpressionOperation.LiteralValue, (CellValue)13500000, default, default)),
        new(ResourceStrings.ResolveString(1898173649), new(ExpressionOperation.LiteralValue, (CellValue)18900000, default, default)),
        new(ResourceStrings.ResolveString(1898417409), new(ExpressionOperation.LiteralValue, (CellValue)ResourceStrings.ResolveString(1898417489), default, default)),
        new(ResourceStrings.ResolveString(1898173636), new(ExpressionOperation.LiteralValue, (CellValue)10800000, default, default)),
        new(ResourceStrings.ResolveString(1898173694), new(ExpressionOperation.LiteralValue, (CellValue)5400000, default, default)),
        new(ResourceStrings.ResolveString(1898173680), new(ExpressionOperation.LiteralValue, (CellValue)2700000, default, default)),
        new(ResourceStrings.ResolveString(1898173674), new(ExpressionOperation.MultiplyDivide, (CellValue)ResourceStrings.ResolveString(1898417585), (CellValue)1, (CellValue)2)),
        new(ResourceStrings.ResolveString(1898173667), new(ExpressionOperation.MultiplyDivide, (CellValue)ResourceStrings.ResolveString(1898417489), (CellValue)1, (CellValue)2)),
        new(ResourceStrings.ResolveString(1898173717), new(ExpressionOperation.MultiplyDivide, (CellValue)ResourceStrings.ResolveString(1898417489), (CellValue)1, (CellValue)4)),
        new(ResourceStrings.ResolveString(1898173711), new(ExpressionOperation.MultiplyDivide, (CellValue)ResourceStrings.ResolveString(1898417489), (CellValue)1, (CellValue)5)),
        new(ResourceStrings.ResolveString(1898173697), new(ExpressionOperation.MultiplyDivide, (CellValue)ResourceStrings.ResolveString(1898417489), (CellValue)1, (CellValue)6)),
        new(ResourceStrings.ResolveString(1898173755), new(ExpressionOperation.MultiplyDivide, (CellValue)ResourceStrings.ResolveString(1898417489), (CellValue)1, (CellValue)8)),
        new(ResourceStrings.ResolveString(1898417529), new(ExpressionOperation.LiteralValue, (CellValue)0, default, default)),
        new(ResourceStrings.ResolveString(1898173741), new(ExpressionOperation.MaximumValue, (CellValue)ResourceStrings.ResolveString(1898417585), (CellValue)ResourceStrings.ResolveString(1898417489), default)),
        new(ResourceStrings.ResolveString(1898438987), new(ExpressionOperation.LiteralValue, (CellValue)ResourceStrings.ResolveString(1898417585), default, default)),
        new(ResourceStrings.ResolveString(1898291009), new(ExpressionOperation.MinimumValue, (CellValue)ResourceStrings.ResolveString(1898417585), (CellValue)ResourceStrings.ResolveString(1898417489), default)),
        new(ResourceStrings.ResolveString(1898173734), new(ExpressionOperation.MultiplyDivide, (CellValue)ResourceStrings.ResolveString(1898291009), (CellValue)1, (CellValue)2)),
        new(ResourceStrings.ResolveString(1898173785), new(ExpressionOperation.MultiplyDivide, (CellValue)ResourceStrings.ResolveString(1898291009), (CellValue)1, (CellValue)4)),
        new(ResourceStrings.ResolveString(1898173772), new(ExpressionOperation.MultiplyDivide, (CellValue)ResourceStrings.ResolveString(1898291009), (CellValue)1, (CellValue)6)),
        new(ResourceStrings.ResolveString(1898173767), new(ExpressionOperation.MultiplyDivide, (CellValue)ResourceStrings.ResolveString(1898291009), (CellValue)1, (CellValue)8)),
        new(ResourceStrings.ResolveString(1898417545), new(ExpressionOperation.LiteralValue, (CellValue)0, default, default)),
        new(ResourceStrings.ResolveString(1898173818), new(ExpressionOperation.MultiplyDivide, (CellValue)ResourceStrings.ResolveString(1898417489), (CellValue)1, (CellValue)2)),
        new(ResourceStrings.ResolveString(1898173811), new(ExpressionOperation.MultiplyDivide, (CellValue)ResourceStrings.ResolveString(1898417585), (CellValue)1, (CellValue)2)),
        new(ResourceStrings.ResolveString(1898173797), new(ExpressionOperation.MultiplyDivide, (CellValue)ResourceStrings.ResolveString(1898417585), (CellValue)1, (CellValue)4)),
        new(ResourceStrings.ResolveString(1898173855), new(ExpressionOperation.MultiplyDivide, (CellValue)ResourceStrings.ResolveString(1898417585), (CellValue)1, (CellValue)5)),
        new(ResourceStrings.ResolveString(1898173841), new(ExpressionOperation.MultiplyDivide, (CellValue)ResourceStrings.ResolveString(1898417585), (CellValue)1, (CellValue)6)),
        new(ResourceStrings.ResolveString(1898173835), new(ExpressionOperation.MultiplyDivide, (CellValue)ResourceStrings.ResolveString(1898417585), (CellValue)1, (CellValue)8)),
        new(ResourceStrings.ResolveString(1898173885), new(ExpressionOperation.MultiplyDivide, (CellValue)ResourceStrings.ResolveString(1898417585), (CellValue)1, (CellValue)10)),
        new(ResourceStrings.ResolveString(1898173872), new(ExpressionOperation.MultiplyDivide, (CellValue)ResourceStrings.ResolveString(1898417585), (CellValue)1, (CellValue)3)),
        new(ResourceStrings.ResolveString(1898173866), new(ExpressionOperation.MultiplyDivide, (CellValue)ResourceStrings.ResolveString(1898417489), (CellValue)1, (CellValue)3)),
        new(ResourceStrings.ResolveString(1898173916), new(ExpressionOperation.MultiplyDivide, (CellValue)ResourceStrings.ResolveString(1898417585), (CellValue)1, (CellValue)12)),
        new(ResourceStrings.ResolveString(1898173911), new(ExpressionOperation.MultiplyDivide, (CellValue)ResourceStrings.ResolveString(1898417585), (CellValue)1, (CellValue)32)),
        new(ResourceStrings.ResolveString(1898173898), new(ExpressionOperation.MultiplyDivide, (CellValue)ResourceStrings.ResolveString(1898291009), (CellValue)1, (CellValue)16)),
        new(ResourceStrings.ResolveString(1898173950), new(ExpressionOperation.MultiplyDivide, (CellValue)ResourceStrings.ResolveString(1898291009), (CellValue)1, (CellValue)32)),
    };

    /// <summary>
    /// Return the converted values held in the fields, in the units Formula.PointsToEmu produces.
    /// </summary>
    public double GetWidth() => width;
    public double GetHeight() => height;
    /// <summary>
    /// Adds entries strictly in array order, which is what lets an entry refer to names added
    /// earlier in the same array.
    /// </summary>
    public void AddRange(FontLookupKey[] items) {
        for (var index = 0; index < items.Length; index++) Add(items[index]);
    }
    /// <summary>
    /// Evaluates the entry's style against the values stored so far and writes the result under the
    /// entry's name. The setter overwrites an existing name instead of throwing as Dictionary.Add
    /// would.
    /// </summary>
    public void Add(FontLookupKey item) => this[item.GetFontName()] = item.GetStyle().Evaluate(this);

    /// <summary>
    /// The getter throws KeyNotFoundException for a name not yet stored; the setter inserts or
    /// replaces.
    /// </summary>
    public double this[string name] {
        get => values[name];
        set => values[name] = value;
    }
}
