/*
 * Holds several separate internal helpers. ExpressionTokenizer turns a formula string into tokens
 * one call at a time and can save and restore its place so a parser can backtrack. ErrorFactory
 * fills resource-string templates into messages, and VectorFactory converts the X, Y and Z of a
 * color vector through its color space. The TransformExtensions3 overloads chain down to one call
 * that applies a transform filter to a canvas. IntRectangle is a 16-byte binary record, and
 * FatTableWriter sizes and writes the FAT and DIFAT sector tables; ContentStringItem maps a text
 * run to a page-space quad.
 */
using System;
using System.Buffers;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;

/// <summary>
/// Reads one token per ReadNext call, keeping the last token in current and the index of the next
/// unread character in position; the two move together and are the whole state that SaveState and
/// RestoreState snapshot.
/// </summary>
internal sealed class ExpressionTokenizer
{
    /// <summary>
    /// The identifier characters come from a resource string. ListSeparator falls back to another
    /// resource string when the current culture gives a null or empty separator. Both are read once
    /// per process, so a later change of CurrentCulture is not seen.
    /// </summary>
    static ExpressionTokenizer()
    {
        identifierChars = ResourceStrings.GetString(-1865330477).ToCharArray();
        ListSeparator = String.IsNullOrEmpty(CultureInfo.CurrentCulture.TextInfo.ListSeparator) ? ResourceStrings.GetString(-1865220891) : CultureInfo.CurrentCulture.TextInfo.ListSeparator;
    }

    /// <summary>
    /// Scanning starts at expressionIndex rather than 0, and current stays null until the first
    /// ReadNext.
    /// </summary>
    public ExpressionTokenizer(string expression, int expressionIndex, FormulaParser parser)
    {
        source = expression;
        SetPosition(expressionIndex);
        this.parser = parser;
    }

    public string GetSource()
    {
        return source;
    }

    public ResolvedEntry GetCurrent()
    {
        return current;
    }

    private void SetCurrent(ResolvedEntry value)
    {
        current = value;
    }

    public int GetPosition()
    {
        return position;
    }

    private void SetPosition(int value)
    {
        position = value;
    }

    /// <summary>
    /// Skips whitespace, then picks a reader from the first character: digits go to ReadNumber and
    /// letters to ReadIdentifier. Anything else is tried as an operator or separator first. At the
    /// end of the source it yields ExpressionEnd positioned at the source length, so repeated calls
    /// keep returning that token.
    /// </summary>
    public void ReadNext()
    {
        while (GetPosition() < GetSource().Length && Char.IsWhiteSpace(GetSource(), GetPosition()))
            SetPosition(GetPosition() + 1);

        if (GetPosition() >= GetSource().Length)
        {
            SetCurrent(new ResolvedEntry(ObjectReference2.ExpressionEnd, null, GetSource().Length));
            return;
        }

        var ch = GetSource()[GetPosition()];
        var isNumber = Char.IsDigit(ch);
        var isIdentifierOrString = !isNumber && Char.IsLetter(ch);
        if (!isNumber && !isIdentifierOrString)
        {
            ReadOperator();
            // Every path of ReadOperator assigns current, null included, so a non-null value here
            // is always the new operator and never the previous token.
            if (GetCurrent() != null)
                return;

            // A failed ReadOperator rewinds to the same character, so it is read again here. Only
            // the first character of the culture's decimal separator is compared, which lets a
            // number such as ".5" start with the separator; ReadNumber then matches the full
            // separator.
            ch = GetSource()[GetPosition()];
            isNumber = ch == parser.GetCulture().NumberFormat.NumberDecimalSeparator[0];
        }

        if (isNumber)
        {
            ReadNumber();
            return;
        }
        // Non-letter characters listed in identifierChars may begin an identifier; any other
        // character throws with its index in the message.
        if (isIdentifierOrString || Array.IndexOf(identifierChars, ch) >= 0)
        {
            ReadIdentifier(-1);
            return;
        }
        throw new ApplicationException(ResourceStrings.GetString(-1865330492) + GetPosition().ToString(CultureInfo.InvariantCulture) + ResourceStrings.GetString(-1865223385));
    }

