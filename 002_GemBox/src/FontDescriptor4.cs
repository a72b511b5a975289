using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

/// <summary>
/// Describes a font by its size, size unit, style flags and face name.
/// </summary>
/// <exclude />
internal sealed class FontDescriptor4 : RecordBase, IEquatable<FontDescriptor4>
{
    /// <summary>
    /// Cached font.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private TextFont cachedFont;

    /// <summary>
    /// The object index.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly uint objectIndex;

    /// <summary>
    /// The font height.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly float height;

    /// <summary>
    /// The unit of the height.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly hba unit;

    /// <summary>
    /// The style flags.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int flags;

    /// <summary>
    /// The weight.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly uint weight;

    /// <summary>
    /// The face name.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly string faceName;

    /// <summary>
    /// Initializes a new instance of the <see cref="FontDescriptor4"/> class.
    /// </summary>
    /// <param name="objectIndex">The object index.</param>
    /// <param name="height">The font height.</param>
    /// <param name="unit">The unit of the height.</param>
    /// <param name="flags">The style flags.</param>
    /// <param name="weight">The weight.</param>
    /// <param name="faceName">The face name.</param>
    public FontDescriptor4(uint objectIndex, float height, hba unit, int flags, uint weight, string faceName)
    {
        this.objectIndex = objectIndex;
        this.height = height;
        this.unit = unit;
        this.flags = flags;
        this.weight = weight;
        this.faceName = faceName;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="FontDescriptor4" /> class.
    /// </summary>
    /// <param name="e">The instance to copy.</param>
    protected FontDescriptor4(FontDescriptor4 e)
    {
        // The cached font is shared too, so a copy equals its source and does not rebuild the
        // font.
        cachedFont = e.cachedFont;
        objectIndex = e.objectIndex;
        height = e.height;
        unit = e.unit;
        flags = e.flags;
        weight = e.weight;
        faceName = e.faceName;
    }

    /// <summary>
    /// Gets the type used for equality comparison.
    /// </summary>
    /// <returns>The type.</returns>
    protected Type GetEqualityType()
    {
        return typeof(FontDescriptor4);
    }

    #region property fields getters

    /// <summary>
    /// Gets the size of the byte array of this record.
    /// </summary>
    [SpecialName]
    public uint GetRecordSize()
    {
        // The record size is 24 bytes for the six 4-byte fields that Read consumes, plus two bytes
        // per face-name character. For example, a five-character name gives 24 + 10 = 34.
        return (uint)(24 + GetFaceName().Length * 2);
    }

    /// <summary>
    /// Gets the object index.
    /// </summary>
    /// <returns></returns>
    public uint GetObjectIndex()
    {
        return this.objectIndex;
    }

    /// <summary>
    /// Gets the height.
    /// </summary>
    /// <returns></returns>
    public float GetHeight()
    {
        return this.height;
    }

    /// <summary>
    /// Gets the unit.
    /// </summary>
    /// <returns></returns>
    public hba GetUnit()
    {
        return this.unit;
    }

    /// <summary>
    /// Gets the flags.
    /// </summary>
    /// <returns></returns>
    public int GetFlags()
    {
        return this.flags;
    }

    /// <summary>
    /// Gets the weight.
    /// </summary>
    /// <returns></returns>
    public uint GetWeight()
    {
        return this.weight;
    }

    /// <summary>
    /// Gets the face name.
    /// </summary>
    /// <returns></returns>
    public string GetFaceName()
    {
        return this.faceName;
    }

    #endregion

    #region stream read/write

    /// <summary>
    /// Reads the instance of this class from a given stream.
    /// </summary>
    /// <param name="r">The stream.</param>
    /// <returns>The read instance.</returns>
    public static FontDescriptor4 Read(Stream r)
    {
        // Fields are read in the same order Write emits them; changing one side requires changing
        // the other.
        uint objectIndex = StreamExtensions5.ReadUInt32(r);
        float height = StreamExtensions5.ReadSingle(r);
        var unit = (hba)StreamExtensions5.ReadUInt32(r);
        int flags = StreamExtensions5.ReadInt32(r);
        uint weight = StreamExtensions5.ReadUInt32(r);
        uint length = StreamExtensions5.ReadUInt32(r);
        // The length prefix counts characters, not bytes.
        string faceName = StreamExtensions5.ReadUnicodeString(r, (int)length);

        return new FontDescriptor4(objectIndex, height, unit, flags, weight, faceName);
    }

    /// <summary>
    /// Writes the instance of this class into a given stream.
    /// </summary>
    /// <param name="w">The stream.</param>
    public void Write(Stream w)
    {
        StreamExtensions5.WriteUInt32(w, this.GetObjectIndex());
        StreamExtensions5.WriteSingle(w, this.GetHeight());
        // The unit goes through mpl<hba>, and Read takes it back as a UInt32.
        StreamExtensions5.mpl<hba>(w, this.GetUnit());
        StreamExtensions5.WriteInt32(w, this.GetFlags());
        StreamExtensions5.WriteUInt32(w, this.GetWeight());

        // The length is written as a character count, matching what Read passes to
        // ReadUnicodeString.
        StreamExtensions5.WriteUInt32(w, (uint)this.GetFaceName().Length);
        StreamExtensions5.WriteUnicodeString(w, this.GetFaceName(), this.GetFaceName().Length);
    }

    #endregion

    #region actions

    /// <summary>
    /// Renders this object to a given device.
    /// </summary>
    /// <param name="r">The device.</param>
    public void Render(RenderState4 r)
    {
        // The font is created only on the first Render and reused afterwards, even when a later
        // call passes a different state.
        if (this.cachedFont == null)
        {
            // Bit 0 of the flags selects bold and bit 1 selects italic; the weight field plays no
            // part here.
            bool useBold = (this.GetFlags() & 1) != 0;
            bool useItalic = (this.GetFlags() & 2) != 0;

            // The height is brought to points at 72 per inch. Pixel and Display units assume 96
            // per inch, Document assumes 300, and World or unknown units pass through unchanged.
            // For example, 12 mm gives 12 × 72 / 25.4 ≈ 34.0, and 16 px gives 12.
            double size = this.GetHeight();
            switch (this.GetUnit())
            {
                case hba.Inch:
                    size = this.GetHeight() * 72;
                    break;
                case hba.Millimeter:
                    size = this.GetHeight() * 72 / 25.4;
                    break;
                case hba.Pixel:
                    size = this.GetHeight() * 72 / 96;
                    break;
                case hba.Document:
                    size = this.GetHeight() * 72 / 300;
                    break;
                case hba.Display:
                    size = this.GetHeight() * 72 / 96;
                    break;
                case hba.World:
                    size = this.GetHeight();
                    break;
                default:
                    size = this.GetHeight();
                    break;
            }

            // The size is then scaled by 4/3, the point-to-pixel ratio at 96 per inch; for
            // example, 12 becomes 16.
            size = (size * 4) / 3;
            this.cachedFont = r.GetDefaultStyle().yae(this.GetFaceName(), useItalic, useBold, size);
        }

        // The font is applied on every call, including calls that hit the cache.
        r.SetImageSource(this.cachedFont);
    }

    #endregion

    /// <inheritdoc/>
    public override string ToString()
    {
        var sb = new StringBuilder(ResourceStrings.ResolveString(1898430961));
        sb.Append(ResourceStrings.ResolveString(1898437097));

        // AppendFields always returns true, so a space always precedes the closing brace.
        if (AppendFields(sb))
        {
            sb.Append(' ');
        }

        sb.Append('}');
        return sb.ToString();
    }

    /// <summary>
    /// Adds the details about instance of this class to the <paramref name="sb"/>.
    /// </summary>
    /// <param name="sb">The sb.</param>
    /// <returns>true if there is one detail; false otherwise.</returns>
    protected bool AppendFields(StringBuilder sb)
    {
        // Deep recursion through ToString throws InsufficientExecutionStackException here instead
        // of overflowing the stack.
        RuntimeHelpers.EnsureSufficientExecutionStack();
        sb.Append(ResourceStrings.ResolveString(1898430724));
        sb.Append(GetRecordSize());
        sb.Append(ResourceStrings.ResolveString(1898435149));
        sb.Append(this.GetObjectIndex());
        sb.Append(ResourceStrings.ResolveString(1898430946));
        sb.Append(this.GetHeight());
        sb.Append(ResourceStrings.ResolveString(1898432012));
        sb.Append(this.GetUnit());
        sb.Append(ResourceStrings.ResolveString(1898432056));
        sb.Append(this.GetFlags());
        sb.Append(ResourceStrings.ResolveString(1898432034));
        sb.Append(this.GetWeight());
        sb.Append(ResourceStrings.ResolveString(1898432078));
        sb.Append(this.GetFaceName());
        return true;
    }

    /// <summary>
    /// Implements the operator !=.
    /// </summary>
    /// <param name="left">The left.</param>
    /// <param name="right">The right.</param>
    /// <returns>The result of the operator.</returns>
    public static bool operator !=(FontDescriptor4 left, FontDescriptor4 right)
    {
        return !(left == right);
    }

    /// <summary>
    /// Implements the operator ==.
    /// </summary>
    /// <param name="left">The left.</param>
    /// <param name="right">The right.</param>
    /// <returns>The result of the operator.</returns>
    public static bool operator ==(FontDescriptor4 left, FontDescriptor4 right)
    {
        // The cast to object keeps the null test from calling this operator again.
        return ReferenceEquals(left, right) || (null != (object)left && left.Equals(right));
    }

    /// <inheritdoc/>
    public override int GetHashCode()
    {
        // cachedFont is part of the hash and of equality, so both change once Render fills the
        // cache. An instance stored in a hashed collection before its first Render is not found
        // there afterwards.
        return
            ((((((GetEqualityType().GetHashCode() * -1521134295 + EqualityComparer<TextFont>.Default.GetHashCode(this.cachedFont)) * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(this.objectIndex)) * -1521134295 + EqualityComparer<float>.Default.GetHashCode(this.height)) * -1521134295 + EqualityComparer<hba>.Default.GetHashCode(this.unit)) * -1521134295 + EqualityComparer<int>.Default.GetHashCode(this.flags)) * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(this.weight)) * -1521134295 + EqualityComparer<string>.Default.GetHashCode(this.faceName);
    }

    /// <inheritdoc/>
    public override bool Equals(object obj)
    {
        return this.Equals(obj as FontDescriptor4);
    }

    /// <inheritdoc/>
    public bool Equals(FontDescriptor4 other)
    {
        // The comparison uses the same fields as GetHashCode. A null other, or one whose
        // GetEqualityType differs, is never equal.
        return ReferenceEquals(this, other) ||
                (null != (object)other &&
                GetEqualityType() == other.GetEqualityType() &&
                (EqualityComparer<TextFont>.Default.Equals(this.cachedFont, other.cachedFont)) &&
                (EqualityComparer<uint>.Default.Equals(this.objectIndex, other.objectIndex)) &&
                (EqualityComparer<float>.Default.Equals(this.height, other.height)) &&
                (EqualityComparer<hba>.Default.Equals(this.unit, other.unit)) &&
                (EqualityComparer<int>.Default.Equals(this.flags, other.flags)) &&
                (EqualityComparer<uint>.Default.Equals(this.weight, other.weight)) &&
                (EqualityComparer<string>.Default.Equals(this.faceName, other.faceName)));
    }

    /// <summary>
    /// Gets a clone of this instance.
    /// </summary>
    /// <returns>The clone.</returns>
    public FontDescriptor4 Clone()
    {
        // The clone shares the cached font and face name with this instance.
        return new FontDescriptor4(this);
    }

    /// <summary>
    /// Retrieves the properties of this instance with a single call.
    /// </summary>
    public void Deconstruct(out uint objectIndex, out float height, out hba unit, out int flags, out uint weight, out string faceName)
    {
        // The cached font is left out; only the values passed to the constructor come back.
        objectIndex = this.GetObjectIndex();
        height = this.GetHeight();
        unit = this.GetUnit();
        flags = this.GetFlags();
        weight = this.GetWeight();
        faceName = this.GetFaceName();
    }
}
