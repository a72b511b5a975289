/*
 * Holds a record made of a rectangle (style) and a second value (payload) that converts to
 * DoubleSize, read from and written to a stream in that order. Replaying the record adds a shape
 * built from both values to a path. Equality, hashing and copying combine the base Box state with
 * both fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

#nullable enable

internal sealed class RoundRectRecord : Box
{
    IntRect style;

    BoundedItem payload;

    private RoundRectRecord(ResourceContext2 type, uint length, IntRect a, BoundedItem b) : base(type, length)
    {
        style = a;
        payload = b;
    }

    protected RoundRectRecord(RoundRectRecord a) : base((Box)a)
    {
        style = a.style;
        payload = a.payload;
    }

    protected override Type GetRuntimeType() => typeof(RoundRectRecord);

    public IntRect GetStyle() => style;
    public BoundedItem GetPayload() => payload;

    /// <summary>
    /// Create fixes the record type to EMR_ROUNDRECT and the length to 0x20.
    /// </summary>
    public static RoundRectRecord Create(IntRect a, BoundedItem b)
        => new(ResourceContext2.EMR_ROUNDRECT, 0x20, a, b);

    /// <summary>
    /// The rectangle is read before the payload, and the writer below keeps the same order, so
    /// changing one order requires changing the other.
    /// </summary>
    public static RoundRectRecord Read(Stream a, ResourceContext2 b, uint c)
    {
        var rect = IntRect.Read(a);
        var corner = BoundedItem.anht(a);

        return new(b, c, rect, corner);
    }

    protected override void __nbed1cf21110f12aea916a81a(Stream a)
    {
        GetStyle().Write(a);
        GetPayload().anhu(a);
    }

    public override void __nea8dcac322bcebc51ac1b747(GraphicsStateTracker a)
    {
        // The path scope is disposed when this method returns, after afvd has added the shape.
        using var scope = a.BeginPathScope();
        scope.GetPath().afvd((PreciseRect)GetStyle(), (DoubleSize)GetPayload(), true, true);
    }

    public override string ToString()
    {
        var text = new StringBuilder(ResourceStrings.ResolveString(1898433271));
        text.Append(ResourceStrings.ResolveString(1898437097));
        // AppendFields always returns true here, so a space always comes before the closing brace.
        if (AppendFields(text))
            text.Append(' ');
        text.Append('}');
        return text.ToString();
    }

    protected override bool AppendFields(StringBuilder text)
    {
        // The separator is added only when the base has appended fields of its own.
        if (base.AppendFields(text))
        {
            text.Append(ResourceStrings.ResolveString(1898437567));
        }
        text.Append(ResourceStrings.ResolveString(1898434997));
        text.Append(GetStyle().ToString());
        text.Append(ResourceStrings.ResolveString(1898433250));
        text.Append(GetPayload().ToString());
        return true;
    }

    public static bool operator !=(RoundRectRecord? a, RoundRectRecord? b) => !(a == b);

    public static bool operator ==(RoundRectRecord? a, RoundRectRecord? b)
        => ReferenceEquals(a, b) || a is not null && a.Equals(b);

    public override int GetHashCode()
    {
        // This is a multiply-add chain: hash = (base * -1521134295 + styleHash) * -1521134295 +
        // payloadHash.
        int hash = base.GetHashCode() * -1521134295;
        hash += EqualityComparer<IntRect>.Default.GetHashCode(style);
        hash *= -1521134295;
        hash += EqualityComparer<BoundedItem>.Default.GetHashCode(payload);
        return hash;
    }

    public override bool Equals(object? a) => Equals(a as RoundRectRecord);

    /// <summary>
    /// A Box of another type becomes null through the as cast in Equals(object).
    /// </summary>
    public sealed override bool Equals(Box a) => Equals((object)a);

    public bool Equals(RoundRectRecord? a)
        => ReferenceEquals(this, a) ||
         (base.Equals((Box)a!) &&
            EqualityComparer<IntRect>.Default.Equals(style, a!.style) &&
            EqualityComparer<BoundedItem>.Default.Equals(payload, a.payload));

    public override RoundRectRecord Copy() => new(this);
}
