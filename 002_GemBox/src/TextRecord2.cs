/*
 * Holds a record of a rectangle, a GraphicsMode, two floats, a flag word and a read-only list of
 * EmrTextRecord items, all set only by the two constructors and read through getters. ToString
 * lists the fields in declaration order. Equality, hashing and Copy cover the base Box state plus
 * every field.
 */
using System;
using System.Collections.Generic;
using System.Text;

#nullable enable

internal sealed class TextRecord2 : Box
{
    IntRect style;

    GraphicsMode transform;

    float width;

    float height;

    uint flags;

    IReadOnlyList<EmrTextRecord> items;

    /// <summary>
    /// The parameters are assigned to the fields by position, in field order, whatever their names.
    /// </summary>
    private TextRecord2(ResourceContext2 type, uint length, IntRect gdiXFormSource, GraphicsMode xForm, float blendFunctionDest, float blendFunctionSource,
        uint colorUsage, IReadOnlyList<EmrTextRecord> bitmapInfoSourceHeaderColors)
        : base(type, length)
    {
        style = gdiXFormSource;
        transform = xForm;
        width = blendFunctionDest;
        height = blendFunctionSource;
        flags = colorUsage;
        items = bitmapInfoSourceHeaderColors;
    }

    /// <summary>
    /// Each field is copied by assignment, so the copy shares the same items list object as the
    /// original.
    /// </summary>
    protected TextRecord2(TextRecord2 a) : base((Box)a)
    {
        style = a.style;
        transform = a.transform;
        width = a.width;
        height = a.height;
        flags = a.flags;
        items = a.items;
    }

    protected override Type GetRuntimeType() => typeof(TextRecord2);

    public IntRect GetStyle() => style;
    public GraphicsMode GetTransform() => transform;
    public float GetWidth() => width;
    public float GetHeight() => height;
    public uint GetFlags() => flags;
    public IReadOnlyList<EmrTextRecord> GetItems() => items;

    public override string ToString()
    {
        var text = new StringBuilder(ResourceStrings.ResolveString(1898433091));
        text.Append(ResourceStrings.ResolveString(1898437097));
        // AppendFields always returns true here, so a space comes before the closing brace.
        if (AppendFields(text))
            text.Append(' ');
        text.Append('}');
        return text.ToString();
    }

    protected override bool AppendFields(StringBuilder text)
    {
        // A separator goes before this record's fields only when the base wrote fields of its own.
        if (base.AppendFields(text))
        {
            text.Append(ResourceStrings.ResolveString(1898437567));
        }
        text.Append(ResourceStrings.ResolveString(1898438463));
        text.Append(GetStyle().ToString());
        text.Append(ResourceStrings.ResolveString(1898436213));
        text.Append(GetTransform().ToString());
        text.Append(ResourceStrings.ResolveString(1898436254));
        text.Append(GetWidth().ToString());
        text.Append(ResourceStrings.ResolveString(1898436233));
        text.Append(GetHeight().ToString());
        text.Append(ResourceStrings.ResolveString(1898433066));
        text.Append(GetFlags().ToString());
        text.Append(ResourceStrings.ResolveString(1898433129));
        // The list is appended as an object, so its text comes from the list object's own
        // ToString.
        text.Append((object)GetItems());
        return true;
    }

    public static bool operator !=(TextRecord2? a, TextRecord2? b) => !(a == b);

    /// <summary>
    /// Equal references, including two nulls, compare equal; otherwise a non-null left side decides
    /// through Equals(TextRecord2).
    /// </summary>
    public static bool operator ==(TextRecord2? a, TextRecord2? b)
        => ReferenceEquals(a, b) || a is not null && a.Equals(b);

    public override int GetHashCode()
    {
        // Starting from the base hash, each field's hash is added after the running value is
        // multiplied by -1521134295, so field order affects the result.
        int hash = base.GetHashCode() * -1521134295;
        hash += EqualityComparer<IntRect>.Default.GetHashCode(style);
        hash *= -1521134295;
        hash += EqualityComparer<GraphicsMode>.Default.GetHashCode(transform);
        hash *= -1521134295;
        hash += EqualityComparer<float>.Default.GetHashCode(width);
        hash *= -1521134295;
        hash += EqualityComparer<float>.Default.GetHashCode(height);
        hash *= -1521134295;
        hash += EqualityComparer<uint>.Default.GetHashCode(flags);
        hash *= -1521134295;
        // The list contributes the list object's own hash, matching the comparison in Equals.
        hash += EqualityComparer<IReadOnlyList<EmrTextRecord>>.Default.GetHashCode(items);
        return hash;
    }

    public override bool Equals(object? a) => Equals(a as TextRecord2);

    /// <summary>
    /// Routing through Equals(object) turns a Box of another type into null via the as cast.
    /// </summary>
    public sealed override bool Equals(Box a) => Equals((object)a);

    /// <summary>
    /// The float fields use EqualityComparer&lt;float&gt;.Default, under which NaN equals NaN.
    /// </summary>
    public bool Equals(TextRecord2? a)
        => ReferenceEquals(this, a) ||
         (base.Equals((Box)a!) &&
            EqualityComparer<IntRect>.Default.Equals(style, a!.style) &&
            EqualityComparer<GraphicsMode>.Default.Equals(transform, a.transform) &&
            EqualityComparer<float>.Default.Equals(width, a.width) &&
            EqualityComparer<float>.Default.Equals(height, a.height) &&
            EqualityComparer<uint>.Default.Equals(flags, a.flags) &&
            EqualityComparer<IReadOnlyList<EmrTextRecord>>.Default.Equals(items, a.items));

    public override TextRecord2 Copy() => new(this);
}
