/*
 * Immutable record of four uint values with value equality: two instances are equal only when
 * their equality types and all four parts match. ReadFrom builds one from four consecutive stream
 * reads, and ToString wraps AppendFields between resource-string text and a closing brace. Clone
 * and Deconstruct copy the parts out.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;

internal sealed class UIntQuad:IEquatable<UIntQuad>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private	readonly uint   partA,partB,partC,partD;

    public UIntQuad(uint partA,uint partB,uint partC,uint partD)
    {
        this.partA=partA;
        this.partB=partB;
        this.partC=partC;
        this.partD=partD;
    }

    /// <summary>
    /// Copy constructor used by Clone; since all four fields are value types, the copy shares
    /// nothing with the original.
    /// </summary>
    protected UIntQuad(UIntQuad original)
    {
        partA=original.partA;
        partB=original.partB;
        partC=original.partC;
        partD=original.partD;
    }

    protected Type GetEqualityType()
    {
        return typeof(UIntQuad);
    }

    public uint GetPartA()
    {
        return partA;
    }

    public uint GetPartB()
    {
        return partB;
    }

    public uint GetPartC()
    {
        return partC;
    }

    public uint GetPartD()
    {
        return partD;
    }

    public static UIntQuad ReadFrom(Stream stream)
    {
        // Parts are read in A, B, C, D order; byte order and end-of-stream behavior are those of
        // StreamExtensions5.ReadUInt32.
        uint partA=StreamExtensions5.ReadUInt32(stream);
        uint partB=StreamExtensions5.ReadUInt32(stream);
        uint partC=StreamExtensions5.ReadUInt32(stream);
        uint partD=StreamExtensions5.ReadUInt32(stream);

        return new UIntQuad(partA,partB,partC,partD);
    }

    /// <summary>
    /// <para>Returns a <see cref="String"/> that represents the current <see cref="UIntQuad"/>.</para>
    /// </summary>
    /// <returns>Returns a <see cref="String"/> that represents the current <see cref="UIntQuad"/>.</returns>
    public override string ToString()
    {
        var builder=new StringBuilder(ResourceStrings.ResolveString(1898435124));

        builder.Append(ResourceStrings.ResolveString(1898437097));

        // AppendFields always returns true, so a space always comes before the closing brace.
        if(AppendFields(builder))
            builder.Append(' ');

        builder.Append('}');

        return builder.ToString();
    }

    protected bool AppendFields(StringBuilder builder)
    {
        // Throws InsufficientExecutionStackException when the stack is nearly exhausted instead of
        // letting it overflow.
        System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
        builder.Append(ResourceStrings.ResolveString(1898435106));

        builder.Append(GetPartA().ToString());
        builder.Append(ResourceStrings.ResolveString(1898435149));
        builder.Append(GetPartB().ToString());
        builder.Append(ResourceStrings.ResolveString(1898435192));
        builder.Append(GetPartC().ToString());
        builder.Append(ResourceStrings.ResolveString(1898435172));
        builder.Append(GetPartD().ToString());

        return true;
    }

    public static bool operator !=(UIntQuad left,UIntQuad right)
    {
        return !(left==right);
    }

    public static bool operator ==(UIntQuad left,UIntQuad right)
    {
        // Two nulls are equal through ReferenceEquals; a null left operand with a non-null right
        // one yields false without calling Equals.
        return ReferenceEquals(left,right)||(object)left!=null&&left.Equals(right);
    }

    public override int GetHashCode()
    {
        // Starting from the equality type's hash, each step multiplies by -1521134295 and adds the
        // next part's hash, so instances that Equals treats as equal hash alike.
        return (((((System.Collections.Generic.EqualityComparer<Type>.Default.GetHashCode(GetEqualityType())*-1521134295+
                System.Collections.Generic.EqualityComparer<uint>.Default.GetHashCode(partA))*-1521134295+
                System.Collections.Generic.EqualityComparer<uint>.Default.GetHashCode(partB))*-1521134295+
                System.Collections.Generic.EqualityComparer<uint>.Default.GetHashCode(partC))*-1521134295+
                System.Collections.Generic.EqualityComparer<uint>.Default.GetHashCode(partD)));
    }

    public override bool Equals(object obj)
    {
        // Any object that is not a UIntQuad becomes null through as and so compares unequal.
        return Equals(obj as UIntQuad);
    }

    public bool Equals(UIntQuad other)
    {
        // After the reference, null and type checks, parts are compared from A to D, stopping at
        // the first difference.
        return (ReferenceEquals(this,other)||
            ((object)other!=null&&
            (GetEqualityType()==other.GetEqualityType()&&
            (System.Collections.Generic.EqualityComparer<uint>.Default.Equals(partA,other.partA)&&
            (System.Collections.Generic.EqualityComparer<uint>.Default.Equals(partB,other.partB)&&
            (System.Collections.Generic.EqualityComparer<uint>.Default.Equals(partC,other.partC)&&
            System.Collections.Generic.EqualityComparer<uint>.Default.Equals(partD,other.partD)))))));
    }

    public UIntQuad Clone()
    {
        return new UIntQuad(this);
    }

    /// <summary>
    /// Allows tuple syntax such as var (a, b, c, d) = quad;.
    /// </summary>
    public void Deconstruct(out uint partA,out uint partB,out uint partC,out uint partD)
    {
        partA=GetPartA();
        partB=GetPartB();
        partC=GetPartC();
        partD=GetPartD();
    }
}
