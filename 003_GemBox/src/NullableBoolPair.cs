/// <summary>
/// Holds two nullable booleans, enabled and visible, and supplies EquatableBase with equality,
/// hashing, copying and a labeled string form. Both setters go through SetField rather than plain
/// assignment.
/// </summary>
internal sealed class NullableBoolPair : EquatableBase<NullableBoolPair>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.Nullable<bool> enabled;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.Nullable<bool> visible;

    public NullableBoolPair()
    {
    }

    /// <summary>
    /// Copy2 uses this constructor; the nullables are values, so the copy is independent of later
    /// sets on the original.
    /// </summary>
    private NullableBoolPair(NullableBoolPair other)
    {
        enabled = other.enabled;
        visible = other.visible;
    }

    public System.Nullable<bool> GetEnabled()
    {
        return enabled;
    }

    public void SetEnabled(System.Nullable<bool> value)
    {
        this.SetField(ref enabled, value);
    }

    public System.Nullable<bool> GetVisible()
    {
        return visible;
    }

    public void SetVisible(System.Nullable<bool> value)
    {
        this.SetField(ref visible, value);
    }

    public override NullableBoolPair Copy2()
    {
        return new NullableBoolPair(this);
    }

    protected override bool EqualsCore(NullableBoolPair other)
    {
        System.Nullable<bool> first = enabled;
        System.Nullable<bool> second = other.enabled;
        // Two nullables match only when both HasValue and the underlying values agree, so null
        // equals null but null differs from false, although GetValueOrDefault gives false for
        // both.
        if (first.GetValueOrDefault() == second.GetValueOrDefault() && first.HasValue == second.HasValue)
        {
            second = visible;
            first = other.visible;
            return second.GetValueOrDefault() == first.GetValueOrDefault() && second.HasValue == first.HasValue;
        }
        return false;
    }

    protected override void PopulateHashState(ref HashBuilder builder)
    {
        // Nullable.GetHashCode gives 0 for null, the same as for false, so those hash alike while
        // equality still tells them apart.
        builder.bjpe(enabled.GetHashCode());
        builder.bjpe(visible.GetHashCode());
    }

    public override string ToString()
    {
        return EqualityHelpers.FormatPairs(new object[] { StringTable.GetLabel(-535443358), enabled, StringTable.GetLabel(-535036750), visible });
    }
}
