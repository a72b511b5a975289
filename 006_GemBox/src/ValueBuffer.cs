/// <summary>
/// Base for float buffers of count entries. Create returns a GammaTable when source.Dimension is 1
/// and a ResampledSeries otherwise. GetValue reads Values directly.
/// </summary>
internal abstract class ValueBuffer : ElementBase
{
    public float[] Values;

    protected internal ValueBuffer(BorderSide source, int count)
        : base(source, count)
    {
        Values = new float[count];
    }

    public static ValueBuffer Create(BorderSide source, int count)
    {
        if (source.Dimension == 1)
        {
            return new GammaTable(source, count);
        }
        return new ResampledSeries(source, count);
    }

    public float GetValue(int index)
    {
        return Values[index];
    }
}
