/// <summary>
/// Holds chart-area layout state on top of ChartAxisBase: optional width and height overrides that,
/// once set, take the place of the inherited __n8f46ca9a91c880aa6d72f76f() and
/// __nc0b8d37c6f2aec5ff772d7c5() values, plus fields that other code fills and reads.
/// </summary>
internal sealed class ChartAreaLayout : ChartAxisBase
{
    double? widthOverride;
    double? heightOverride;

    public ChartAreaLayout() : base() { }

    internal double GetWidth() => this.widthOverride ?? this.__n8f46ca9a91c880aa6d72f76f();

    internal void SetWidthOverride(double value) => this.widthOverride = value;

    internal double GetHeight() => this.heightOverride ?? this.__nc0b8d37c6f2aec5ff772d7c5();

    internal void SetHeightOverride(double value) => this.heightOverride = value;

    internal LegendInfo series;
    internal TextStyle3 owner;
    internal Brush3 xAxis;
    internal Brush3 yAxis;
    internal Pen legend;
    internal AxisScale[] primaryPoints;
    internal AxisScale[] secondaryPoints;
    internal int firstIndex;
    internal int lastIndex;
}
