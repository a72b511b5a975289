/*
 * Declares an attribute that can be placed on almost any program element and carries two strings:
 * one optional value that only the one-argument constructor sets and GetValue reads back, and a
 * Tag that can be set freely. The one-argument constructor chains to the empty one before storing
 * its argument, so both strings start out null unless set.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

using AttributeTargets = System.AttributeTargets;

/// <summary>
/// Inherited = false means a class derived from a marked class does not report this attribute
/// through inherited attribute lookups.
/// </summary>
[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Module | AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Interface | AttributeTargets.Delegate, Inherited = false)]
internal sealed class CalendarPropertyAttribute : Attribute
{
    #region Readonly fields

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string value;

    #endregion

    #region Writable fields

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string tag;

	#endregion

	#region Constructors

	public CalendarPropertyAttribute()
	{
    }

    public CalendarPropertyAttribute(string arg1)
        : this()
    {
        value = arg1;
    }

    #endregion

    #region Public methods

    public string GetValue()
    {
        return value;
    }

    #endregion

    #region Public properties

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public string Tag
    {
        get { return tag; }
        set { tag = value; }
    }
    #endregion
}
