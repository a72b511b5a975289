/// <summary>
/// Defines seven abstract queries about a feature's items, state, weight and offset, plus a shared
/// Disabled instance that answers every query with a fixed value, so callers can use it in place of
/// a real implementation.
/// </summary>
internal abstract class Alignment2
{
    public abstract ItemList3 Items();
    public abstract bool IsEnabled();
    public abstract bool IsHidden();
    public abstract double Weight();
    public abstract double Offset();
    public abstract bool IsPersistent();
    public abstract bool IsDirty();

    /// <summary>
    /// Protected, so only subclasses such as the nested DisabledFeature can create instances.
    /// </summary>
    protected Alignment2()
    {
    }

    public static readonly Alignment2 Disabled = new Alignment2.DisabledFeature();

    private sealed class DisabledFeature : Alignment2
    {
        public DisabledFeature()
        {
        }

        public override ItemList3 Items()
        {
            // Callers of Disabled.Items() must handle null rather than an empty list.
            return null;
        }

        public override bool IsEnabled()
        {
            return false;
        }

        public override bool IsHidden()
        {
            return false;
        }

        public override double Weight()
        {
            return 0d;
        }

        public override double Offset()
        {
            return 0d;
        }

        public override bool IsPersistent()
        {
            // Persistent stays true even though the feature reports itself as disabled.
            return true;
        }

        public override bool IsDirty()
        {
            return false;
        }

        public override string ToString()
        {
            return string.Empty;
        }
    }
}
