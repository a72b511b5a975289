/*
 * Holds five independent flags behind plain getter and setter pairs, one of them a nullable bool
 * that can also be left unset. Setters store values without checks, and no flag affects another.
 */
using System.Diagnostics;

internal sealed class FlagSet : BorderLineSet
{
    /// <summary>
    /// Null means no value was set. A new FlagSet starts with null here and false in the four other
    /// flags.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool? triState;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool enabled;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool visible;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool locked;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool readOnly;

    public FlagSet()
    {
    }

    public bool? GetTriState()
    {
        return triState;
    }

    public void SetTriState(bool? value)
    {
        triState = value;
    }

    public bool GetEnabled()
    {
        return enabled;
    }

    public void SetEnabled(bool value)
    {
        enabled = value;
    }

    public bool GetVisible()
    {
        return visible;
    }

    public void SetVisible(bool value)
    {
        visible = value;
    }

    public bool GetLocked()
    {
        return locked;
    }

    public void SetLocked(bool value)
    {
        locked = value;
    }

    public bool GetReadOnly()
    {
        return readOnly;
    }

    public void SetReadOnly(bool value)
    {
        readOnly = value;
    }
}