    /// <summary>
    /// The snapshot is opaque to callers. RestoreState casts it back, so passing anything not made
    /// by SaveState throws InvalidCastException.
    /// </summary>
    internal object SaveState()
    {
        return new ParserState(GetCurrent(), GetPosition());
    }

    internal void RestoreState(object state)
    {
        var scannerState = (ParserState)state;
        SetCurrent(scannerState.Token);
        SetPosition(scannerState.Position);
    }

    #region Implementation

    /// <summary>
    /// Consumes one character before the switch, so each token's recorded start is the position
    /// minus 1. Two-character operators advance once more and subtract 2. For example, "&lt;=" at
    /// index 3 leaves the position at 5 and records start 3.
    /// </summary>
    private void ReadOperator()
    {
        var expression = GetSource();
        var ch = expression[GetPosition()];
        SetPosition(GetPosition() + 1);
        switch (ch)
        {
            case '+':
                SetCurrent(new ResolvedEntry(ObjectReference2.OperatorAddSub, BinaryOperator.Add, GetPosition() - 1));
                break;
            case '-':
                SetCurrent(new ResolvedEntry(ObjectReference2.OperatorAddSub, BinaryOperator.Subtract, GetPosition() - 1));
                break;
            case '*':
                SetCurrent(new ResolvedEntry(ObjectReference2.OperatorMulDiv, BinaryOperator.Multiply, GetPosition() - 1));
                break;
            case '/':
                SetCurrent(new ResolvedEntry(ObjectReference2.OperatorMulDiv, BinaryOperator.Divide, GetPosition() - 1));
                break;
            case '^':
                SetCurrent(new ResolvedEntry(ObjectReference2.OperatorPowMod, BinaryOperator.Power, GetPosition() - 1));
                break;
            case '%':
                SetCurrent(new ResolvedEntry(ObjectReference2.OperatorPowMod, BinaryOperator.Modulo, GetPosition() - 1));
                break;
            case '=':
                SetCurrent(new ResolvedEntry(ObjectReference2.OperatorCompare, BinaryOperator.Equal, GetPosition() - 1));
                break;
            case '<':
                // Peeks at the next character and uses '\0' past the end, so a trailing '<'
                // becomes Less instead of failing.
                switch (GetPosition() < expression.Length ? expression[GetPosition()] : '\0')
                {
                    case '=':
                        {
                            SetPosition(GetPosition() + 1);
                            SetCurrent(new ResolvedEntry(ObjectReference2.OperatorCompare, BinaryOperator.LessOrEqual, GetPosition() - 2));
                            break;
                        }
                    // "<>" is read as NotEqual; there is no "!=" form.
                    case '>':
                        {
                            SetPosition(GetPosition() + 1);
                            SetCurrent(new ResolvedEntry(ObjectReference2.OperatorCompare, BinaryOperator.NotEqual, GetPosition() - 2));
                            break;
                        }
                    default:
                        {
                            SetCurrent(new ResolvedEntry(ObjectReference2.OperatorCompare, BinaryOperator.Less, GetPosition() - 1));
                            break;
                        }
                }
                break;
            case '>':
                if (GetPosition() < expression.Length && expression[GetPosition()] == '=')
                {
                    SetPosition(GetPosition() + 1);
                    SetCurrent(new ResolvedEntry(ObjectReference2.OperatorCompare, BinaryOperator.GreaterOrEqual, GetPosition() - 2));
                }
                else
                {
                    SetCurrent(new ResolvedEntry(ObjectReference2.OperatorCompare, BinaryOperator.Greater, GetPosition() - 1));
                }
                break;
            // Parentheses carry resource-string text as their value, not the character read.
            case '(':
                SetCurrent(new ResolvedEntry(ObjectReference2.GroupOpen, ResourceStrings.GetString(-1865221118), GetPosition() - 1));
                break;
            case ')':
                SetCurrent(new ResolvedEntry(ObjectReference2.GroupClose, ResourceStrings.GetString(-1865221033), GetPosition() - 1));
                break;
            // Rewinds so MatchesAt checks from the unknown character. The parser's own separator
            // is tried before the culture ListSeparator, and both produce a ParameterSeparator
            // token holding the matched text. If neither matches, current becomes null and the
            // position is left on the character.
            default:
                SetPosition(GetPosition() - 1);
                if (MatchesAt(parser.GetParameterSeparator()))
                {
                    SetPosition(GetPosition() + parser.GetParameterSeparator().Length);
                    SetCurrent(new ResolvedEntry(ObjectReference2.ParameterSeparator, parser.GetParameterSeparator(), GetPosition() - parser.GetParameterSeparator().Length));
                }
                else if (MatchesAt(ListSeparator))
                {
                    SetPosition(GetPosition() + ListSeparator.Length);
                    SetCurrent(new ResolvedEntry(ObjectReference2.ParameterSeparator, ListSeparator, GetPosition() - ListSeparator.Length));
                }
                else
                {
                    SetCurrent(null);
                }
                break;
        }
    }

