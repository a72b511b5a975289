/*
 * Holds an optional maximum width and height. Null is stored without a check, while a value must
 * be zero or more: 0 passes, and -1 is rejected by Guard.
 */
using System.Diagnostics;

internal struct SizeLimits
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int? maxWidth;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int? maxHeight;

    public int? GetMaxWidth()
    {
        return maxWidth;
    }

    public void SetMaxWidth(int? value)
    {
        if (value.HasValue)
            Guard.ArgumentMinGreaterThanOrEqualTo(value.Value, 0, StringResources.GetString(1104299515));
        maxWidth = value;
    }

    public readonly int? GetMaxHeight()
    {
        return maxHeight;
    }

    public void SetMaxHeight(int? value)
    {
        if (value.HasValue)
            Guard.ArgumentMinGreaterThanOrEqualTo(value.Value, 0, StringResources.GetString(1104299288));
        maxHeight = value;
    }
}
