/*
 * A mutable holder of eight values behind paired getters and setters. Each setter stores its value
 * as given, so a minimum above the maximum, a null owner or null entries are kept as they are.
 * Unset fields hold their defaults: null, false, zero or TimeSpan.Zero.
 */
using System;

internal sealed class Settings
{
    private NameScope owner;
    private Brush3[] entries;
    private bool enabled;
    private byte level;
    private TimeSpan timeout;
    private Policy policy;
    private ushort minimum;
    private ushort maximum;

    public NameScope GetOwner()
    {
        return owner;
    }

    public void SetOwner(NameScope value)
    {
        owner = value;
    }

    public Brush3[] GetEntries()
    {
        // The stored array itself is returned, so changes made by a caller show up here too.
        return entries;
    }

    public void SetEntries(Brush3[] value)
    {
        entries = value;
    }

    public bool GetEnabled()
    {
        return enabled;
    }

    public void SetEnabled(bool value)
    {
        enabled = value;
    }

    public byte GetLevel()
    {
        return level;
    }

    public void SetLevel(byte value)
    {
        level = value;
    }

    public TimeSpan GetTimeout()
    {
        return timeout;
    }

    public void SetTimeout(TimeSpan value)
    {
        timeout = value;
    }

    public Policy GetPolicy()
    {
        return policy;
    }

    public void SetPolicy(Policy value)
    {
        policy = value;
    }

    public ushort GetMinimum()
    {
        return minimum;
    }

    public void SetMinimum(ushort value)
    {
        minimum = value;
    }

    public ushort GetMaximum()
    {
        return maximum;
    }

    public void SetMaximum(ushort value)
    {
        maximum = value;
    }
}