    /// <summary>
    /// Accepts digits, at most one culture decimal separator, and at most one 'e' or 'E' with an
    /// optional sign after it. A second separator or exponent ends the number. The text is then
    /// parsed with NumberStyles.Float in the parser culture; with "." as separator, "1.5e-3" gives
    /// a 6-character token with value 0.0015.
    /// </summary>
    private void ReadNumber()
    {
        int start = GetPosition(), length;
        bool isDecimal = false, isExp = false;
        while (GetPosition() < GetSource().Length)
        {
            if (Char.IsDigit(GetSource(), GetPosition()))
            {
                SetPosition(GetPosition() + 1);
            }
            else if (MatchesAt(parser.GetCulture().NumberFormat.NumberDecimalSeparator))
            {
                if (isDecimal)
                    break;

                isDecimal = true;
                SetPosition(GetPosition() + parser.GetCulture().NumberFormat.NumberDecimalSeparator.Length);
            }
            else
            {
                var ch = GetSource()[GetPosition()];
                if (ch == 'e' || ch == 'E')
                {
                    if (isExp)
                        break;

                    isExp = true;

                    SetPosition(GetPosition() + 1);
                    ch = GetSource()[GetPosition()];
                    if (ch == '-' || ch == '+')
                        SetPosition(GetPosition() + 1);
                }
                else
                {
                    // A colon met while scanning a number rescans the whole run from start as an
                    // identifier, so the token is an Identifier, not a Literal.
                    if (GetSource()[GetPosition()] == ':')
                    {
                        SetPosition(start);
                        ReadIdentifier(-1);
                        return;
                    }

                    break;
                }
            }
        }

        length = GetPosition() - start;
        var value = Double.Parse(GetSource().Substring(start, length), NumberStyles.Float, parser.GetCulture());
        SetCurrent(new ResolvedEntry(ObjectReference2.Literal, value, start));
    }

    /// <summary>
    /// A negative valueStart means the token starts at the current position; the value is the
    /// substring from valueStart up to the first character that is neither a letter, digit nor
    /// identifier character.
    /// </summary>
    private void ReadIdentifier(int valueStart)
    {
        if (valueStart < 0)
            valueStart = GetPosition();

        while (GetPosition() < GetSource().Length)
        {
            var ch = GetSource()[GetPosition()];
            if (Char.IsLetterOrDigit(ch) || Array.IndexOf(identifierChars, ch) >= 0)
                SetPosition(GetPosition() + 1);
            else
                break;
        }

        SetCurrent(new ResolvedEntry(ObjectReference2.Identifier, GetSource().Substring(valueStart, GetPosition() - valueStart), valueStart));
    }

    /// <summary>
    /// Limits the ordinal search to text.Length characters starting at the position, so only a
    /// match that begins exactly at the position returns true.
    /// </summary>
    private bool MatchesAt(string text)
    {
        return GetSource().IndexOf(text, GetPosition(), text.Length, StringComparison.Ordinal) == GetPosition();
    }

