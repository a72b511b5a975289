/*
 * Base for entries identified by a CodeBase, with a schema, an array flag and a raw value that
 * subclasses supply. Equality means two things. Against a CodeBase only the codes are compared,
 * while against another ValueObjectBase both the codes and the raw values must match.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal abstract class ValueObjectBase : ElementRef, CopyableValue<ElementRef>, IEquatable<CodeBase>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly DataTypeCode schema;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly bool isArray;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly CodeBase code;

    public abstract object GetRawValue();

    public abstract bool ValueEquals(object value);

    public abstract ElementRef CreateCopy();

    protected ValueObjectBase(CodeBase code) => this.code = code;

    /// <summary>
    /// The tag is wrapped in a CodeValue. With these constructors schema and isArray keep their
    /// defaults unless a subclass overrides the getters.
    /// </summary>
    protected ValueObjectBase(ByteSource tag) : this((CodeBase)new CodeValue(tag))
    {
    }

    internal ValueObjectBase(ValueObjectBase source)
    {
        Guard.NotNull(source, ResourceStrings.GetString(-1865156401));

        schema = source.GetSchema();
        isArray = source.IsArrayValue();
        code = source.GetCode();
        // The source's raw value goes to ValueEquals. An array is first copied with Array.Clone,
        // which copies only the top level, and a null array passes null.
        if (!source.IsArrayValue())
            ValueEquals(source.GetRawValue());
        else
        {
            var values = (Array)source.GetRawValue();
            ValueEquals(values?.Clone());
        }
    }

    public virtual DataTypeCode GetSchema() => schema;

    public virtual bool IsArrayValue() => isArray;

    public CodeBase GetCode() => code;

    /// <summary>
    /// Static Equals is true when both sides are null and false when only one is. Otherwise it
    /// calls left.Equals(right), which compares codes only.
    /// </summary>
    public static bool operator ==(ValueObjectBase left, CodeBase right) => Equals(left, right);

    public static bool operator !=(ValueObjectBase left, CodeBase right) => !Equals(left, right);

    public override bool Equals(object obj)
    {
        if (obj is null) return false;
        if (ReferenceEquals(this, obj)) return true;

        if (obj is CodeBase otherCode) return Equals(otherCode);
        return obj is ValueObjectBase other && (GetCode().Equals(other.GetCode()) && Equals(GetRawValue(), other.GetRawValue()));
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool Equals(CodeBase other) => GetCode().Equals(other);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override int GetHashCode() => HashCombiner.Of(GetCode(), GetRawValue());
}
