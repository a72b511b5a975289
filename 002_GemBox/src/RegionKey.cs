/*
 * Defines a DrawingElement subtype identified by kind, id, offset and length. Equality and hashing
 * come from the base, and Clone uses the copy constructor. Render draws nothing. The text form
 * writes two fixed prefixes and the base's fields, then closes with '}'.
 */
using System;
using System.Text;
using System.Runtime.CompilerServices;

internal sealed class RegionKey : DrawingElement, IEquatable<RegionKey>
{
    public RegionKey(ElementKind A_1, ushort A_2, uint A_3, uint A_4)
        :
        base(A_1, A_2, A_3, A_4)
    {
    }

    protected RegionKey(RegionKey A_1)
        :
        base(A_1)
    {
    }

    [SpecialName]
    protected override Type GetRuntimeType()
    {
        return typeof(RegionKey);
    }

    /// <exclude/>
    public static RegionKey Create(System.IO.Stream stream, ElementKind kind, ushort id, uint offset, uint length)
    {
        return new RegionKey(kind, id, offset, length);
    }

    public override void Render(RenderState4 A_1)
    {
    }

    public override string ToString()
    {
        StringBuilder text = new StringBuilder(ResourceStrings.ResolveString(1898431333));
        text.Append(ResourceStrings.ResolveString(1898437097));
        // A space is appended only when AppendFields returns true.
        if (AppendFields(text))
        {
            text.Append(' ');
        }
        text.Append('}');
        return text.ToString();
    }

    protected override bool AppendFields(StringBuilder A_1)
    {
        return base.AppendFields(A_1);
    }

    public static bool operator !=(RegionKey left, RegionKey right)
    {
        return !(left == right);
    }

    public static bool operator ==(RegionKey left, RegionKey right)
    {
        // Checks reference equality first, so two nulls are equal and a null left operand never
        // reaches Equals.
        return (object)left == (object)right || (((object)left != null) && left.Equals(right));
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    public override bool Equals(object A_1)
    {
        return Equals(A_1 as RegionKey);
    }

    /// <summary>
    /// Routes through Equals(object), so a DrawingElement of another type is compared as if it were
    /// null.
    /// </summary>
    public sealed override bool Equals(DrawingElement A_1)
    {
        return Equals((object)A_1);
    }

    public bool Equals(RegionKey A_1)
    {
        return (object)this == (object)A_1 || base.Equals((DrawingElement)A_1);
    }

    public override RegionKey Clone()
    {
        return new RegionKey(this);
    }

    /// <summary>
    /// Enables tuple-style deconstruction into the four values the constructor takes.
    /// </summary>
    public void Deconstruct(out ElementKind kind, out ushort id, out uint A_3, out uint A_4)
    {
        kind = GetKind();
        id = GetId();
        A_3 = GetOffset();
        A_4 = GetLength();
    }
}
