/*
 * Holds the named numbers that guide formulas are calculated against. The constructor stores the
 * converted width and height under "w" and "h", then calculates the built-in guide table in order.
 * Callers then add a geometry's own guides through Set and read results back through the string
 * indexer. Each formula is calculated against the values stored at that moment. Names are matched
 * ordinally, so matching is case-sensitive, and setting an existing name replaces its value.
 */
namespace GemBox.DrawingML;

using System;
using System.Collections.Generic;

internal sealed class AdjustContext
{
    /// <summary> width. </summary>
    public double Width { get; }
    /// <summary> height. </summary>
    public double Height { get; }

    /// <summary>
    /// Backing store for every named value: w, h, the 36 predefined guides and whatever Set adds
    /// later.
    /// </summary>
    private readonly Dictionary<string,double> dictionary = new(capacity:32, comparer:StringComparer.Ordinal);

    public AdjustContext(double widthPt, double heightPt)
    {
        // Width and Height keep the converted value, not the point input, and the same number is
        // stored under "w" so formulas can name it; this must run before the predefined table
        // because many entries refer to w and h.
        this["w"] = this.Width = AdjustGuideFormula.FromPoints(widthPt);
        this["h"] = this.Height = AdjustGuideFormula.FromPoints(heightPt);

        this.Set(predefinedGuides);
    }

    public void Set(AdjustGuide[] guides)
    {
        // Guides are set strictly in array order, so a guide can only use names stored before it,
        // and a later guide with an existing name overwrites that value.
        for (int i = 0; i < guides.Length; i++)
            this.Set(guides[i]);
    }

    /// <summary>
    /// The result is stored as a plain double, so later changing a name this formula used does not
    /// recalculate it.
    /// </summary>
    public void Set(AdjustGuide guide) => this[guide.Name] = guide.Formula.Calculate(this);

    public double this[string name]
    {
        // Throws KeyNotFoundException for a name that has not been set yet.
        get => this.dictionary[name];
        set => this.dictionary[name] = value;
    }

    /// <summary>
    /// Order matters here: "ss" is set before "ssd2" through "ssd32" use it, and every w- and
    /// h-based entry relies on the constructor having stored "w" and "h" first.
    /// </summary>
    private static readonly AdjustGuide[] predefinedGuides = new[]
    {
        new AdjustGuide("3cd4", new AdjustGuideFormula(AdjustGuideFormulaType.LiteralValue, 16200000)),
        new AdjustGuide("3cd8", new AdjustGuideFormula(AdjustGuideFormulaType.LiteralValue, 8100000)),
        new AdjustGuide("5cd8", new AdjustGuideFormula(AdjustGuideFormulaType.LiteralValue, 13500000)),
        new AdjustGuide("7cd8", new AdjustGuideFormula(AdjustGuideFormulaType.LiteralValue, 18900000)),
        new AdjustGuide("b", new AdjustGuideFormula(AdjustGuideFormulaType.LiteralValue, "h")),
        new AdjustGuide("cd2", new AdjustGuideFormula(AdjustGuideFormulaType.LiteralValue, 10800000)),
        new AdjustGuide("cd4", new AdjustGuideFormula(AdjustGuideFormulaType.LiteralValue, 5400000)),
        new AdjustGuide("cd8", new AdjustGuideFormula(AdjustGuideFormulaType.LiteralValue, 2700000)),
        new AdjustGuide("hc", new AdjustGuideFormula(AdjustGuideFormulaType.MultiplyDivide, "w", 1, 2)),
        new AdjustGuide("hd2", new AdjustGuideFormula(AdjustGuideFormulaType.MultiplyDivide, "h", 1, 2)),
        new AdjustGuide("hd4", new AdjustGuideFormula(AdjustGuideFormulaType.MultiplyDivide, "h", 1, 4)),
        new AdjustGuide("hd5", new AdjustGuideFormula(AdjustGuideFormulaType.MultiplyDivide, "h", 1, 5)),
        new AdjustGuide("hd6", new AdjustGuideFormula(AdjustGuideFormulaType.MultiplyDivide, "h", 1, 6)),
        new AdjustGuide("hd8", new AdjustGuideFormula(AdjustGuideFormulaType.MultiplyDivide, "h", 1, 8)),
        new AdjustGuide("l", new AdjustGuideFormula(AdjustGuideFormulaType.LiteralValue, 0)),
        new AdjustGuide("ls", new AdjustGuideFormula(AdjustGuideFormulaType.MaximumValue, "w", "h")),
        new AdjustGuide("r", new AdjustGuideFormula(AdjustGuideFormulaType.LiteralValue, "w")),
        new AdjustGuide("ss", new AdjustGuideFormula(AdjustGuideFormulaType.MinimumValue, "w", "h")),
        new AdjustGuide("ssd2", new AdjustGuideFormula(AdjustGuideFormulaType.MultiplyDivide, "ss", 1, 2)),
        new AdjustGuide("ssd4", new AdjustGuideFormula(AdjustGuideFormulaType.MultiplyDivide, "ss", 1, 4)),
        new AdjustGuide("ssd6", new AdjustGuideFormula(AdjustGuideFormulaType.MultiplyDivide, "ss", 1, 6)),
        new AdjustGuide("ssd8", new AdjustGuideFormula(AdjustGuideFormulaType.MultiplyDivide, "ss", 1, 8)),
        new AdjustGuide("t", new AdjustGuideFormula(AdjustGuideFormulaType.LiteralValue, 0)),
        new AdjustGuide("vc", new AdjustGuideFormula(AdjustGuideFormulaType.MultiplyDivide, "h", 1, 2)),
        new AdjustGuide("wd2", new AdjustGuideFormula(AdjustGuideFormulaType.MultiplyDivide, "w", 1, 2)),
        new AdjustGuide("wd4", new AdjustGuideFormula(AdjustGuideFormulaType.MultiplyDivide, "w", 1, 4)),
        new AdjustGuide("wd5", new AdjustGuideFormula(AdjustGuideFormulaType.MultiplyDivide, "w", 1, 5)),
        new AdjustGuide("wd6", new AdjustGuideFormula(AdjustGuideFormulaType.MultiplyDivide, "w", 1, 6)),
        new AdjustGuide("wd8", new AdjustGuideFormula(AdjustGuideFormulaType.MultiplyDivide, "w", 1, 8)),
        new AdjustGuide("wd10", new AdjustGuideFormula(AdjustGuideFormulaType.MultiplyDivide, "w", 1, 10)),
        // Extended guides:
        new AdjustGuide("wd3", new AdjustGuideFormula(AdjustGuideFormulaType.MultiplyDivide, "w", 1, 3)),
        new AdjustGuide("hd3", new AdjustGuideFormula(AdjustGuideFormulaType.MultiplyDivide, "h", 1, 3)),
        new AdjustGuide("wd12", new AdjustGuideFormula(AdjustGuideFormulaType.MultiplyDivide, "w", 1, 12)),
        new AdjustGuide("wd32", new AdjustGuideFormula(AdjustGuideFormulaType.MultiplyDivide, "w", 1, 32)),
        new AdjustGuide("ssd16", new AdjustGuideFormula(AdjustGuideFormulaType.MultiplyDivide, "ss", 1, 16)),
        new AdjustGuide("ssd32", new AdjustGuideFormula(AdjustGuideFormulaType.MultiplyDivide, "ss", 1, 32))
    };
}
