/*
 * Holds value-carrying record classes, packed color and vector structs, and small rendering
 * helpers. The record classes take their values in private constructors or copy constructors and
 * compare by value: == and != go through a typed Equals, which checks the base record first and
 * then each own field in order, and GetHashCode folds the same fields into the base hash. The
 * color and vector structs compare through their channels, packed value or ToVector4 result, and
 * build text from fixed literal pieces. Each struct also has a Provider whose single instance is
 * created lazily from a static Holder. The rendering helpers sample a source with wrap-around,
 * decode grayscale bit streams into pixel rows, evaluate an elliptical gradient and forward blend
 * and row-access calls to other code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;

internal sealed partial class FrameRecord : RecordBase
{
    /// <summary>
    /// Stores the style next to the context and id kept by the base record; the constructor is
    /// private, so instances come only from code inside FrameRecord's own partial parts.
    /// </summary>
    FrameRecord(ObjectContext context, uint id, StyleKey style)
        : base(context, id) {
            Style=style;

        }
    /// <summary>
    /// Copy constructor: the base copies its own state first, then Style is taken from the other
    /// record.
    /// </summary>
    protected FrameRecord(FrameRecord other)
        : base(other) {
            Style=other.Style;

        }
    public override string ToString()
    {
        // The text is built in order: a type-specific opening piece, a shared piece, then whatever
        // PrintMembers writes; a space follows only when PrintMembers returns true, and a closing
        // brace always ends the text.
        System.Text.StringBuilder _sb = new System.Text.StringBuilder(ChunkNames.GetString(-1745434438));
        _sb.Append(ChunkNames.GetString(-1745421379));
        if (PrintMembers(_sb))
        {
            _sb.Append(' ');
        }
        _sb.Append('}');

        return _sb.ToString();
    }
    /// <summary>
    /// Determines whether two specified instances of <see cref="FrameRecord"/> are not equal.
    /// </summary>
    /// <param name="a">The first <see cref="FrameRecord"/> to compare.</param>
    /// <param name="b">The second <see cref="FrameRecord"/> to compare.</param>
    /// <returns>
    /// true if objects are not equal; otherwise false.
    /// </returns>
    public static bool operator !=(FrameRecord a, FrameRecord b)
    {
        // Defined through == so the two operators always give opposite answers.
        return !(a == b);
    }

    /// <summary>
    /// Determines whether two specified instances of <see cref="FrameRecord"/> are equal.
    /// </summary>
    /// <param name="a">The first <see cref="FrameRecord"/> to compare.</param>
    /// <param name="b">The second <see cref="FrameRecord"/> to compare.</param>
    /// <returns>
    /// true if objects are equal; otherwise false.
    /// </returns>
    public static bool operator ==(FrameRecord a, FrameRecord b)
    {
        // The same instance, or two nulls, gives true at once; a null left side with a non-null
        // right side gives false without any Equals call.
        return ReferenceEquals(a, b) ||
               a is object && a.Equals(b);
    }

    /// <summary>
    /// Returns the hash code for this instance.
    /// </summary>
    public override int GetHashCode()
    {
        // Starts from the base hash, multiplies it by a fixed constant and adds Style's hash from
        // the default comparer, so records that agree on Style and on base state hash alike.
        return (base.GetHashCode() * -1521134295) + EqualityComparer<StyleKey>.Default.GetHashCode(Style);
    }

    /// <inheritdoc/>
    public override bool Equals(object obj)
    {
        // Any object that is not a FrameRecord becomes null through the as cast, and the typed
        // overload decides from there.
        return this.Equals(obj as FrameRecord);
    }

    /// <inheritdoc/>
    public sealed override bool Equals(RecordBase? other)
    {
        // A base-typed argument is routed through Equals(object), so a RecordBase of another
        // concrete type fails the as cast and reaches the typed overload as null.
        return this.Equals((object)other);
    }

    /// <inheritdoc/>
    /// <param name="other">The object to compare with the current object.</param>
    public bool Equals(FrameRecord? other)
    {
        // The base state is compared first and Style last with the default comparer, so a base
        // mismatch skips the Style check.
        return ReferenceEquals(this, other) ||
               base.Equals(other) &&
               EqualityComparer<StyleKey>.Default.Equals(Style, other.Style);

    }
}

internal sealed partial class StyledRecord : RecordBase
{
    /// <summary>
    /// Index, bounds and alignment are stored next to the base context and id, and all three take
    /// part in Equals and GetHashCode.
    /// </summary>
    StyledRecord(ObjectContext context, uint id, uint index, Bounds bounds, Alignment alignment)
        : base(context, id) {
            Index=index;

            Bounds=bounds;

            Alignment=alignment;

        }
    /// <summary>
    /// Copies the three own fields after the base has copied its state.
    /// </summary>
    protected StyledRecord(StyledRecord other)
        : base(other) {
            Index=other.Index;

            Bounds=other.Bounds;

            Alignment=other.Alignment;

        }
    public override string ToString()
    {
        // Same text layout as the other records; only the leading type-specific piece differs.
        System.Text.StringBuilder _sb = new System.Text.StringBuilder(ChunkNames.GetString(-1745422239));
        _sb.Append(ChunkNames.GetString(-1745421379));
        if (PrintMembers(_sb))
        {
            _sb.Append(' ');
        }
        _sb.Append('}');

        return _sb.ToString();
    }
    /// <summary>
    /// Determines whether two specified instances of <see cref="StyledRecord"/> are not equal.
    /// </summary>
    /// <param name="a">The first <see cref="StyledRecord"/> to compare.</param>
    /// <param name="b">The second <see cref="StyledRecord"/> to compare.</param>
    /// <returns>
    /// true if objects are not equal; otherwise false.
    /// </returns>
    public static bool operator !=(StyledRecord a, StyledRecord b)
    {
        return !(a == b);
    }

    /// <summary>
    /// Determines whether two specified instances of <see cref="StyledRecord"/> are equal.
    /// </summary>
    /// <param name="a">The first <see cref="StyledRecord"/> to compare.</param>
    /// <param name="b">The second <see cref="StyledRecord"/> to compare.</param>
    /// <returns>
    /// true if objects are equal; otherwise false.
    /// </returns>
    public static bool operator ==(StyledRecord a, StyledRecord b)
    {
        return ReferenceEquals(a, b) ||
               a is object && a.Equals(b);
    }

    /// <summary>
    /// Returns the hash code for this instance.
    /// </summary>
    public override int GetHashCode()
    {
        // Folds in Index, Bounds and Alignment in that order, multiplying the running value by the
        // same constant before each addition. With a base hash of 0 the result is (h(Index) * c +
        // h(Bounds)) * c + h(Alignment), so swapping two field hashes usually changes the result.
        return ((((base.GetHashCode() * -1521134295) + EqualityComparer<uint>.Default.GetHashCode(Index)) * -1521134295) + EqualityComparer<Bounds>.Default.GetHashCode(Bounds)) * -1521134295 + EqualityComparer<Alignment>.Default.GetHashCode(Alignment);
    }

    /// <inheritdoc/>
    public override bool Equals(object obj)
    {
        return this.Equals(obj as StyledRecord);
    }

    /// <inheritdoc/>
    public sealed override bool Equals(RecordBase? other)
    {
        return this.Equals((object)other);
    }

    /// <inheritdoc/>
    /// <param name="other">The object to compare with the current object.</param>
    public bool Equals(StyledRecord? other)
    {
        // Fields are compared in declaration order after the base check, and the first mismatch
        // ends the chain.
        return ReferenceEquals(this, other) ||
               base.Equals(other) &&
               EqualityComparer<uint>.Default.Equals(Index, other.Index) &&
               EqualityComparer<Bounds>.Default.Equals(Bounds, other.Bounds) &&
               EqualityComparer<Alignment>.Default.Equals(Alignment, other.Alignment);

    }
}

internal sealed partial class BrushRecord : RecordBase
{
    /// <summary>
    /// Keeps the brush next to the base context and id; the brush is the only own field used in
    /// equality and hashing.
    /// </summary>
    BrushRecord(ObjectContext context, uint id, Brush brush)
        : base(context, id) {
            Brush=brush;

        }
    protected BrushRecord(BrushRecord other)
        : base(other) {
            Brush=other.Brush;

        }
    public override string ToString()
    {
        System.Text.StringBuilder _sb = new System.Text.StringBuilder(ChunkNames.GetString(-1745434239));
        _sb.Append(ChunkNames.GetString(-1745421379));
        if (PrintMembers(_sb))
        {
            _sb.Append(' ');
        }
        _sb.Append('}');

        return _sb.ToString();
    }
    /// <summary>
    /// Determines whether two specified instances of <see cref="BrushRecord"/> are not equal.
    /// </summary>
    /// <param name="a">The first <see cref="BrushRecord"/> to compare.</param>
    /// <param name="b">The second <see cref="BrushRecord"/> to compare.</param>
    /// <returns>
    /// true if objects are not equal; otherwise false.
    /// </returns>
    public static bool operator !=(BrushRecord a, BrushRecord b)
    {
        return !(a == b);
    }

    /// <summary>
    /// Determines whether two specified instances of <see cref="BrushRecord"/> are equal.
    /// </summary>
    /// <param name="a">The first <see cref="BrushRecord"/> to compare.</param>
    /// <param name="b">The second <see cref="BrushRecord"/> to compare.</param>
    /// <returns>
    /// true if objects are equal; otherwise false.
    /// </returns>
    public static bool operator ==(BrushRecord a, BrushRecord b)
    {
        return ReferenceEquals(a, b) ||
               a is object && a.Equals(b);
    }

    /// <summary>
    /// Returns the hash code for this instance.
    /// </summary>
    public override int GetHashCode()
    {
        // One folding step: base hash times the constant plus the brush hash from the default
        // comparer.
        return (base.GetHashCode() * -1521134295) + EqualityComparer<Brush>.Default.GetHashCode(Brush);
    }

    /// <inheritdoc/>
    public override bool Equals(object obj)
    {
        return this.Equals(obj as BrushRecord);
    }

    /// <inheritdoc/>
    public sealed override bool Equals(RecordBase? other)
    {
        // Routed through Equals(object) like the other records, so only a BrushRecord can reach
        // the field comparison.
        return this.Equals((object)other);
    }

    /// <inheritdoc/>
    /// <param name="other">The object to compare with the current object.</param>
    public bool Equals(BrushRecord? other)
    {
        // Brush is compared with the default comparer, which uses the brush type's own Equals.
        return ReferenceEquals(this, other) ||
               base.Equals(other) &&
               EqualityComparer<Brush>.Default.Equals(Brush, other.Brush);

    }
}

internal sealed partial class TileSamplers : TileRenderBase
{
    private sealed partial class TileSampler<T> : TileBase<T> where T : unmanaged, IPixel<T>
    {
        /// <summary>
        /// Stores the source, its pixel buffer and ownership, then works out the sampling rectangle
        /// and the start offsets once, so GetPixel only does arithmetic.
        /// </summary>
        public TileSampler(RenderContext context, Viewport area, BufferView<T> destination, TileSource<T> source, Padding offset, Padding margin, float? opacity, bool ownsSource)
            : base(context, area, destination) {
                this.source=source;
                // Keeps the frame's pixel buffer directly, so GetPixel indexes it without going
                // through the source each time.
                pixels=source.Frame.Pixels;
                this.ownsSource=ownsSource;
                // Sampling is limited to the part of the source bounds that also lies inside the
                // range built from the margin; GetPixel wraps inside this rectangle.
                sourceBounds=RangeHelper.Intersect(Geometry.GetBounds(source), RangeHelper.FromPadding(margin));
                // Negative offsets are clamped to 0 after the int cast, so a top of -4 becomes 0
                // and only offsets of zero or more shift the pattern.
                offsetY=Math.Max((int)offset.GetTop(), 0);
                offsetX=Math.Max((int)offset.GetLeft(), 0);
                this.opacity=opacity;
            }

        /// <summary>
        /// Maps a destination coordinate to a source pixel by removing the offset, taking the
        /// remainder by the rectangle's width or height and adding its left or top. Example with
        /// left 2, width 10 and offsetX 3: x = 15 gives (12 % 10) + 2 = 4, and x = 25 also gives 4,
        /// so the source repeats every 10 pixels.
        /// </summary>
        internal T GetPixel(int x, int y)
        {
            // A sampling rectangle of width or height 0 makes the integer remainder throw
            // DivideByZeroException.
            int sourceX = (x - offsetX) % sourceBounds.GetWidth() + sourceBounds.GetLeft();
            int sourceY = (y - offsetY) % sourceBounds.GetHeight() + sourceBounds.GetTop();
            return pixels[sourceX, sourceY];
        }

        /// <summary>
        /// After the first call the disposed flag makes every later call return at once.
        /// </summary>
        protected override void Dispose3(bool disposing)
        {
            if (disposed)
            {
                return;
            }
            // The source is disposed only when disposing is true and this sampler was given
            // ownership; otherwise it is left to whoever owns it.
            if (disposing && ownsSource)
            {
                source?.Dispose();
            }
            // Cleared on the first call whatever the value of disposing, so later GetPixel calls
            // meet a null buffer instead of reading pixels from a source that may already be
            // disposed.
            source=null;
            pixels=null;
            disposed=true;
        }
    }
}

/// <summary>
/// Options type that only runs the parameterless base constructor and adds no state of its own.
/// </summary>
internal sealed class DefaultOptions : OptionsBase
{
    public DefaultOptions()
        : base() {
        }
}

internal sealed partial class GrayPixelDecoder<T> : PixelDecoder<T> where T : unmanaged, IPixel<T>
{
    /// <summary>
    /// bitsPerPixel comes from the decoder info, and maxValue is the largest value that many bits
    /// can hold, as a float: 8 bits give 255, 1 bit gives 1, 16 bits give 65535.
    /// </summary>
    public GrayPixelDecoder(DecoderInfo info)
    {
        bitsPerPixel=info.BitsPerSample;
        maxValue=(1 << bitsPerPixel) - 1f;
    }

    /// <summary>
    /// Decodes a width by height block of grayscale samples into the buffer, starting at column
    /// left and row top and reading samples from the bit stream in row order.
    /// </summary>
    public override void FillPixels(ReadOnlySpan<byte> data, PixelBuffer<T> pixels, int left, int top, int width, int height)
    {
        // One pixel value is reused for every sample; T is unmanaged, so storing it into the row
        // copies it and later changes to pixel leave stored pixels alone.
        T pixel = default;
        BitReader reader = new BitReader(data);
        for (int y = top; y < top + height; y++)
        {
            // Slice throws ArgumentOutOfRangeException if left plus width runs past the end of the
            // row.
            Span<T> row = pixels.GetRowSpan(y).Slice(left, width);
            for (int x = 0; x < row.Length; x++)
            {
                // Each sample is scaled to the range 0 to 1 by maxValue, so an 8-bit sample of 51
                // gives 0.2, and it becomes equal red, green and blue with alpha 1.
                float value = reader.ReadBits(bitsPerPixel) / maxValue;
                pixel.FromVector4(new Vector4(value, value, value, 1f));
                row[x] = pixel;
            }
            // Called once after each row's samples, so each new row starts reading from the
            // position AlignToByte leaves; with 1-bit samples and width 3, a row reads 3 bits
            // before this call.
            reader.AlignToByte();
        }
    }
}

internal sealed partial class GroupBeginRecord : ColorRecord, IRecord
{
    /// <summary>
    /// The record type handed to the base is fixed, so every instance carries
    /// EmfRecordType.EMR_COMMENT_BEGINGROUP together with the given id and size.
    /// </summary>
    public GroupBeginRecord(ObjectContext context, uint id, uint size, Label label, string description)
        : base(context, id, size, EmfRecordType.EMR_COMMENT_BEGINGROUP) {
            Label=label;

            Description=description;

        }
    protected GroupBeginRecord(GroupBeginRecord other)
        : base(other) {
            Label=other.Label;

            Description=other.Description;

        }
    /// <summary>
    /// Same text layout as the other records, with this type's own opening piece.
    /// </summary>
    public override string ToString()
    {
        System.Text.StringBuilder _sb = new System.Text.StringBuilder(ChunkNames.GetString(-1745420453));
        _sb.Append(ChunkNames.GetString(-1745421379));
        if (PrintMembers(_sb))
        {
            _sb.Append(' ');
        }
        _sb.Append('}');

        return _sb.ToString();
    }
    /// <summary>
    /// Determines whether two specified instances of <see cref="GroupBeginRecord"/> are not equal.
    /// </summary>
    /// <param name="a">The first <see cref="GroupBeginRecord"/> to compare.</param>
    /// <param name="b">The second <see cref="GroupBeginRecord"/> to compare.</param>
    /// <returns>
    /// true if objects are not equal; otherwise false.
    /// </returns>
    public static bool operator !=(GroupBeginRecord a, GroupBeginRecord b)
    {
        return !(a == b);
    }

    /// <summary>
    /// Determines whether two specified instances of <see cref="GroupBeginRecord"/> are equal.
    /// </summary>
    /// <param name="a">The first <see cref="GroupBeginRecord"/> to compare.</param>
    /// <param name="b">The second <see cref="GroupBeginRecord"/> to compare.</param>
    /// <returns>
    /// true if objects are equal; otherwise false.
    /// </returns>
    public static bool operator ==(GroupBeginRecord a, GroupBeginRecord b)
    {
        return ReferenceEquals(a, b) ||
               a is object && a.Equals(b);
    }

    /// <summary>
    /// Returns the hash code for this instance.
    /// </summary>
    public override int GetHashCode()
    {
        // Folds Label and then Description into the base hash; a null Description hashes as 0
        // through the default string comparer.
        return ((base.GetHashCode() * -1521134295) + EqualityComparer<Label>.Default.GetHashCode(Label)) * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Description);
    }

    /// <inheritdoc/>
    public override bool Equals(object obj)
    {
        return this.Equals(obj as GroupBeginRecord);
    }

    /// <inheritdoc/>
    public sealed override bool Equals(ColorRecord? other)
    {
        // A ColorRecord argument is routed through Equals(object), so only a GroupBeginRecord
        // reaches the field checks.
        return this.Equals((object)other);
    }

    /// <inheritdoc/>
    /// <param name="other">The object to compare with the current object.</param>
    public bool Equals(GroupBeginRecord? other)
    {
        // Description is compared with the default string comparer, which uses ordinal comparison
        // and treats two nulls as equal.
        return ReferenceEquals(this, other) ||
               base.Equals(other) &&
               EqualityComparer<Label>.Default.Equals(Label, other.Label) &&
               EqualityComparer<string>.Default.Equals(Description, other.Description);

    }
}

/// <summary>
/// Drawing collection whose constructors hand every argument straight to ExcelDrawingCollection
/// without adding state.
/// </summary>
internal sealed class DrawingList : GemBox.Spreadsheet.ExcelDrawingCollection<Drawing>
{
    /// <summary>
    /// items defaults to null; the base constructor decides what a null list means.
    /// </summary>
    internal DrawingList(SheetContext pageSetup, System.Collections.Generic.IList<Drawing>? items = null)
        : base(pageSetup, items) {
        }
    /// <summary>
    /// Builds from an existing collection, optionally with a separate list of used items, all
    /// passed to the base unchanged.
    /// </summary>
    internal DrawingList(SheetContext pageSetup, GemBox.Spreadsheet.ExcelDrawingCollection<Drawing> items, System.Collections.Generic.IList<Drawing>? usedItems = null)
    :base(pageSetup, items, usedItems) {
        }
}

internal sealed partial class ShapeBinding : RecordBase
{
    /// <summary>
    /// Anchor, scope and owner are stored next to the base context and id and all three take part
    /// in equality.
    /// </summary>
    ShapeBinding(ObjectContext context, uint id, Anchor anchor, Scope scope, Owner owner)
        : base(context, id) {
            Anchor=anchor;

            Scope=scope;

            Owner=owner;

        }
    protected ShapeBinding(ShapeBinding other)
        : base(other) {
            Anchor=other.Anchor;

            Scope=other.Scope;

            Owner=other.Owner;

        }
    public override string ToString()
    {
        System.Text.StringBuilder _sb = new System.Text.StringBuilder(ChunkNames.GetString(-1745423468));
        _sb.Append(ChunkNames.GetString(-1745421379));
        if (PrintMembers(_sb))
        {
            _sb.Append(' ');
        }
        _sb.Append('}');

        return _sb.ToString();
    }
    /// <summary>
    /// Determines whether two specified instances of <see cref="ShapeBinding"/> are not equal.
    /// </summary>
    /// <param name="a">The first <see cref="ShapeBinding"/> to compare.</param>
    /// <param name="b">The second <see cref="ShapeBinding"/> to compare.</param>
    /// <returns>
    /// true if objects are not equal; otherwise false.
    /// </returns>
    public static bool operator !=(ShapeBinding a, ShapeBinding b)
    {
        return !(a == b);
    }

    /// <summary>
    /// Determines whether two specified instances of <see cref="ShapeBinding"/> are equal.
    /// </summary>
    /// <param name="a">The first <see cref="ShapeBinding"/> to compare.</param>
    /// <param name="b">The second <see cref="ShapeBinding"/> to compare.</param>
    /// <returns>
    /// true if objects are equal; otherwise false.
    /// </returns>
    public static bool operator ==(ShapeBinding a, ShapeBinding b)
    {
        return ReferenceEquals(a, b) ||
               a is object && a.Equals(b);
    }

    /// <summary>
    /// Returns the hash code for this instance.
    /// </summary>
    public override int GetHashCode()
    {
        // Folds Anchor, Scope and Owner in that order, multiplying by the same constant before
        // each addition.
        return (((base.GetHashCode() * -1521134295) + EqualityComparer<Anchor>.Default.GetHashCode(Anchor)) * -1521134295 + EqualityComparer<Scope>.Default.GetHashCode(Scope)) * -1521134295 + EqualityComparer<Owner>.Default.GetHashCode(Owner);
    }

    /// <inheritdoc/>
    public override bool Equals(object obj)
    {
        return this.Equals(obj as ShapeBinding);
    }

    /// <inheritdoc/>
    public sealed override bool Equals(RecordBase? other)
    {
        return this.Equals((object)other);
    }

    /// <inheritdoc/>
    /// <param name="other">The object to compare with the current object.</param>
    public bool Equals(ShapeBinding? other)
    {
        // Own fields are compared in declaration order once the base state matches.
        return ReferenceEquals(this, other) ||
               base.Equals(other) &&
               EqualityComparer<Anchor>.Default.Equals(Anchor, other.Anchor) &&
               EqualityComparer<Scope>.Default.Equals(Scope, other.Scope) &&
               EqualityComparer<Owner>.Default.Equals(Owner, other.Owner);

    }
}

internal partial struct AxisLayout
{
    /// <summary>
    /// The parameter names differ from the properties they fill: cell goes to Start, otherCell to
    /// End, color to Fill, otherBorders to Points and outlineType to Outline.
    /// </summary>
    public AxisLayout(Point2 cell, Point2 otherCell, double startValue, double endValue, int steps, Fill color, System.Collections.Generic.IList<Point> otherBorders, bool hideBorders, Border outlineType, bool bordersModified)
        {
            Start=cell;
            End=otherCell;
            StartValue=startValue;
            EndValue=endValue;
            Steps=steps;
            Fill=color;
            // The list is copied into a new array before wrapping, so later changes to the
            // caller's list do not show through Points; a null list makes ToArray throw
            // ArgumentNullException.
            Points=new System.Collections.ObjectModel.ReadOnlyCollection<Point>(otherBorders.ToArray());
            HideBorders=hideBorders;
            Outline=outlineType;
            BordersModified=bordersModified;
        }
}

/// <summary>
/// Wrapper around a sheet that calls SetVisitEmptyCells(true) while it is being built, so each
/// instance starts with that setting.
/// </summary>
internal sealed class LockedView : Wrapper<Sheet>
{
    public LockedView(Sheet context)
        : base(context) {
            SetVisitEmptyCells(true);
        }
}

[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Explicit)]
internal partial struct Rgb : IValue
{
    internal sealed partial class Provider : SingletonBase<Rgb>
    {
        /// <summary>
        /// The Lazy is thread-safe, so the factory runs at most once even when several threads ask
        /// at the same time; building the delegate reads Holder.Default, which runs Holder's static
        /// constructor first.
        /// </summary>
        static Provider()
        {
            LazyInstance=new Lazy<Instance>(new Func<Instance>(Holder.Default.Create), true);
        }

        [Serializable]
        internal sealed partial class Holder
        {
            static Holder()
            {
                // Default is assigned once, the first time Holder is touched.
                Default=new Holder();
            }
        }
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public Rgb(byte r, byte g, byte b)
    {
        this.R=r;

        this.G=g;

        this.B=b;

    }
    /// <summary>
    /// MaxBytes holds 255 in every lane and Half holds 0.5 in every lane; both are set once before
    /// any static use of Rgb.
    /// </summary>
    static Rgb()
    {
        MaxBytes=new System.Numerics.Vector4(255);
        Half=new System.Numerics.Vector4(0.5F);
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static implicit operator Color4(Rgb color)
    {
        return new Color4(color);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static implicit operator Rgb(Color4 color)
    {
        return color.ToRgb();
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static implicit operator Rgb(Color3Source theme)
    {
        System.Numerics.Vector4 _color = new System.Numerics.Vector4(theme.ToVector3(), 1f);
        Rgb rgbaColor = default;
        rgbaColor.FromVector4(_color);
        return rgbaColor;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static bool operator ==(Rgb left, Rgb right)
    {
        // Both operators go through Equals(Rgb), so they always agree with it.
        return left.Equals(right);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static bool operator !=(Rgb left, Rgb right)
    {
        return !left.Equals(right);
    }
    /// <inheritdoc />
    public readonly override bool Equals(object? obj)
    {
        // Only a boxed Rgb can compare equal; any other type, or null, gives false.
        if (obj is Rgb color)
            return Equals(color);

        return false;
    }

    /// <inheritdoc />
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public readonly bool Equals(Rgb other)
    {
        // Channels are checked in R, G, B order, and the first difference returns false.
        if (this.R.Equals(other.R))
        {
            if (this.G.Equals(other.G))
            {
                return this.B.Equals(other.B);
            }
        }
        return false;
    }

    /// <inheritdoc />
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public readonly override int GetHashCode()
    {
        // Combines the channels in R, B, G order, unlike Equals; the same three values feed it, so
        // equal colors still hash alike.
        return HashHelper.Combine(this.R, this.B, this.G);
    }

    /// <inheritdoc />
    public readonly override string ToString()
    {
        // Capacity 11 with 3 formatted holes: R, G and B are written between literal pieces, with
        // the same separator between each pair.
        ValueStringBuilder _sb = new ValueStringBuilder(11, 3);
        _sb.AppendLiteral(ChunkNames.GetString(-1745476822));
        _sb.AppendFormatted(this.R);
        _sb.AppendLiteral(ChunkNames.GetString(-1745427098));
        _sb.AppendFormatted(this.G);
        _sb.AppendLiteral(ChunkNames.GetString(-1745427098));
        _sb.AppendFormatted(this.B);
        _sb.AppendLiteral(ChunkNames.GetString(-1745421449));

        return _sb.ToStringAndClear();
    }
}

[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Explicit)]
internal partial struct Point16 : IValue
{
    internal sealed partial class Provider : SingletonBase<Point16>
    {
        static Provider()
        {
            LazyInstance=new Lazy<Instance>(new Func<Instance>(Holder.Default.Create), true);
        }

        [Serializable]
        internal sealed partial class Holder
        {
            static Holder()
            {
                Default=new Holder();
            }
        }
    }
    /// <summary>
    /// red is stored in X and alpha in Y.
    /// </summary>
    public Point16(ushort red, ushort alpha)
    {
        this.X=red;

        this.Y=alpha;

    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static bool operator ==(Point16 left, Point16 right)
    {
        return left.Equals(right);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static bool operator !=(Point16 left, Point16 right)
    {
        return !left.Equals(right);
    }

    /// <inheritdoc />
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public readonly bool Equals(Point16 other)
    {
        // Compares through ToVector4 rather than the raw fields, and GetHashCode uses the same
        // vector, so the two agree on which values count as equal.
        return this.ToVector4().Equals(other.ToVector4());
    }

    /// <inheritdoc />
    public readonly override bool Equals(object? obj)
    {
        if (obj is Point16 twoInt16)
            return Equals(twoInt16);

        return false;
    }

    /// <inheritdoc />
    public readonly override string ToString()
    {
        // Capacity 8 with 2 formatted holes: X and Y are written between an opening piece, a
        // separator and a closing piece.
        ValueStringBuilder _sb = new ValueStringBuilder(8, 2);
        _sb.AppendLiteral(ChunkNames.GetString(-1745474155));
        _sb.AppendFormatted(this.X);
        _sb.AppendLiteral(ChunkNames.GetString(-1745427098));
        _sb.AppendFormatted(this.Y);
        _sb.AppendLiteral(ChunkNames.GetString(-1745421449));

        return _sb.ToStringAndClear();
    }

    /// <inheritdoc />
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public readonly override int GetHashCode()
    {
        return this.ToVector4().GetHashCode();
    }
}

internal partial struct Scalar : IValue
{
    internal sealed partial class Provider : SingletonBase<Scalar>
    {
        static Provider()
        {
            LazyInstance=new Lazy<Instance>(new Func<Instance>(Holder.Default.Create), true);
        }

        [Serializable]
        internal sealed partial class Holder
        {
            static Holder()
            {
                Default=new Holder();
            }
        }
    }
    /// <summary>
    /// The this() call zeroes every field before PackFromVector4 stores the converted value.
    /// </summary>
    public Scalar(float rgba)
     : this()
    {
        this.PackFromVector4(FloatHelper.ToVector4(rgba));
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static bool operator ==(Scalar left, Scalar right)
    {
        return left.Equals(right);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static bool operator !=(Scalar left, Scalar right)
    {
        return !left.Equals(right);
    }
    /// <inheritdoc />
    public readonly override bool Equals(object? obj)
    {
        if (obj is Scalar rgba)
            return Equals(rgba);

        return false;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public readonly bool Equals(Scalar other)
    {
        // Equality and GetHashCode both go through ToVector4, so the two stay in step.
        return this.ToVector4().Equals(other.ToVector4());
    }

    /// <inheritdoc />
    public readonly override string ToString()
    {
        // FormattableString.Invariant formats the value with the invariant culture, so the text
        // does not change with the current culture's number format.
        return FormattableString.Invariant(System.Runtime.CompilerServices.FormattableStringFactory.Create(ChunkNames.GetString(-1745473802), this.ToSingle()));
    }

    /// <inheritdoc />
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public readonly override int GetHashCode()
    {
        return this.ToVector4().GetHashCode();
    }
}

internal abstract partial class BlendOperation<T> where T : unmanaged, IPixel<T>
{
    /// <summary>
    /// Protected, so only derived classes create instances.
    /// </summary>
    protected BlendOperation()
    {
    }

    /// <summary>
    /// Passes the context and all four spans on unchanged to ApplyCore, called with this class's
    /// own T.
    /// </summary>
    public void Apply(RenderContext context, Span<T> destination, ReadOnlySpan<T> background, ReadOnlySpan<T> source, ReadOnlySpan<float> amount)
    {
        this.ApplyCore<T>(context, destination, background, source, amount);
    }
}

internal sealed partial class ChartLayer : RecordBase
{
    /// <summary>
    /// Stores the label, index and the two list references; the lists are kept as given, not
    /// copied.
    /// </summary>
    ChartLayer(ObjectContext context, uint id, Label label, uint index, System.Collections.Generic.IReadOnlyList<Anchor> anchors, System.Collections.Generic.IReadOnlyList<Shape> shapes)
        : base(context, id) {
            Label=label;

            Index=index;

            Anchors=anchors;

            Shapes=shapes;

        }
    protected ChartLayer(ChartLayer other)
        : base(other) {
            Label=other.Label;

            Index=other.Index;

            // Anchors and Shapes copy only the references, so the copy and the original share the
            // same list objects.
            Anchors=other.Anchors;

            Shapes=other.Shapes;

        }
    public override string ToString()
    {
        System.Text.StringBuilder _sb = new System.Text.StringBuilder(ChunkNames.GetString(-1745424345));
        _sb.Append(ChunkNames.GetString(-1745421379));
        if (PrintMembers(_sb))
        {
            _sb.Append(' ');
        }
        _sb.Append('}');

        return _sb.ToString();
    }
    /// <summary>
    /// Determines whether two specified instances of <see cref="ChartLayer"/> are not equal.
    /// </summary>
    /// <param name="a">The first <see cref="ChartLayer"/> to compare.</param>
    /// <param name="b">The second <see cref="ChartLayer"/> to compare.</param>
    /// <returns>
    /// true if objects are not equal; otherwise false.
    /// </returns>
    public static bool operator !=(ChartLayer a, ChartLayer b)
    {
        return !(a == b);
    }

    /// <summary>
    /// Determines whether two specified instances of <see cref="ChartLayer"/> are equal.
    /// </summary>
    /// <param name="a">The first <see cref="ChartLayer"/> to compare.</param>
    /// <param name="b">The second <see cref="ChartLayer"/> to compare.</param>
    /// <returns>
    /// true if objects are equal; otherwise false.
    /// </returns>
    public static bool operator ==(ChartLayer a, ChartLayer b)
    {
        return ReferenceEquals(a, b) ||
               a is object && a.Equals(b);
    }

    /// <summary>
    /// Returns the hash code for this instance.
    /// </summary>
    public override int GetHashCode()
    {
        // Folds Label, Index, Anchors and Shapes in that order; the lists are hashed by their own
        // GetHashCode through the default comparer.
        return (((((base.GetHashCode() * -1521134295) + EqualityComparer<Label>.Default.GetHashCode(Label)) * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(Index)) * -1521134295 + EqualityComparer<System.Collections.Generic.IReadOnlyList<Anchor>>.Default.GetHashCode(Anchors)) * -1521134295 + EqualityComparer<System.Collections.Generic.IReadOnlyList<Shape>>.Default.GetHashCode(Shapes));
    }

    /// <inheritdoc/>
    public override bool Equals(object obj)
    {
        return this.Equals(obj as ChartLayer);
    }

    /// <inheritdoc/>
    public sealed override bool Equals(RecordBase? other)
    {
        return this.Equals((object)other);
    }

    /// <inheritdoc/>
    /// <param name="other">The object to compare with the current object.</param>
    public bool Equals(ChartLayer? other)
    {
        // Anchors and Shapes are compared by the default comparer for the list interface type,
        // which calls the list objects' own Equals.
        return ReferenceEquals(this, other) ||
               base.Equals(other) &&
               EqualityComparer<Label>.Default.Equals(Label, other.Label) &&
               EqualityComparer<uint>.Default.Equals(Index, other.Index) &&
               EqualityComparer<System.Collections.Generic.IReadOnlyList<Anchor>>.Default.Equals(Anchors, other.Anchors) &&
               EqualityComparer<System.Collections.Generic.IReadOnlyList<Shape>>.Default.Equals(Shapes, other.Shapes);

    }
}

internal sealed partial class ArcRenderer : Effect
{
    private sealed partial class ArcStampPainter<T> : Effect.EffectBase<T> where T : unmanaged, IPixel<T>
    {
        /// <summary>
        /// Works out every value Evaluate needs once at construction: the rotation that lines the
        /// edge point up with the x axis, the two radii and their squares, and the sine and cosine
        /// of the rotation.
        /// </summary>
        public ArcStampPainter(RenderContext context, Viewport area, BufferView<T> dest, Point2F centerPoint, Point2F otherPathPoint, float outerRadius, Stop[] radialColors, Mask smoothingMode)
            : base(context, area, dest, radialColors, smoothingMode) {
                Center=centerPoint;
                EdgePoint=otherPathPoint;
                RadiusRatio=outerRadius;
                // Angle of a unit step along +x from the center minus the angle of the edge point.
                // With center (0,0) and edge (0,5) this is 0 - π/2 = -π/2.
                Rotation=this.AngleBetween(Center, new Point2F(Center.GetX() + 1, Center.GetY()), EdgePoint);
                Radius=this.DistanceBetween(Center, EdgePoint);
                // The second radius is the first scaled by RadiusRatio; with Radius 5 and ratio
                // 0.5 it is 2.5. A ratio of 0, or an edge point equal to the center, leaves a zero
                // square that Evaluate divides by, giving infinity or NaN rather than an
                // exception.
                SecondRadius=Radius * RadiusRatio;
                RadiusSquared=Radius * Radius;
                SecondRadiusSquared=SecondRadius * SecondRadius;
                SinRotation=(float)Math.Sin(Rotation);
                CosRotation=(float)Math.Cos(Rotation);
            }
        /// <inheritdoc/>
        /// <param name="dx">The distance of the point on the x axis from the center.</param>
        /// <param name="dy">The distance of the point on the y axis from the center.</param>
        /// <returns>The relative position in the gradient.</returns>
        protected override float? Evaluate(float dx, float dy)
        {
            // Center is subtracted from dx and dy, so the code treats them as positions, then
            // rotates the offset by Rotation.
            float cc = dx - Center.GetX();
            float at = dy - Center.GetY();
            float distX = (cc * CosRotation) - (at * SinRotation);
            float distY = (cc * SinRotation) + (at * CosRotation);
            float _tr = distX * distX;
            float _tr2 = distY * distY;
            // Sum of the squared rotated offsets, each divided by its squared radius: 0 at the
            // center and 1 on the ellipse. With center (0,0), edge (0,5) and ratio 0.5, the point
            // (0,5) gives 25/25 = 1 and the point (2.5,0) gives 6.25/6.25 = 1.
            return (_tr / RadiusSquared) + (_tr2 / SecondRadiusSquared);
        }
        /// <summary>
        /// Angle of point2 around point1 minus the angle of point3 around point1, in radians; each
        /// MathF.Atan2 lies in (-π, π], so the difference lies in (-2π, 2π).
        /// </summary>
        private float AngleBetween(Point2F point1, Point2F point2, Point2F point3)
        {
            float _to = point2.GetX() - point1.GetX();
            float _to2 = point2.GetY() - point1.GetY();
            float _to3 = point3.GetX() - point1.GetX();
            float _to4 = point3.GetY() - point1.GetY();
            return MathF.Atan2(_to2, _to) - MathF.Atan2(_to4, _to3);
        }
        private float DistanceBetween(Point2F point1, Point2F point2)
        {
            // Straight-line distance between the two points after converting them to Vector2.
            return Vector2.Distance((Vector2)point1, (Vector2)point2);
        }
    }
}

internal partial struct Rgba : IValue
{
    internal sealed partial class Provider : SingletonBase<Rgba>
    {
        static Provider()
        {
            LazyInstance=new Lazy<Instance>(new Func<Instance>(Holder.Default.Create), true);
        }

        [Serializable]
        internal sealed partial class Holder
        {
            static Holder()
            {
                Default=new Holder();
            }
        }
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public Rgba(byte r, byte g, byte b)
    {
        this.R=r;

        this.G=g;

        this.B=b;

        this.A=255;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public Rgba(byte r, byte g, byte b, byte a)
    {
        this.R=r;

        this.G=g;

        this.B=b;

        this.A=a;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public Rgba(float r, float g, float b, float a = 1F)
     : this()
    {
        this.PackFloats(r, g, b, a);
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public Rgba(System.Numerics.Vector3 vec)
     : this()
    {
        this.PackVector3(ref vec);
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public Rgba(System.Numerics.Vector4 vec)
     : this()
    {
        this.PackVector4(ref vec);
    }
    /// <summary>
    /// Fills the channels from a single packed value through SetPackedValue.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public Rgba(uint packedValue)
     : this()
    {
        this.SetPackedValue(packedValue);
    }

    /// <summary>
    /// MaxBytes holds 255 in every lane and Half holds 0.5, set once for the type.
    /// </summary>
    static Rgba()
    {
        MaxBytes=new System.Numerics.Vector4(255);
        Half=new System.Numerics.Vector4(0.5F);
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static implicit operator Color4(Rgba color)
    {
        return new Color4(color);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static implicit operator Rgba(Color4 color)
    {
        return color.ToRgba();
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static bool operator ==(Rgba left, Rgba right)
    {
        return left.Equals(right);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static bool operator !=(Rgba left, Rgba right)
    {
        return !left.Equals(right);
    }

    /// <inheritdoc />
    public readonly override bool Equals(object? obj)
    {
        // Only a boxed Rgba can compare equal; any other type, or null, gives false.
        if (obj is Rgba rgba32)
            return Equals(rgba32);

        return false;
    }

    /// <inheritdoc />
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public readonly bool Equals(Rgba other)
    {
        // Compares and hashes by GetPackedValue, so two values are equal exactly when their packed
        // values match, and equal values always hash alike.
        return this.GetPackedValue().Equals(other.GetPackedValue());
    }

    /// <inheritdoc />
    public readonly override string ToString()
    {
        // Capacity 12 with 4 formatted holes; alpha is written first, then R, G and B, each
        // separated by the same literal piece.
        ValueStringBuilder _sb = new ValueStringBuilder(12, 4);
        _sb.AppendLiteral(ChunkNames.GetString(-1745473541));
        _sb.AppendFormatted(this.A);
        _sb.AppendLiteral(ChunkNames.GetString(-1745427098));
        _sb.AppendFormatted(this.R);
        _sb.AppendLiteral(ChunkNames.GetString(-1745427098));
        _sb.AppendFormatted(this.G);
        _sb.AppendLiteral(ChunkNames.GetString(-1745427098));
        _sb.AppendFormatted(this.B);
        _sb.AppendLiteral(ChunkNames.GetString(-1745421449));

        return _sb.ToStringAndClear();
    }

    /// <inheritdoc />
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public readonly override int GetHashCode()
    {
        return this.GetPackedValue().GetHashCode();
    }
}

[FeatureFlag("RefStructs")]
internal ref partial struct PixelRowView<T> where T : unmanaged, IPixel<T>
{
    /// <summary>
    /// As a ref struct the view can live only on the stack and cannot be boxed or stored in a class
    /// field; it keeps the buffer it was built from.
    /// </summary>
    internal PixelRowView(PixelBuffer<T> image)
    {
        this.image=image;
    }
    /// <summary>
    /// Gets the width of the image.
    /// </summary>
    /// <returns> The width in pixels. </returns>
    public int GetWidth()
    {
        return image.GetWidth();
    }

    /// <summary>
    /// Gets the height of the image.
    /// </summary>
    /// <returns> The height in pixels. </returns>
    public int GetHeight()
    {
        return image.GetHeight();
    }
    /// <summary>
    /// Returns whatever GetRowSpan gives for that row; the index is handed on without any check
    /// here.
    /// </summary>
    public System.Span<T> GetRow(int rowIndex)
    {
        return image.GetRowSpan(rowIndex);
    }
}
