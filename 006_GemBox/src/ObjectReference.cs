/*
 * Pairs a Utf8Sequence identifier with its owning Operand; the string constructor converts the
 * name with Utf8Sequence.FromString first.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

internal struct ObjectReference
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Utf8Sequence identifier;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Operand owner;

    public ObjectReference(Utf8Sequence name, Operand owner)
    {
        this.identifier = name;
        this.owner = owner;
    }

    public ObjectReference(string name, Operand owner)
        : this(Utf8Sequence.FromString(name), owner)
    { }

    public Utf8Sequence GetIdentifier()
    {
        return identifier;
    }

    public Operand GetOwner()
    {
        return owner;
    }

    public override string ToString()
    {
        // Joins the identifier text, a separator string and the owner's DebuggerDisplayValue. A
        // default(ObjectReference) has a null owner, so this needs an instance built by a
        // constructor.
        return this.GetIdentifier().ToString() + ResourceStrings.GetString(-1865220374) + this.GetOwner().DebuggerDisplayValue;
    }
}
