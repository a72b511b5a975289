/*
 * Key with record-style value semantics combining an index, a kind and a source, plus a brush
 * fetched lazily from the source. Apply resolves the brush on first use and sets it as the fill
 * brush of a render state; Serialize writes index, kind and then the source to a stream. Equality
 * and hashing cover the runtime type and all four fields, including the cached brush, so calling
 * Apply can change how a key compares and hashes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Runtime.CompilerServices;

internal sealed class ResourceKey : RecordBase, IEquatable<ResourceKey>
{
    private Brush4? brush;
    private readonly uint index;
    private readonly evt kind;
    private readonly dks source;

    public ResourceKey(uint index, evt kind, dks source)
    {
        this.index = index;
        this.kind = kind;
        this.source = source;
    }

    /// <summary>
    /// Copies the cached brush as well, so a Clone keeps any brush already resolved and compares
    /// equal to its source.
    /// </summary>
    protected ResourceKey(ResourceKey other)
    {
        brush = other.brush;
        index = other.index;
        kind = other.kind;
        source = other.source;
    }

    protected Type GetRuntimeType()
    {
        return typeof(ResourceKey);
    }

    public uint GetIndex() => index;
    public evt GetKind() => kind;
    public dks GetSource() => source;

    /// <summary>
    /// Gets the size, in bits, that this <see cref="ResourceKey" /> occupies in a file.
    /// </summary>
    /// <value>
    /// The size, in bits, that this <see cref="ResourceKey" /> occupies in a file.
    /// </value>
    [SpecialName] public uint GetSizeInBits() => GetSource().__ne50c5428b8499488721baab8() + 8;

    /// <summary>
    /// The source is asked for a brush only while the field is null, so later calls reuse it;
    /// brush.Value throws InvalidOperationException if the source gave no brush.
    /// </summary>
    public void Apply(RenderState4 state)
    {
        brush ??= GetSource().__nb630106504be6231021172d2();
        state.SetFillBrush(brush.Value);
    }

    /// <summary>
    /// Field order is index as an unsigned 32-bit value, then kind, then source; a reader must
    /// follow the same order.
    /// </summary>
    public void Serialize(Stream stream)
    {
        StreamExtensions5.WriteUInt32(stream, GetIndex());
        StreamExtensions5.mpl(stream, GetKind());
        GetSource().__nd4e97f000d0a79a4b0a48f39(stream);
    }

    public override string ToString()
    {
        var builder = new StringBuilder(nameof(ResourceKey));
        builder.Append(" { ");
        if (AppendFields(builder))
        {
            builder.Append(' ');
        }

        builder.Append('}');
        return builder.ToString();
    }

    /// <summary>
    /// EnsureSufficientExecutionStack throws rather than overflowing when nested ToString calls run
    /// deep; the method always returns true, so ToString always adds the space before the closing
    /// brace.
    /// </summary>
    protected bool AppendFields(StringBuilder builder)
    {
        RuntimeHelpers.EnsureSufficientExecutionStack();

        builder.Append(nameof(GetIndex));
        builder.Append(" = ");
        builder.Append(GetIndex().ToString());

        builder.Append(", ");
        builder.Append(nameof(GetKind));
        builder.Append(" = ");
        builder.Append(GetKind().ToString());

        builder.Append(", ");
        builder.Append(nameof(GetSource));
        builder.Append(" = ");
        builder.Append(GetSource());

        builder.Append(", ");
        builder.Append(nameof(GetSizeInBits));
        builder.Append(" = ");
        builder.Append(GetSizeInBits().ToString());

        return true;
    }

    public static bool operator !=(ResourceKey? left, ResourceKey? right)
    {
        return !(left == right);
    }

    public static bool operator ==(ResourceKey? left, ResourceKey? right)
    {
        return left is null ? right is null : left.Equals(right);
    }

    /// <summary>
    /// Mixes the runtime type and every field, brush included, with the -1521134295 multiplier;
    /// unchecked lets the arithmetic wrap on overflow.
    /// </summary>
    public override int GetHashCode()
    {
        unchecked
        {
            var num = EqualityComparer<Type>.Default.GetHashCode(GetRuntimeType());
            
            num = num * -1521134295 + EqualityComparer<Brush4?>.Default.GetHashCode(brush);
            num = num * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(index);
            num = num * -1521134295 + EqualityComparer<evt>.Default.GetHashCode(kind);
            num = num * -1521134295 + EqualityComparer<dks>.Default.GetHashCode(source);
            return num;
        }
    }

    public override bool Equals(object? obj)
    {
        return Equals(obj as ResourceKey);
    }

    public bool Equals(ResourceKey? other)
    {
        return ReferenceEquals(this, other) ||
               other is not null
               && GetRuntimeType() == other.GetRuntimeType()
               && EqualityComparer<Brush4?>.Default.Equals(brush, other.brush)
               && EqualityComparer<uint>.Default.Equals(index, other.index)
               && EqualityComparer<evt>.Default.Equals(kind, other.kind)
               && EqualityComparer<dks>.Default.Equals(source, other.source);
    }

    public ResourceKey Clone()
    {
        return new ResourceKey(this);
    }

    public void Deconstruct(out uint index, out evt kind, out dks source)
    {
        index = GetIndex();
        kind = GetKind();
        source = GetSource();
    }
}