    #endregion

    /// <summary>
    /// Immutable pair of the token and position captured by SaveState.
    /// </summary>
    private sealed class ParserState
    {
        internal readonly ResolvedEntry Token;
        internal readonly int Position;

        internal ParserState(ResolvedEntry token, int expressionIndex)
        {
            Token = token;
            Position = expressionIndex;
        }
    }

    private readonly FormulaParser parser;
    private readonly string source;
    /// <summary>
    /// The last token read, or null before the first read and after an unmatched operator attempt.
    /// </summary>
    private ResolvedEntry current;
    /// <summary>
    /// Index of the next character to scan; token start indexes are derived from it.
    /// </summary>
    private int position;
    private static readonly char[] identifierChars;
    /// <summary>
    /// Internal static, so other code reads the same culture-derived separator that the tokenizer
    /// accepts as an alternative parameter separator.
    /// </summary>
    internal static readonly string ListSeparator;
}

/// <summary>
/// Each helper fills a resource template through StringFormatter.Format, and the order of the
/// argument array must match the template's placeholders. Changing the order changes the message,
/// not the compile.
/// </summary>
internal abstract class ErrorFactory : ErrorMessages2
{
    protected ErrorFactory()
    {
    }

    public static string FormatPair(object iteratorEnd, object iteratorStart)
    {
        return StringFormatter.Format(ResourceStrings.GetString(-1864699644), new object[] { iteratorEnd, iteratorStart });
    }

    public static string FormatValue(object expected)
    {
        return StringFormatter.Format(ResourceStrings.GetString(-1864699553), new object[] { expected });
    }

    public static string FormatItem(object expected)
    {
        return StringFormatter.Format(ResourceStrings.GetString(-1864699477), new object[] { expected });
    }

    public static string FormatOperand(object specified)
    {
        return StringFormatter.Format(ResourceStrings.GetString(-1864699408), new object[] { specified });
    }

    public static string FormatOperands(object expected, object found)
    {
        return StringFormatter.Format(ResourceStrings.GetString(-1864699442), new object[] { expected, found });
    }

    public static string FormatTriple(object sentencesPath, object type, object paragraphsPath)
    {
        return StringFormatter.Format(ResourceStrings.GetString(-1864699890), new object[] { sentencesPath, type, paragraphsPath });
    }

    public static string FormatLeftRight(object element, object type)
    {
        return StringFormatter.Format(ResourceStrings.GetString(-1864699715), new object[] { element, type });
    }

    public static string FormatSourceTarget(object element, object header)
    {
        return StringFormatter.Format(ResourceStrings.GetString(-1864699674), new object[] { element, header });
    }

    public static string FormatTriplet(object type, object sentencesPath, object expected)
    {
        return StringFormatter.Format(ResourceStrings.GetString(-1864698093), new object[] { type, sentencesPath, expected });
    }

    public static string FormatNamedPair(object element, object elementType)
    {
        return StringFormatter.Format(ResourceStrings.GetString(-1864698040), new object[] { element, elementType });
    }

    public static string FormatNamedTriple(object element, object suffix, object elementType)
    {
        return StringFormatter.Format(ResourceStrings.GetString(-1864697865), new object[] { element, suffix, elementType });
    }

    public static string FormatQuad(object startElement, object endElement, object startType, object endType)
    {
        return StringFormatter.Format(ResourceStrings.GetString(-1864698345), new object[] { startElement, endElement, startType, endType });
    }

    public static string FormatRange(object merged, object count)
    {
        return StringFormatter.Format(ResourceStrings.GetString(-1864698184), new object[] { merged, count });
    }

    public static string FormatSpan(object element, object innerData)
    {
        return StringFormatter.Format(ResourceStrings.GetString(-1864698135), new object[] { element, innerData });
    }

    public static string FormatQuadRange(object element, object suffix, object elementType, object types)
    {
        return StringFormatter.Format(ResourceStrings.GetString(-1864698556), new object[] { element, suffix, elementType, types });
    }

