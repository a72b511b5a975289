using System;
using System.Diagnostics;
using System.IO;
using System.Text;

/// <summary>
/// Immutable value of four 32-bit parts, compared by value.
/// </summary>
internal sealed class UIntQuad:IEquatable<UIntQuad>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private	readonly uint   partA,partB,partC,partD;

    public UIntQuad(uint var0,uint var1,uint var2,uint var3)
    {
        partA=var0;
        partB=var1;
        partC=var2;
        partD=var3;
    }

    protected UIntQuad(UIntQuad var0)
    {
        partA=var0.partA;
        partB=var0.partB;
        partC=var0.partC;
        partD=var0.partD;
    }

    /// <summary>
    /// Mixed into equality and the hash so that values of differing equality types never compare
    /// equal.
    /// </summary>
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

    /// <summary>
    /// Reads the four parts in order A, B, C, D; the stream must hold at least 16 more bytes.
    /// </summary>
    public static UIntQuad ReadFrom(Stream var0)
    {
        uint o=StreamExtensions5.ReadUInt32(var0);
        uint o1=StreamExtensions5.ReadUInt32(var0);
        uint o2=StreamExtensions5.ReadUInt32(var0);
        uint o3=StreamExtensions5.ReadUInt32(var0);

        return new UIntQuad(o,o1,o2,o3);
    }

    /// <summary>
    /// <para>Returns a <see cref="String"/> that represents the current <see cref="UIntQuad"/>.</para>
    /// </summary>
    /// <returns>Returns a <see cref="String"/> that represents the current <see cref="UIntQuad"/>.</returns>
    public override string ToString()
    {
        var builder1=new StringBuilder(ResourceStrings.ResolveString(1898435124));

        builder1.Append(ResourceStrings.ResolveString(1898437097));

        // AppendFields always returns true, so a space always precedes the closing brace.
        if(AppendFields(builder1))
            builder1.Append(' ');

        builder1.Append('}');

        return builder1.ToString();
    }

    protected bool AppendFields(StringBuilder var0)
    {
        // Throws InsufficientExecutionStackException instead of overflowing the stack under deep
        // recursion.
        System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
        var0.Append(ResourceStrings.ResolveString(1898435106));

        var0.Append(GetPartA().ToString());
        var0.Append(ResourceStrings.ResolveString(1898435149));
        var0.Append(GetPartB().ToString());
        var0.Append(ResourceStrings.ResolveString(1898435192));
        var0.Append(GetPartC().ToString());
        var0.Append(ResourceStrings.ResolveString(1898435172));
        var0.Append(GetPartD().ToString());

        return true;
    }

    public static bool operator !=(UIntQuad var0,UIntQuad var1)
    {
        return !(var0==var1);
    }

    public static bool operator ==(UIntQuad var0,UIntQuad var1)
    {
        // Two null references are equal; a null left side with a non-null right side is not.
        return ReferenceEquals(var0,var1)||(object)var0!=null&&var0.Equals(var1);
    }

    public override int GetHashCode()
    {
        // Hash combines the equality type and all four parts with the multiplier -1521134295; it
        // must agree with Equals.
        int num=(((((System.Collections.Generic.EqualityComparer<Type>.Default.GetHashCode(GetEqualityType())*-1521134295+
                System.Collections.Generic.EqualityComparer<uint>.Default.GetHashCode(partA))*-1521134295+
                System.Collections.Generic.EqualityComparer<uint>.Default.GetHashCode(partB))*-1521134295+
                System.Collections.Generic.EqualityComparer<uint>.Default.GetHashCode(partC))*-1521134295+
                System.Collections.Generic.EqualityComparer<uint>.Default.GetHashCode(partD)));

        return num;
    }

    public override bool Equals(object var0)
    {
        return Equals(var0 as UIntQuad);
    }

    public bool Equals(UIntQuad var0)
    {
        return (ReferenceEquals(this,var0)||
            ((object)var0!=null&&
            (GetEqualityType()==var0.GetEqualityType()&&
            (System.Collections.Generic.EqualityComparer<uint>.Default.Equals(partA,var0.partA)&&
            (System.Collections.Generic.EqualityComparer<uint>.Default.Equals(partB,var0.partB)&&
            (System.Collections.Generic.EqualityComparer<uint>.Default.Equals(partC,var0.partC)&&
            System.Collections.Generic.EqualityComparer<uint>.Default.Equals(partD,var0.partD)))))));
    }

    public UIntQuad Clone()
    {
        return new UIntQuad(this);
    }

    public void Deconstruct(out uint var0,out uint var1,out uint var2,out uint var3)
    {
        var0=GetPartA();
        var1=GetPartB();
        var2=GetPartC();
        var3=GetPartD();
    }
}
