/// <summary>
/// Returns the stored sampled value for a code. For a missing code it builds one from the default's
/// value, an x of half the metric that metrics gives for that code, and the default's y; a metric
/// of 600 gives x 300.
/// </summary>
internal sealed class GlyphLookup : LookupBase
{
    private readonly System.Collections.Generic.IDictionary<int, SampledValue> entries;
    private readonly SampledValue defaultValue;
    private readonly EncodingInfo metrics;

    public GlyphLookup(System.Collections.Generic.IDictionary<int, SampledValue> entries, SampledValue defaultValue, EncodingInfo metrics)
    {
        this.entries = entries;
        this.defaultValue = defaultValue;
        this.metrics = metrics;
    }

    public override SampledValue Lookup(int code)
    {
        SampledValue value;
        if (!entries.TryGetValue(code, out value))
            return new SampledValue(defaultValue.GetValue(), new Point2D(metrics.Lookup(code) / 2.0, defaultValue.GetLocation().Y()));

        return value;
    }
}