    public static string FormatTrio(object path, object suffix, object elementType)
    {
        return StringFormatter.Format(ResourceStrings.GetString(-1864698837), new object[] { path, suffix, elementType });
    }

    /// <summary>
    /// The types sequence is joined into one string with a resource separator before formatting, so
    /// it fills a single placeholder.
    /// </summary>
    public static string FormatList(object library, object path, object suffix, IEnumerable types)
    {
        return StringFormatter.Format(ResourceStrings.GetString(-1864698633), new object[] { library, path, suffix, StringFormatter.Join(types, ResourceStrings.GetString(-1865244128), new bool?(false)) });
    }

    /// <summary>
    /// The array order is color space, its component count, then characterCount, which is not the
    /// parameter order.
    /// </summary>
    public static string FormatIndexed(int characterCount, ColorSpace3 colorSpace)
    {
        return StringFormatter.Format(ResourceStrings.GetString(-1864701115), new object[] { colorSpace, colorSpace.GetComponentCount(), characterCount });
    }

    public static string FormatTypePair(ColorSpaceKind element1, ColorSpaceKind element2)
    {
        return StringFormatter.Format(ResourceStrings.GetString(-1864700979), new object[] { element1, element2 });
    }

    public static string FormatType(ColorSpaceKind element)
    {
        return StringFormatter.Format(ResourceStrings.GetString(-1864701439), new object[] { element });
    }

    /// <summary>
    /// When instead is given it is wrapped between two resource strings; when it is null the last
    /// placeholder gets an empty string and that part of the message drops out.
    /// </summary>
    public static string FormatMember(Type type, string argument, int min, int max, string instead)
    {
        return StringFormatter.Format(ResourceStrings.GetString(-1864701330), new object[] { type, argument, min, max,
            instead != null ? ResourceStrings.GetString(-1865205970) + instead + ResourceStrings.GetString(-1865221033) : String.Empty });
    }

    public static string FormatMemberSlot(Type type, int min, int max, string instead)
    {
        return StringFormatter.Format(ResourceStrings.GetString(-1864701285), new object[] { type, min, max,
            instead != null ? ResourceStrings.GetString(-1865205970) + instead + ResourceStrings.GetString(-1865221033) : String.Empty });
    }

    public static string FormatIndexedPair(int characterCount, ColorSpace3 colorSpace1, ColorSpace3 colorSpace2)
    {
        return StringFormatter.Format(ResourceStrings.GetString(-1864701243), new object[] { characterCount, colorSpace1, colorSpace2 });
    }

    public static string FormatIndexedRange(int characterCount, double fontSize1, double fontSize2)
    {
        return StringFormatter.Format(ResourceStrings.GetString(-1864701574), new object[] { characterCount, fontSize1, fontSize2 });
    }

    public static string FormatObject(object guid)
    {
        return StringFormatter.Format(ResourceStrings.GetString(-1864701487), new object[] { guid });
    }

    /// <summary>
    /// The flag picks one of two resource strings, so the message carries text, not "True" or
    /// "False".
    /// </summary>
    public static string FormatFlagged(int characterCount, bool isSameAsPrevious, double fontSize)
    {
        return StringFormatter.Format(ResourceStrings.GetString(-1864701946), new object[] { characterCount, isSameAsPrevious ? ResourceStrings.GetString(-1864700143) : ResourceStrings.GetString(-1864700115), fontSize });
    }

    /// <summary>
    /// Built by concatenation rather than Format, so braces in memberName are not read as
    /// placeholders.
    /// </summary>
    public static string FormatQuoted(string memberName)
    {
        return ResourceStrings.GetString(-1864700155) + memberName + ResourceStrings.GetString(-1864700150);
    }
}

internal sealed class VectorFactory
{
    public VectorFactory()
    {
    }

    /// <summary>
    /// The vector is passed by readonly reference. Each component is converted on its own through
    /// the vector's color space, and that same color space is stored in the result.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public Vector3Value CreateVector(in ColorVector2 value)
    {
        return new Vector3Value(value.ColorSpace.Convert(value.X), value.ColorSpace.Convert(value.Y), value.ColorSpace.Convert(value.Z), value.ColorSpace);
    }
}

