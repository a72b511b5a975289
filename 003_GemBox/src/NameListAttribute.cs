/*
 * Field attribute holding exactly four names; the one-argument constructor repeats its value in
 * all four slots.
 */
using System;
using System.Diagnostics;

[AttributeUsage(AttributeTargets.Field)]
internal sealed class NameListAttribute : Attribute
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string[] values;

    public NameListAttribute(string first, string second, string third, string fourth)
    {
        this.values = new string[4]{ first, second, third, fourth };
    }

    public NameListAttribute(string value)
      : this(value, value, value, value) { }

    /// <summary>
    /// Returns the backing array itself, so callers can overwrite entries but cannot add or remove
    /// them.
    /// </summary>
    public System.Collections.Generic.IList<string> GetValues()
    {
        return this.values;
    }
}
