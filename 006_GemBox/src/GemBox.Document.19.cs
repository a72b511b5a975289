/*
 * Brings together several internal pieces of a document engine: small record-like types holding
 * resolved text, border and numbering data, format keys that hash many properties, pixel decoders
 * that write rows of an image, and a pooled visitor that looks for a value in a document tree. The
 * resolved records compare and hash field by field on top of their jcq base, and their equality
 * operators route everything through one typed Equals overload. The pixel decoders read fixed-size
 * groups of bytes from a span, move an offset forward, and write one T0 value per column into a
 * slice of each image row. The visitor is taken from a pool by RentVisitor and walks an element
 * through Accept. When a table format yields a value, that value and a found flag are stored and
 * then read back by TryVisitElement before the visitor is handed back. Most other types only copy
 * their constructor arguments into fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Text;

/// <summary>
/// Abstract base that implements dpp, fdv, jeu and IDisposable; the generic classes nested in it
/// have empty constructors and the same constraint, an unmanaged T0 that implements
/// IItemKey&lt;T0&gt;.
/// </summary>
internal abstract class PixelCodecBase : dpp, fdv, global::System.IDisposable, jeu
{
    private sealed class TileCache<T0> where T0 : unmanaged, IItemKey<T0>
    {
        public TileCache()
        {
        }
    }

    private sealed class TileBuffer<T0> where T0 : unmanaged, IItemKey<T0>
    {
        public TileBuffer()
        {
        }
    }

    private sealed class TileReader<T0> where T0 : unmanaged, IItemKey<T0>
    {
        public TileReader()
        {
        }
    }

    private sealed class TileWriter<T0> where T0 : unmanaged, IItemKey<T0>
    {
        public TileWriter()
        {
        }
    }

    private sealed class TileSlot<T0> where T0 : unmanaged, IItemKey<T0>
    {
        public TileSlot()
        {
        }
    }

    private sealed class TileQueue<T0> where T0 : unmanaged, IItemKey<T0>
    {
        public TileQueue()
        {
        }
    }
}

internal sealed partial class DocumentSettings : hjk<global::DocumentSettings>
{
    /// <summary>
    /// Builds settings from a paragraph key, a character format and an optional number, and
    /// replaces each null reference with a new default instance so that the stored format and key
    /// are never null.
    /// </summary>
    public DocumentSettings(global::ParagraphStyleKey paragraphKey, global::CharacterFormat2 characterFormat, global::System.Int32? number)
    {
        // cbho has to be set before the null-coalescing line below, because afterwards a format is
        // always present and there is no longer any way to tell whether the caller passed one.
        this.cbho = characterFormat != null;
        this.cbht(characterFormat ?? new CharacterFormat2());

        // A null key becomes a fresh ParagraphStyleKey, so cbhv always gets a real instance. A
        // non-null key is passed through unchanged and is not copied here.
        if (paragraphKey == null) {
            this.cbhv(new global::ParagraphStyleKey());
        } else {
            this.cbhv(paragraphKey);
        }

        // The number is stored as given, so null stays null.
        this.cbhx(number);
    }

    private sealed class SettingsMarker
    {
        public SettingsMarker()
        {
        }
    }
}

internal sealed partial class ResolvedTextStyle : jcq
{
    /// <summary>
    /// Private constructor: the owner and key go to the jcq base, and the nine values are stored
    /// unchanged. Equals and GetHashCode both cover all nine.
    /// </summary>
    private ResolvedTextStyle(global::itx owner, uint key, global::System.Int32 start, global::System.Int32 end, uint flags, global::eai mode, global::cqp color, global::System.Single width, global::System.Single height, global::System.Nullable<global::apy> placement, global::System.String text) : 
        base(owner, key)
    {
        this.cblb = start;
        this.cblc = end;
        this.cbld = flags;
        this.cble = mode;
        this.cblf = color;
        this.cblg = width;
        this.cblh = height;
        this.cbli = placement;
        this.cblj = text;
    }

    /// <summary>
    /// Copy constructor: after the base copy, each of the nine fields is assigned from other in the
    /// same order as in the main constructor.
    /// </summary>
    protected ResolvedTextStyle(global::ResolvedTextStyle other) : 
        base(other)
    {
        this.cblb = other.cblb;
        this.cblc = other.cblc;
        this.cbld = other.cbld;
        this.cble = other.cble;
        this.cblf = other.cblf;
        this.cblg = other.cblg;
        this.cblh = other.cblh;
        this.cbli = other.cbli;
        this.cblj = other.cblj;
    }

    /// <summary>
    /// Starts the text with two resource strings. It then lets __n9f1c764d253d84fa8de8907d append
    /// to the builder and adds a space before the closing brace only when that call returns true.
    /// </summary>
    public override global::System.String ToString()
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder(StringResources.bkga(-985151819));
        builder.Append(StringResources.bkga(-985139775));

        if (__n9f1c764d253d84fa8de8907d(builder)) {
            builder.Append(' ');
        }

        builder.Append('}');
        return builder.ToString();
    }

    public static bool operator !=(global::ResolvedTextStyle left, global::ResolvedTextStyle right)
    {
        // Defined as the negation of ==, so the two operators always give opposite results,
        // including when one or both sides are null.
        return !(left == right);
    }

    public static bool operator ==(global::ResolvedTextStyle left, global::ResolvedTextStyle right)
    {
        // Reference equality is checked first, which also makes two nulls equal. A null left with
        // a non-null right gives false, and otherwise the typed Equals decides.
        return ((object)left) == ((object)right) || ((object)left) != null && left.Equals(right);
    }

    public override global::System.Int32 GetHashCode()
    {
        // Starts from the base hash and, for each of the nine fields in declaration order,
        // multiplies by -1521134295 and adds that field's default-comparer hash. For example, with
        // a base hash of 0 and cblb = 5, the first step gives 0 * -1521134295 + 5 = 5. The fields
        // are the same nine that Equals compares, so equal objects hash alike. Overflow wraps in
        // the default unchecked context.
        return ((((((((base.GetHashCode() * -1521134295 + global::System.Collections.Generic.EqualityComparer<global::System.Int32>.Default.GetHashCode(cblb)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<global::System.Int32>.Default.GetHashCode(cblc)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<global::System.UInt32>.Default.GetHashCode(cbld)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<global::eai>.Default.GetHashCode(cble)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<global::cqp>.Default.GetHashCode(cblf)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<global::System.Single>.Default.GetHashCode(cblg)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<global::System.Single>.Default.GetHashCode(cblh)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<global::System.Nullable<global::apy>>.Default.GetHashCode(cbli)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<global::System.String>.Default.GetHashCode(cblj);
    }

    public override global::System.Boolean Equals(global::System.Object obj)
    {
        // The as cast turns null or any other runtime type into null before the typed overload
        // runs.
        return Equals(obj as global::ResolvedTextStyle);
    }

    public sealed override global::System.Boolean Equals(global::jcq other)
    {
        // Sealed so that a comparison made through a jcq reference also passes through the object
        // overload and its type check, ending in the typed Equals below.
        return this.Equals((global::System.Object)other);
    }

    public global::System.Boolean Equals(global::ResolvedTextStyle other)
    {
        // Same reference wins at once. Otherwise the base state must match, and then each field is
        // compared with its default comparer. For the two float fields this means NaN counts as
        // equal to NaN, because float.Equals treats it that way.
        return ((object)this) == ((object)other) || base.Equals((global::jcq)other) && global::System.Collections.Generic.EqualityComparer<global::System.Int32>.Default.Equals(cblb, other.cblb) && global::System.Collections.Generic.EqualityComparer<global::System.Int32>.Default.Equals(cblc, other.cblc) && global::System.Collections.Generic.EqualityComparer<global::System.UInt32>.Default.Equals(cbld, other.cbld) && global::System.Collections.Generic.EqualityComparer<global::eai>.Default.Equals(cble, other.cble) && global::System.Collections.Generic.EqualityComparer<global::cqp>.Default.Equals(cblf, other.cblf) && global::System.Collections.Generic.EqualityComparer<global::System.Single>.Default.Equals(cblg, other.cblg) && global::System.Collections.Generic.EqualityComparer<global::System.Single>.Default.Equals(cblh, other.cblh) && global::System.Collections.Generic.EqualityComparer<global::System.Nullable<global::apy>>.Default.Equals(cbli, other.cbli) && global::System.Collections.Generic.EqualityComparer<global::System.String>.Default.Equals(cblj, other.cblj);
    }
}

internal partial struct NameCollector<T0> where T0 : cww<T0>
{
    /// <summary>
    /// Keeps the target that names are registered into, along with two format wrappers.
    /// </summary>
    public NameCollector(global::hkh target, global::FormatWrapper<T0> first, global::FormatWrapper<T0> second)
    {
        this.cbvc = target;
        this.cbva = first;
        this.cbvb = second;
    }

    /// <summary>
    /// A null name returns false and registers nothing. Otherwise the name is registered under key
    /// and also under alternateKey and extraKey when they are non-null. For example, ("A", "k",
    /// null, "x") makes two bsco calls, one for "k" and one for "x", and returns true.
    /// </summary>
    private global::System.Boolean TryRegister(global::System.String name, global::System.String key, global::System.String alternateKey, global::System.String extraKey)
    {
        if (name == null) {
            return false;
        }

        this.cbvc.bsco(key, name);
        if (alternateKey != null) this.cbvc.bsco(alternateKey, name);
        if (extraKey != null) this.cbvc.bsco(extraKey, name);
        return true;
    }
}

internal sealed partial class PixelUnpacker<T0> : PixelSourceBase<T0> where T0 : unmanaged, IItemKey<T0>
{
    /// <summary>
    /// The two eor arrays are combined into one hna used to convert colors. The subsampling array
    /// may be null, and UnpackRows then skips no padding.
    /// </summary>
    public PixelUnpacker(global::iqy source, global::eor[] first, global::eor[] second, global::System.UInt16[] subsampling) : 
        base()
    {
        this.cbxb = source;
        this.cbxc = new hna(first, second);
        this.cbxd = subsampling;
    }

    /// <summary>
    /// Fills a width-by-height rectangle at (left, top) from packed data with three bytes per
    /// pixel, turning each triple into a color through cbxc.bsym. The offset runs through data
    /// continuously across rows, so the data must hold every row, with its padding, back to back.
    /// </summary>
    private void UnpackRows(global::cqm<T0> image, global::System.Int32 left, global::System.Int32 top, global::System.Int32 width, global::System.Int32 height, global::System.ReadOnlySpan<global::System.Byte> data)
    {
        global::System.Int32 column;
        global::System.Int32 row;
        // T0 is an unmanaged struct, so writing it into the span copies it, and the same local can
        // be reused for every pixel.
        T0 pixel = default(T0);
        global::System.Int32 offset = 0;
        global::System.Int32 padding = 0;

        // With no subsampling array the padding stays 0. Otherwise it comes from hlm.bsml applied
        // to the width and the first subsampling entry.
        if (cbxd != null) {
            padding = global::hlm.bsml(width, cbxd[0]);
        }

        for (row = top; row < top + height; row++) {
            // Span.Slice throws ArgumentOutOfRangeException when left + width goes past the row,
            // so the rectangle must lie inside the image.
            global::System.Span<T0> span = image.akry(row).Slice(left, width);

            for (column = 0; column < span.Length; column++) {
                // Three consecutive bytes form one color, and offset moves forward by 3 right
                // after the pixel is written.
                global::ika color = cbxc.bsym(data[offset], data[offset + 1], data[offset + 2]);
                pixel.__n288de0b0c9f415adc1d88cf6(color);
                span[column] = pixel;
                offset += 3;
            }

            // Skips the padding pixels at the end of each row. For example, width 5 with padding 3
            // uses 15 bytes of pixels and then skips 9 bytes before the next row.
            offset += padding * 3;
        }
    }

    /// <summary>
    /// Expands block-packed data into three bytes per pixel. Each block in source holds
    /// blockWidth*blockHeight per-pixel bytes followed by two bytes shared by the whole block.
    /// Every output pixel gets its own byte first and then the block's two shared bytes. Blocks and
    /// the pixels inside them are visited from last to first.
    /// </summary>
    private static void ExpandBlocks(global::System.Int32 width, global::System.Int32 height, global::System.Int32 blockWidth, global::System.Int32 blockHeight, global::System.ReadOnlySpan<global::System.Byte> source, global::System.Span<global::System.Byte> target)
    {
        // The dimensions grow by hlm.bsml before the block counts are taken, and the integer
        // divisions below assume the adjusted size is a whole number of blocks.
        width += global::hlm.bsml(width, blockWidth);
        height += global::hlm.bsml(height, blockHeight);
        global::System.Int32 index;
        global::System.Int32 innerX, blockColumn, blockRow;
        global::System.Int32 blockSize, innerY;
        global::System.Int32 blocksAcross = width / blockWidth;
        global::System.Int32 blocksDown = height / blockHeight;
        blockSize = blockWidth * blockHeight;
        // Each block takes two more bytes than it has pixels. For example, 2x2 blocks take 6
        // bytes, so block index 1 covers source bytes 6 to 11, with bytes 10 and 11 as its shared
        // pair.
        global::System.Int32 blockLength = blockSize + 2;

        for (blockRow = blocksDown - 1; blockRow >= 0; blockRow--) {
            for (blockColumn = blocksAcross - 1; blockColumn >= 0; blockColumn--) {
                global::System.Int32 blockIndex = blockRow * blocksAcross + blockColumn;
                global::System.Byte secondChroma, firstChroma;
                global::System.ReadOnlySpan<global::System.Byte> block = source.Slice(blockIndex * blockLength, blockLength);
                secondChroma = block[blockSize + 1];
                firstChroma = block[blockSize];

                for (innerY = blockHeight - 1; innerY >= 0; innerY--) {
                    for (innerX = blockWidth - 1; innerX >= 0; innerX--) {
                        // Byte position of the pixel at row blockRow*blockHeight+innerY and column
                        // blockColumn*blockWidth+innerX, measured with the adjusted width. For
                        // example, with width 4, 2x2 blocks, blockRow 1, blockColumn 0, innerY 1
                        // and innerX 1, the pixel is at row 3, column 1, giving 3*(3*4+1) = 39.
                        index = 3 * ((blockRow * blockHeight + innerY) * width + blockColumn * blockWidth + innerX);
                        // Within each triple, the per-pixel byte goes at index, firstChroma at
                        // index+1 and secondChroma at index+2.
                        target[index + 2] = secondChroma;
                        target[index + 1] = firstChroma;
                        target[index] = block[innerY * blockWidth + innerX];
                    }
                }
            }
        }
    }
}

internal sealed partial class ResolvedBorderStyle : jcq
{
    /// <summary>
    /// Adds no state of its own, so its identity, equality and hash are exactly those of the jcq
    /// base built from owner and key.
    /// </summary>
    private ResolvedBorderStyle(global::itx owner, uint key) : 
        base(owner, key)
    {
    }

    protected ResolvedBorderStyle(global::ResolvedBorderStyle other) : 
        base(other)
    {
    }

    /// <summary>
    /// Same text layout as the other resolved records, with a different resource prefix.
    /// </summary>
    public override global::System.String ToString()
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder(StringResources.bkga(-985152770));
        builder.Append(StringResources.bkga(-985139775));

        if (__n9f1c764d253d84fa8de8907d(builder)) {
            builder.Append(' ');
        }

        builder.Append('}');
        return builder.ToString();
    }

    public static bool operator !=(global::ResolvedBorderStyle left, global::ResolvedBorderStyle right)
    {
        return !(left == right);
    }

    public static bool operator ==(global::ResolvedBorderStyle left, global::ResolvedBorderStyle right)
    {
        return ((object)left) == ((object)right) || ((object)left) != null && left.Equals(right);
    }

    public override global::System.Int32 GetHashCode()
    {
        // With no fields of its own, the base hash stays consistent with the base-only Equals
        // below.
        return base.GetHashCode();
    }

    public override global::System.Boolean Equals(global::System.Object obj)
    {
        return Equals(obj as global::ResolvedBorderStyle);
    }

    public sealed override global::System.Boolean Equals(global::jcq other)
    {
        return this.Equals((global::System.Object)other);
    }

    public global::System.Boolean Equals(global::ResolvedBorderStyle other)
    {
        // Equal when it is the same reference or the base state matches.
        return ((object)this) == ((object)other) || base.Equals((global::jcq)other);
    }
}

internal sealed partial class ParagraphStyleKey : cww<ParagraphStyleKey>
{
    public ParagraphStyleKey()
    {
    }

    /// <summary>
    /// Besides the cccy check, ccai() and amjr() must return the very same instances. They are
    /// compared by reference, not by value.
    /// </summary>
    public override global::System.Boolean Equals(global::ParagraphStyleKey other)
    {
        return this.cccy(other) && ((object)this.ccai()) == ((object)other.ccai()) && ((object)this.amjr()) == ((object)other.amjr());
    }

    /// <summary>
    /// Feeds each property's hash into a gmj accumulator. blzq takes plain hashes, and blzr takes
    /// nullable ones from ?. calls, which are null when the property is null. The value local is
    /// reused for the six nullable doubles, and Nullable&lt;double&gt;.GetHashCode returns 0 when
    /// no value is present. Because Equals requires ccai and amjr to be the same instances, keys
    /// that are equal give the same hash for those two parts.
    /// </summary>
    public override global::System.Int32 GetHashCode()
    {
        global::System.Nullable<global::System.Double> value;
        global::gmj hash;
        hash = default(global::gmj);
        hash.blzq(this.amjr().GetHashCode());
        hash.blzr(this.ccai()?.GetHashCode());
        hash.blzq(this.cbzq.GetHashCode());
        hash.blzq(this.ccam().GetHashCode());
        hash.blzq(this.ccao().GetHashCode());
        value = this.ccaq();
        hash.blzq(value.GetHashCode());
        value = this.ccas();
        hash.blzq(value.GetHashCode());
        value = this.ccau();
        hash.blzq(value.GetHashCode());
        value = this.ccay();
        hash.blzq(value.GetHashCode());
        value = this.ccba();
        hash.blzq(value.GetHashCode());
        value = this.ccbg();
        hash.blzq(value.GetHashCode());
        hash.blzq(this.ccbi().GetHashCode());
        hash.blzq(this.ccby().GetHashCode());
        hash.blzr(this.ccca()?.GetHashCode());
        hash.blzq(this.cccc().GetHashCode());
        hash.blzq((global::System.Int32)this.ccae.GetHashCode());
        hash.blzr(this.ccaf?.GetHashCode());
        hash.blzr(this.ccci()?.GetHashCode());
        // The explicit conversion on gmj produces the final hash.
        return (Int32)hash;
    }
}

internal sealed partial class ElementVisitor<T0> : SelfReference<ElementVisitor<T0>>
{
    /// <summary>
    /// Private: callers get instances through RentVisitor, which either reuses a pooled visitor or
    /// creates one here.
    /// </summary>
    private ElementVisitor(global::System.Func<global::cva, T0> resolver)
    {
        this.ccem = resolver;
    }

    /// <summary>
    /// When the walk reaches a document model, the result is reset to default(T0) and marked as
    /// found, so TryVisitElement reports success with the default value. It returns false, as
    /// VisitTable does.
    /// </summary>
    protected override global::System.Boolean VisitDocumentModel(global::GemBox.Document.DocumentModel document)
    {
        this.ccen = default(T0);
        this.cceo = true;
        return false;
    }

    protected override global::System.Boolean VisitSection(global::GemBox.Document.Section section)
    {
        // This and every other visit method except VisitTable and VisitDocumentModel return true
        // without recording anything.
        return true;
    }

    protected override global::System.Boolean VisitHeaderFooter(global::GemBox.Document.HeaderFooter headerFooter)
    {
        return true;
    }

    protected override global::System.Boolean VisitParagraph(global::GemBox.Document.Paragraph paragraph)
    {
        return true;
    }

    protected override global::System.Boolean VisitTable(global::GemBox.Document.Tables.Table table)
    {
        // The table's own format is reached through the FormatWrapper<cva> conversion, and the
        // resolver is tried on it first.
        global::cva format = global::ElementVisitor<T0>.AsFormatWrapper<global::GemBox.Document.Tables.Table>(table).__n29a22a76bd96ef50f618c39a();
        T0 value;

        // A value found directly on the table's format is stored and marked as found, and the
        // table style below is not consulted.
        if (format.__n43c0f72cd9b3c58c20343b92<T0>(this.ccem, out value)) {
            this.ccen = value;
            this.cceo = true;
            return false;
        }

        // Fallback: when the format has a table style, that style is asked to resolve the value
        // using alys() and the same resolver.
        if (format.alyq() != null && global::ElementVisitor<T0>.AsStyleResolver<global::GemBox.Document.Tables.TableStyle>(format.alyq()).TryResolve<T0>(format.alys(), null, this.ccem, out value)) {
            this.ccen = value;
            this.cceo = true;
            return false;
        }

        // When neither source gives a value, false is still returned and cceo is left as it was.
        // Callers tell a miss from a hit by the flag, not by the return value.
        return false;
    }

    protected override global::System.Boolean VisitTableRow(global::GemBox.Document.Tables.TableRow row)
    {
        return true;
    }

    protected override global::System.Boolean VisitTableCell(global::GemBox.Document.Tables.TableCell cell)
    {
        return true;
    }

    protected override global::System.Boolean VisitField(global::GemBox.Document.Field field)
    {
        return true;
    }

    protected override global::System.Boolean VisitHyperlink(global::GemBox.Document.Hyperlink hyperlink)
    {
        return true;
    }

    protected override global::System.Boolean VisitPreservedDrawingElement(global::GemBox.Document.Drawing.PreservedDrawingElement element)
    {
        return true;
    }

    protected override global::System.Boolean VisitShape(global::GemBox.Document.Drawing.Shape shape)
    {
        return true;
    }

    protected override global::System.Boolean VisitOleObject(global::GemBox.Document.OleObject oleObject)
    {
        return true;
    }

    protected override global::System.Boolean VisitGroup(global::GemBox.Document.Drawing.Group group)
    {
        return true;
    }

    protected override global::System.Boolean VisitTextBox(global::GemBox.Document.TextBox textBox)
    {
        return true;
    }

    protected override global::System.Boolean VisitPicture(global::GemBox.Document.Picture picture)
    {
        return true;
    }

    protected override global::System.Boolean VisitRun(global::GemBox.Document.Run run)
    {
        return true;
    }

    protected override global::System.Boolean VisitBookmarkStart(global::GemBox.Document.BookmarkStart bookmarkStart)
    {
        return true;
    }

    protected override global::System.Boolean VisitBookmarkEnd(global::GemBox.Document.BookmarkEnd bookmarkEnd)
    {
        return true;
    }

    protected override global::System.Boolean VisitSpecialCharacter(global::GemBox.Document.SpecialCharacter character)
    {
        return true;
    }

    protected override global::System.Boolean VisitPreservedInline(global::GemBox.Document.PreservedInline inline)
    {
        return true;
    }

    protected override global::System.Boolean VisitTableOfEntries(global::GemBox.Document.TableOfEntries tableOfEntries)
    {
        return true;
    }

    protected override global::System.Boolean VisitNote(global::GemBox.Document.Note note)
    {
        return true;
    }

    protected override global::System.Boolean VisitBlockContentControl(global::GemBox.Document.CustomMarkups.BlockContentControl control)
    {
        return true;
    }

    protected override global::System.Boolean VisitInlineContentControl(global::GemBox.Document.CustomMarkups.InlineContentControl control)
    {
        return true;
    }

    protected override global::System.Boolean VisitChart(global::GemBox.Document.Chart chart)
    {
        return true;
    }

    protected override global::System.Boolean VisitCommentStart(global::GemBox.Document.CommentStart commentStart)
    {
        return true;
    }

    protected override global::System.Boolean VisitCommentEnd(global::GemBox.Document.CommentEnd commentEnd)
    {
        return true;
    }

    protected override global::System.Boolean VisitComment(global::GemBox.Document.Comment comment)
    {
        return true;
    }

    protected override global::System.Boolean VisitMoveRangeSeparator(global::GemBox.Document.Tracking.MoveRangeSeparator separator)
    {
        return true;
    }

    protected override global::System.Boolean VisitAlignmentTab(global::GemBox.Document.AlignmentTab alignmentTab)
    {
        return true;
    }

    /// <summary>
    /// Casts the table to FormatWrapper&lt;cva&gt;. The generic constraint ensures U converts, so
    /// the cast cannot fail for a non-null value.
    /// </summary>
    private static global::FormatWrapper<global::cva> AsFormatWrapper<U>(U value) where U : global::FormatWrapper<cva>
    {
        return (global::FormatWrapper<cva>)value;
    }

    /// <summary>
    /// Same pattern for the table style, viewed as iyo&lt;cva&gt; so that TryResolve can be called
    /// on it.
    /// </summary>
    private static global::iyo<global::cva> AsStyleResolver<U>(U value) where U : global::iyo<cva>
    {
        return (global::iyo<cva>)value;
    }

    /// <summary>
    /// Rents a visitor for U, runs the walk through element.Accept, and copies the result and flag
    /// out before calling RegisterSelf. This method does not touch the visitor after that call, so
    /// any state read later would not be covered by this call.
    /// </summary>
    public static bool TryVisitElement<U>(global::GemBox.Document.Element element, global::System.Func<global::cva, U> resolver, out U result)
    {
        global::ElementVisitor<U> visitor = global::ElementVisitor<U>.RentVisitor(resolver);
        element.Accept(visitor);
        result = visitor.ccen;
        bool found = visitor.cceo;
        visitor.RegisterSelf();
        return found;
    }

    /// <summary>
    /// When ct&lt;ElementVisitor&lt;T0&gt;&gt;.lmo supplies a pooled instance, only its resolver is
    /// replaced here. Its result and flag are whatever ResetState left. Otherwise a new visitor is
    /// built with the resolver.
    /// </summary>
    internal static global::ElementVisitor<T0> RentVisitor(global::System.Func<cva, T0> resolver)
    {
        global::ElementVisitor<T0> visitor;

        if (!ct<global::ElementVisitor<T0>>.lmo(out visitor)) {
            return new global::ElementVisitor<T0>(resolver);
        }

        visitor.SetResolver(resolver);
        return visitor;
    }

    internal void SetResolver(global::System.Func<global::cva, T0> resolver)
    {
        this.ccem = resolver;
    }

    /// <summary>
    /// Drops the resolver reference and puts the result and flag back to default(T0) and false, the
    /// same state a new instance starts with.
    /// </summary>
    private protected override void ResetState()
    {
        this.ccem = null;
        this.ccen = default(T0);
        this.cceo = false;
    }
}

internal sealed partial class ColorKeyFilter<T0> : PlanarDecoderBase<T0> where T0 : unmanaged, IItemKey<T0>
{
    /// <summary>
    /// Stores the optional key color and the enabled flag. A null keyColor stays null.
    /// </summary>
    public ColorKeyFilter(global::System.Nullable<global::blx> keyColor, global::System.Boolean enabled)
    {
        this.ccev = keyColor;
        this.cceu = enabled;
    }
}

internal sealed partial class InvertedFloatDecoder<T0> : PixelSourceBase<T0> where T0 : unmanaged, IItemKey<T0>
{
    /// <summary>
    /// The flag decides whether DecodeInvertedSingles reverses each group of four bytes before
    /// decoding it.
    /// </summary>
    public InvertedFloatDecoder(global::System.Boolean bigEndian)
    {
        this.ccfd = bigEndian;
    }

    /// <summary>
    /// Reads one 32-bit float per pixel, inverts it as 1 - v, and writes it as an opaque gray with
    /// R, G and B equal and alpha 1. For example, a stored 0.25 becomes 0.75 in every color
    /// channel. The offset moves 4 bytes per pixel across all rows with no padding, so data must
    /// hold 4*width*height bytes.
    /// </summary>
    public override void DecodeInvertedSingles(global::System.ReadOnlySpan<global::System.Byte> data, global::cqm<T0> image, global::System.Int32 left, global::System.Int32 top, global::System.Int32 width, global::System.Int32 height)
    {
        global::System.Int32 offset;
        byte[] buffer;
        global::System.Int32 row, column, position;
        global::System.Single bigEndianValue, littleEndianValue;
        T0 pixel;
        pixel = default(T0);
        // The pixel is first set from hlm.bslq(), and every pixel written later replaces that
        // value from its own vector.
        pixel.__n5bcf5cf063834d8b7184b52d(global::hlm.bslq());
        // One four-byte buffer is reused for every pixel, because the BitConverter.ToSingle
        // overload used here reads from an array.
        buffer = new global::System.Byte[4];
        offset = 0;

        for (row = top; row < top + height; row++) {
            global::System.ReadOnlySpan<global::System.Byte> bytes;
            global::System.Span<T0> span = image.akry(row).Slice(left, width);

            if (this.ccfd) {
                for (column = 0; column < span.Length; column++) {
                    bytes = data.Slice(offset, 4);
                    bytes.CopyTo((global::System.Span<byte>)buffer);
                    // BitConverter.ToSingle reads in the machine's byte order. Reversing the copy
                    // first turns big-endian input into that order on a little-endian machine.
                    global::System.Array.Reverse((global::System.Array)buffer);
                    bigEndianValue = 1F - global::System.BitConverter.ToSingle(buffer, 0);
                    offset += 4;
                    global::System.Numerics.Vector4 vector = new global::System.Numerics.Vector4(bigEndianValue, bigEndianValue, bigEndianValue, 1F);
                    pixel.__n5bcf5cf063834d8b7184b52d(vector);
                    span[column] = pixel;
                }
            } else {
                for (position = 0; position < span.Length; position++) {
                    bytes = data.Slice(offset, 4);
                    bytes.CopyTo((global::System.Span<byte>)buffer);
                    // No reversal in this branch, so the bytes are decoded in the machine's own
                    // order.
                    littleEndianValue = 1F - global::System.BitConverter.ToSingle(buffer, 0);
                    offset += 4;
                    global::System.Numerics.Vector4 vector = new global::System.Numerics.Vector4(littleEndianValue, littleEndianValue, littleEndianValue, 1F);
                    pixel.__n5bcf5cf063834d8b7184b52d(vector);
                    span[position] = pixel;
                }
            }
        }
    }
}

internal sealed partial class RtfDocumentReader : bjc
{
    /// <summary>
    /// The context, document and load options go to the bjc base, and a new hno is kept in ccgb.
    /// </summary>
    public RtfDocumentReader(global::egc context, global::GemBox.Document.DocumentModel document, global::GemBox.Document.RtfLoadOptions options) : 
        base(context, document, options)
    {
        this.ccgb = new hno();
    }

    private sealed class RtfGroupState
    {
        public RtfGroupState()
        {
        }
    }

    private sealed class RtfTokenCache
    {
        public RtfTokenCache()
        {
        }
    }

    private sealed class RtfFontTable
    {
        public RtfFontTable()
        {
        }
    }

    private sealed class RtfColorTable
    {
        public RtfColorTable()
        {
        }
    }

    private sealed class RtfListTable
    {
        public RtfListTable()
        {
        }
    }

    private sealed class RtfStyleSheet
    {
        public RtfStyleSheet()
        {
        }
    }

    private sealed class RtfParagraphState
    {
        public RtfParagraphState()
        {
        }
    }

    private sealed class RtfCharacterState
    {
        public RtfCharacterState()
        {
        }
    }

    private sealed class RtfTableState
    {
        public RtfTableState()
        {
        }
    }

    private sealed class RtfFieldState
    {
        public RtfFieldState()
        {
        }
    }

    private sealed class RtfPictureState
    {
        public RtfPictureState()
        {
        }
    }

    private sealed class RtfHeaderState
    {
        public RtfHeaderState()
        {
        }
    }

    private sealed class RtfNoteState
    {
        public RtfNoteState()
        {
        }
    }

    private sealed class RtfBookmarkState
    {
        public RtfBookmarkState()
        {
        }
    }

    private sealed class RtfRevisionState
    {
        public RtfRevisionState()
        {
        }
    }

    private sealed class RtfSectionState
    {
        public RtfSectionState()
        {
        }
    }

    private sealed partial class RtfStyleBinding
    {
        /// <summary>
        /// Chains to the full constructor with no list index and inherited set to false.
        /// </summary>
        public RtfStyleBinding(global::GemBox.Document.Style style, global::System.Nullable<global::System.Int32> index) : 
            this(style, index, default(global::System.Nullable<global::System.Int32>), false)
        {
        }

        /// <summary>
        /// Stores the style, both optional indexes and the inherited flag through their setters, in
        /// parameter order.
        /// </summary>
        public RtfStyleBinding(global::GemBox.Document.Style style, global::System.Nullable<global::System.Int32> index, global::System.Nullable<global::System.Int32> listIndex, global::System.Boolean inherited)
        {
            this.ccqz(style);
            this.ccrb(index);
            this.ccrd(listIndex);
            this.ccrf(inherited);
        }
    }

    private sealed class RtfScanner
    {
        public RtfScanner()
        {
        }
    }

    private sealed class RtfTokenizer
    {
        public RtfTokenizer()
        {
        }
    }
}

internal sealed partial class ChannelQuantizer<T0> : PlanarDecoderBase<T0> where T0 : unmanaged, IItemKey<T0>
{
    /// <summary>
    /// Reads four bit counts from format and turns each into its largest value as a float, (1
    /// &lt;&lt; bits) - 1. For example, 5 bits gives 31 and 8 bits gives 255. The result is exact
    /// for counts 0 through 30, since C# masks an int shift count to its low five bits.
    /// </summary>
    public ChannelQuantizer(global::System.Nullable<global::blx> background, global::eeg format)
    {
        this.ccvt = format.avup;
        this.ccvu = format.avuq;
        this.ccvv = format.avur;
        this.ccvw = format.avus;
        this.ccvp = (1 << this.ccvt) - 1F;
        this.ccvq = (1 << this.ccvu) - 1F;
        this.ccvr = (1 << this.ccvv) - 1F;
        this.ccvs = (1 << this.ccvw) - 1F;
        // The background color is optional and is stored as given.
        this.ccvx = background;
    }
}

internal sealed partial class CharacterFormat2 : cww<CharacterFormat2>
{
    public CharacterFormat2()
    {
    }

    /// <summary>
    /// Requires the cdbs check to pass and amjr() on both sides to return the same instance,
    /// compared by reference.
    /// </summary>
    public override global::System.Boolean Equals(global::CharacterFormat2 other)
    {
        return this.cdbs(other) && ((object)this.amjr()) == ((object)other.amjr());
    }

    /// <summary>
    /// Same accumulator pattern as the paragraph key. The three nullable locals are reused for the
    /// integer, double and Color properties, and reference-typed properties go through blzr, so
    /// null contributes a null hash instead of throwing.
    /// </summary>
    public override global::System.Int32 GetHashCode()
    {
        global::System.Int32? integer;
        global::System.Double? number;
        global::GemBox.Document.Color? color;
        global::gmj hash = default(global::gmj);
        hash.blzr(this.amjr()?.GetHashCode());
        hash.blzr(this.ccys()?.GetHashCode());
        number = this.ccyu();
        hash.blzq(number.GetHashCode());
        hash.blzq(this.ccyw().GetHashCode());
        hash.blzq(this.ccyy().GetHashCode());
        color = this.ccza();
        hash.blzq(color.GetHashCode());
        color = this.cczc();
        hash.blzq(color.GetHashCode());
        hash.blzq(this.cdao().GetHashCode());
        color = this.ccze();
        hash.blzq(color.GetHashCode());
        number = this.cczg();
        hash.blzq(number.GetHashCode());
        number = this.cczi();
        hash.blzq(number.GetHashCode());
        number = this.cczk();
        hash.blzq(number.GetHashCode());
        integer = this.cczm();
        hash.blzq(integer.GetHashCode());
        hash.blzq(this.ccxs.GetHashCode());
        hash.blzq(this.cdak().GetHashCode());
        hash.blzr(this.cdam()?.GetHashCode());
        hash.blzr(this.ccyh?.GetHashCode());
        hash.blzr(this.ccyi?.GetHashCode());
        hash.blzq(this.cdau().GetHashCode());
        hash.blzr(this.cday()?.GetHashCode());
        hash.blzr(this.cdba()?.GetHashCode());
        hash.blzr(this.cdbc()?.GetHashCode());
        hash.blzr(this.cdbe()?.GetHashCode());
        hash.blzr(this.cdbg()?.GetHashCode());
        hash.blzr(this.cdbi()?.GetHashCode());
        hash.blzr(this.cdbm()?.GetHashCode());
        hash.blzr(this.cdbk()?.GetHashCode());
        return (Int32)hash;
    }
}

internal sealed partial class TaskBatchRunner<T0> : cuo<T0> where T0 : unmanaged, IItemKey<T0>
{
    /// <summary>
    /// cdcd is built from the configuration, a new hgv and a one-element sequence holding
    /// image.akph(). It is then passed to djy.apyo with a delegate that forwards its argument and
    /// cbn.aggi() to jom.chqb.
    /// </summary>
    public TaskBatchRunner(global::cqe<T0> image, global::iqy source, global::fex configuration, global::yf options) : 
        base(image, source, configuration, options)
    {
        this.cdcd = new global::sr<T0>(configuration, new global::hgv(), (global::System.Collections.Generic.IEnumerable<global::cqe<T0>>)(new global::cqe<T0>[] {image.akph()}));
        global::djy.apyo<T0>(this.cdcd, batch => global::jom.chqb(batch, global::cbn.aggi()));
    }

    [SpecialName()]
    public override global::System.Int32 ChannelCount()
    {
        // Always reports one channel, whatever the image or options.
        return 1;
    }

    protected override void Dispose2(global::System.Boolean disposing)
    {
        // Runs the same three disposals whether disposing is true or false, and the
        // null-conditional calls skip any field that is null.
        this.cdcd?.Dispose();
        ((global::System.IDisposable)this.cdce)?.Dispose();
        ((global::System.IDisposable)this.cdcf)?.Dispose();
    }

    private sealed class TaskBatchState
    {
        public TaskBatchState()
        {
        }
    }
}

internal sealed partial class ResolvedNumbering : jcq
{
    /// <summary>
    /// Adds one numbering value to the base owner and key. That value takes part in both equality
    /// and hashing.
    /// </summary>
    public ResolvedNumbering(global::itx owner, uint key, global::ily numbering) : 
        base(owner, key)
    {
        this.cdec = numbering;
    }

    protected ResolvedNumbering(global::ResolvedNumbering other) : 
        base(other)
    {
        this.cdec = other.cdec;
    }

    public override global::System.String ToString()
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder(StringResources.bkga(-985152677));
        builder.Append(StringResources.bkga(-985139775));

        if (__n9f1c764d253d84fa8de8907d(builder)) {
            builder.Append(' ');
        }

        builder.Append('}');
        return builder.ToString();
    }

    public static bool operator !=(global::ResolvedNumbering left, global::ResolvedNumbering right)
    {
        return !(left == right);
    }

    public static bool operator ==(global::ResolvedNumbering left, global::ResolvedNumbering right)
    {
        return ((object)left) == ((object)right) || ((object)left) != null && left.Equals(right);
    }

    public override global::System.Int32 GetHashCode()
    {
        // One combining step: base hash times -1521134295 plus the default-comparer hash of cdec.
        return base.GetHashCode() * -1521134295 + global::System.Collections.Generic.EqualityComparer<global::ily>.Default.GetHashCode(cdec);
    }

    public override global::System.Boolean Equals(global::System.Object obj)
    {
        return Equals(obj as global::ResolvedNumbering);
    }

    public sealed override global::System.Boolean Equals(global::jcq other)
    {
        return this.Equals((global::System.Object)other);
    }

    public global::System.Boolean Equals(global::ResolvedNumbering other)
    {
        // Same reference, or equal base state together with a cdec that is equal by the default
        // comparer.
        return ((object)this) == ((object)other) || base.Equals((global::jcq)other) && global::System.Collections.Generic.EqualityComparer<global::ily>.Default.Equals(cdec, other.cdec);
    }
}

/// <summary>
/// Collection of cqa items that gives the base its owner and a new fnz instance when it is built.
/// </summary>
internal sealed class ElementCollection2 : fvy<global::cqa>
{
    public ElementCollection2(global::cqa owner) : 
        base(owner, new fnz())
    {
    }

    private sealed class ElementCollectionState
    {
        public ElementCollectionState()
        {
        }
    }
}

internal partial struct ComputedPageLayout
{
    /// <summary>
    /// Stores the page values unchanged, except for items, which is copied into an array and
    /// wrapped as read-only, so later changes to the caller's list do not show up here.
    /// Enumerable.ToArray throws ArgumentNullException when items is null.
    /// </summary>
    public ComputedPageLayout(global::ati first, global::ati second, global::System.Double width, global::System.Double height, global::System.Int32 index, global::ays kind, global::System.Collections.Generic.IList<global::cxq> items, global::System.Boolean flag, global::hgb layout, global::System.Boolean isLast)
    {
        this.cdma = first;
        this.cdmb = second;
        this.cdmc = width;
        this.cdmd = height;
        this.cdme = index;
        this.cdmf = kind;
        this.cdmg = new global::System.Collections.ObjectModel.ReadOnlyCollection<global::cxq>(global::System.Linq.Enumerable.ToArray<global::cxq>(items));
        this.cdmh = flag;
        this.cdmj = layout;
        this.cdmi = isLast;
    }
}

/// <summary>
/// Filter whose conversion always asks f.ctiv for the Grayscale variant of the source's bfhb()
/// value.
/// </summary>
internal sealed class GrayscaleFilter<T0> : hel<T0> where T0 : unmanaged, IItemKey<T0>
{
    public GrayscaleFilter(global::fex configuration) : 
        base(configuration)
    {
    }

    protected override global::f ConvertToGrayscale(global::fmg source, global::eau context)
    {
        // The context argument is not read, and only the source determines the result.
        return global::f.ctiv(global::bep.Grayscale, source.bfhb());
    }
}

internal sealed partial class AlphaFilter<T0> : PlanarDecoderBase<T0> where T0 : unmanaged, IItemKey<T0>
{
    /// <summary>
    /// Stores only the enabled flag.
    /// </summary>
    public AlphaFilter(global::System.Boolean enabled)
    {
        this.cfep = enabled;
    }
}