/// <summary>
/// The overloads chain down to one of two five-argument forms. When no brush is given, the default
/// from BrushDefaults is used. When no context is given, one is built from the default line style
/// and the canvas target. The builder then makes a matrix from that context, the context size is
/// mapped through it, and the filter is applied.
/// </summary>
internal static class TransformExtensions3
{
    public static Canvas2 ApplyTransform(this Canvas2 parent, TransformBuilder transform)
    {
        return ApplyTransform(parent, transform, BrushDefaults.GetDefault());
    }

    public static Canvas2 ApplyTransform(this Canvas2 parent, TransformBuilder transform, IBrush quality)
    {
        return ApplyTransform(parent, new Context(LineStyle.Default, parent.GetTarget()), transform, quality);
    }

    public static Canvas2 ApplyTransform(this Canvas2 parent, Context metafileSize, TransformBuilder transform, IBrush quality)
    {
        var matrix = transform.Build(metafileSize);
        // The output size is the context size mapped through the matrix, so the filter is given
        // the transformed bounds rather than the original ones.
        var transformedSize = MatrixHelper.TransformSize(metafileSize.GetSize(), matrix);
        return ApplyTransform(parent, metafileSize, matrix, transformedSize, quality);
    }

    public static Canvas2 ApplyTransform(this Canvas2 parent, Context metafileSize, Matrix3x2 matrix, Size2 size, IBrush quality)
    {
        // The Matrix3x2 form wraps the matrix in a TransformProcessor, while the Matrix4x4 form
        // below uses a TransformedBrush; both pass the same context to ApplyFilter.
        return parent.ApplyFilter(new TransformProcessor(matrix, quality, size), metafileSize);
    }

    public static Canvas2 ApplyTransform(this Canvas2 parent, TransformBuilder2 transform)
    {
        return ApplyTransform(parent, transform, BrushDefaults.GetDefault());
    }

    public static Canvas2 ApplyTransform(this Canvas2 parent, TransformBuilder2 transform, IBrush quality)
    {
        return ApplyTransform(parent, new Context(LineStyle.Default, parent.GetTarget()), transform, quality);
    }

    public static Canvas2 ApplyTransform(this Canvas2 parent, Context metafileSize, TransformBuilder2 transform, IBrush quality)
    {
        var matrix = transform.Build(metafileSize);
        var transformedSize = MatrixHelper.TransformSize(metafileSize.GetSize(), matrix);
        return ApplyTransform(parent, metafileSize, matrix, transformedSize, quality);
    }

    public static Canvas2 ApplyTransform(this Canvas2 parent, Context metafileSize, Matrix4x4 matrix, Size2 size, IBrush quality)
    {
       return parent.ApplyFilter(new TransformedBrush(matrix, quality, size), metafileSize);
    }
}

/// <summary>
/// The declared size of 16 bytes is the four Int32 fields that ReadFields and WriteFields handle.
/// </summary>
[VariableSize(Size = 16)]
internal sealed class IntRectangle : BinaryRecord2
{
    public IntRectangle()
    {
    }

    public int GetLeft()
    {
        return left;
    }

    public void SetLeft(int value)
    {
        left = value;
    }

    public int GetTop()
    {
        return top;
    }

    public void SetTop(int value)
    {
        top = value;
    }

    public int GetWidth()
    {
        return width;
    }

    public void SetWidth(int value)
    {
        width = value;
    }

    public int GetHeight()
    {
        return height;
    }

    public void SetHeight(int value)
    {
        height = value;
    }

    #region Overrides

    /// <summary>
    /// Reads left, top, width and height in that order. WriteFields must keep the same order, or a
    /// written record reads back with its fields swapped.
    /// </summary>
    public override void ReadFields(BinaryReader reader)
    {
        SetLeft(reader.ReadInt32());
        SetTop(reader.ReadInt32());
        SetWidth(reader.ReadInt32());
        SetHeight(reader.ReadInt32());
    }

    public override void WriteFields(BinaryWriter writer)
    {
        writer.Write(GetLeft());
        writer.Write(GetTop());
        writer.Write(GetWidth());
        writer.Write(GetHeight());
    }

    /// <summary>
    /// Base text comes first, then one labelled line per field.
    /// </summary>
    public override void AppendDebugText(StringBuilder builder)
    {
        base.AppendDebugText(builder);
        builder.AppendLine(ResourceStrings.GetString(-1865299379) + GetLeft().ToString());
        builder.AppendLine(ResourceStrings.GetString(-1865299265) + GetTop().ToString());
        builder.AppendLine(ResourceStrings.GetString(-1865299294) + GetWidth().ToString());
        builder.AppendLine(ResourceStrings.GetString(-1865299309) + GetHeight().ToString());
    }

    #endregion

    private int left;
    private int top;

    private int width;
    private int height;
}

/// <summary>
/// Lays out the sector allocation table after the other sectors are counted. It appends DIFAT and
/// FAT markers to FatEntries and writes the header DIFAT entries, any overflow DIFAT sectors and
/// the FAT itself.
/// </summary>
internal sealed class FatTableWriter : AllocationBase
{
    /// <summary>
    /// Reserved sector values used as table entries instead of sector numbers, for free,
    /// end-of-chain, FAT and DIFAT sectors.
    /// </summary>
    private const uint FreeSector = uint.MaxValue;
    private const uint EndOfChain = 4294967294u;
    private const uint FatSector = 4294967293u;
    private const uint DifatSector = 4294967292u;

    internal FatTableWriter(DocumentContext2 context) : base(context)
    {
    }

    #region Internal

    internal uint GetSectorCount()
    {
        return fatSectorCount;
    }

    internal uint GetDifatSectorCount()
    {
        return difatSectorCount;
    }

    internal uint GetFirstDifatSector()
    {
        return firstDifatSector;
    }

    #endregion

    #region Overrides

    /// <summary>
    /// Loops until the DIFAT count stops changing, because the DIFAT count feeds the FAT count and
    /// the FAT count decides how many DIFAT sectors are needed. Each sector holds sectorSize/4
    /// four-byte entries, and only 109 FAT sector ids fit in the header. With 512-byte sectors and
    /// 25,600 entries, the first pass gives 200 FAT sectors and 1 DIFAT sector. The second gives
    /// 201 and 1, which is stable.
    /// </summary>
    internal override void ComputeLayout()
    {
        difatSectorCount = 0; // DIFAT Sector Count
        uint difatSectorCountPrevious;
        do
        {
            difatSectorCountPrevious = difatSectorCount;
            fatSectorCount = (uint)Math.Ceiling((FatEntries.Count * 4.0) / DocumentContext.GetStyleSheet().GetSectorSize()) + difatSectorCount;

            difatSectorCount = (fatSectorCount <= 109)
                ? 0
                : (uint)Math.Ceiling((fatSectorCount - 109) / (double)(DocumentContext.GetStyleSheet().GetSectorSize() / 4 - 1));
        }
        while (difatSectorCountPrevious != difatSectorCount);

        // DIFAT sectors are placed first, so firstDifatSector must be set before WriteFatSectors,
        // which reads it to chain DIFAT sectors; the FAT sectors are then numbered from NextSector
        // after them.
        firstDifatSector = AllocateDifatSectors(difatSectorCount);

        WriteFatSectors(NextSector);

        // The FAT's own sectors are marked only after the layout is fixed, so these entries are
        // not in the count used above.
        for (var i = 0; i < fatSectorCount; i++)
            FatEntries.Add(FatSector);

        DocumentContext.GetStringPool().WriteSectors(DocumentContext.GetColorTable().ToBytes(FatEntries).ToArray(), DocumentContext.GetStyleSheet().GetSectorSize(), FreeSector);
    }

    #endregion

    #region Implementation

    /// <summary>
    /// Returns EndOfChain when no DIFAT sectors are needed. Otherwise it reserves that many
    /// consecutive sectors, marks each in FatEntries and returns the first one. The parameter hides
    /// the field of the same name.
    /// </summary>
    private uint AllocateDifatSectors(uint difatSectorCount)
    {
        if (difatSectorCount == 0) return EndOfChain;

        var difatSectorFirst = NextSector;
        for (var i = 0; i < difatSectorCount; i++)
        {
            NextSector++;
            FatEntries.Add(DifatSector);
        }

        return difatSectorFirst;
    }

    /// <summary>
    /// FAT sectors are taken to be consecutive from fatFirstSector. Exactly 109 header entries are
    /// always added, with FreeSector filling unused slots; only ids past the 109th go into DIFAT
    /// sectors.
    /// </summary>
    private void WriteFatSectors(uint fatFirstSector)
    {
        for (uint i = 0; i < fatSectorCount; i++)
        {
            fatSectors.Add(fatFirstSector + i);
        }

        for (var i = 0; i < 109; i++)
        {
            if (i < fatSectors.Count)
                DocumentContext.GetStyleSheet().AddDifatEntry(fatSectors[i]);
            else
                DocumentContext.GetStyleSheet().AddDifatEntry(FreeSector);
        }

        if (fatSectors.Count <= 109) return;

        var difat = new List<uint>();
        for (var i = 0; i < fatSectors.Count - 109; i++)
        {
            difat.Add(fatSectors[i + 109]);
        }

        // The last slot of each full DIFAT sector holds the next DIFAT sector's number. With 128
        // entries per sector and 200 overflow ids, the slot at index 127 gets firstDifatSector +
        // 1, and the list grows to 201, so no second link is added.
        var difatSectorEntry = firstDifatSector + 1;
        var entriesPerDifatSector = DocumentContext.GetStyleSheet().GetSectorSize() / 4;
        for (var i = entriesPerDifatSector; difat.Count >= i; i += entriesPerDifatSector)
        {
            difat.Insert(i - 1, difatSectorEntry);
            difatSectorEntry++;
        }

        // Pads with FreeSector to a whole sector, then puts EndOfChain in the last slot. For 92
        // overflow ids and 128 entries per sector, 36 are added and the final one becomes
        // EndOfChain.
        for (var count = difat.Count; count % (DocumentContext.GetStyleSheet().GetSectorSize() / 4) != 0; count++)
        {
            difat.Add(FreeSector);
        }
        difat.RemoveAt(difat.Count - 1);
        difat.Add(EndOfChain);

        var difatBytes = DocumentContext.GetColorTable().ToBytes(difat); // ToByteArray

        // A check that the DIFAT bytes fill whole sectors before they are written.
        if (difatBytes.Count % DocumentContext.GetStyleSheet().GetSectorSize() != 0)
            throw new CacheException();

        DocumentContext.GetStringPool().WriteSectors(difatBytes.ToArray(), DocumentContext.GetStyleSheet().GetSectorSize(), FreeSector);
    }
    #endregion

    private uint fatSectorCount;
    private uint difatSectorCount;
    private uint firstDifatSector;

    private List<uint> fatSectors = new List<uint>();
}

/// <summary>
/// Wraps one text layout run for display and position lookup.
/// </summary>
internal struct ContentStringItem
{
    internal ContentStringItem(TextLayoutRun run)
    {
        this.run = run;
    }

    /// <summary>
    /// A run with no line has no page placement and yields a zero Quad. Otherwise the run's bounds
    /// go through the page transform, offset by the line layout's offset.
    /// </summary>
    public Quad ResolveTarget()
    {
        var line = run.GetLine();
        if (line == null) return default(Quad);
        return line.GetPage().GetTransform(null).TransformRect(run.ResolveBounds(), line.GetLayout().Offset);
    }

    /// <summary>
    /// Hidden from debugger views; ToString shows the run's text instead.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly TextLayoutRun run;

    #region Overrides

    public override string ToString()
    {
        return run.Text;
    }

    #endregion
}
