/*
 * Holds several small helpers. FontKeys exposes fourteen static dku values cast from hwi and gpm
 * members. UnitNumber is a single-component value compared and hashed through one comparer.
 * FormFieldWrapper keeps a name, subtype, number and two inverted boolean flags in a PdfDictionary
 * and reuses one wrapper per dictionary. WordCharacterWriter walks a character range of a Word
 * document, CollinearLineGroup merges aligned path items, and AsciiEncoding maps chars to single
 * bytes with '?' for anything above 127.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace GemBox.Document
{
    /// <summary>
    /// Each key is cast once into a static field and returned unchanged by its getter.
    /// </summary>
    internal static class FontKeys
    {
        private static readonly dku key1 = (dku)hwi.btfi;
        private static readonly dku key2 = (dku)hwi.btfm;
        private static readonly dku key3 = (dku)hwi.btfj;
        private static readonly dku key4 = (dku)hwi.btfk;
        private static readonly dku key5 = (dku)hwi.btfl;
        private static readonly dku key6 = (dku)gpm.bkpo;
        private static readonly dku key7 = (dku)gpm.bkpp;
        private static readonly dku key8 = (dku)gpm.bkpq;
        private static readonly dku key9 = (dku)gpm.bkpr;
        private static readonly dku key10 = (dku)gpm.bkps;
        private static readonly dku key11 = (dku)gpm.bkpt;
        private static readonly dku key12 = (dku)gpm.bkpu;
        private static readonly dku key13 = (dku)gpm.bkpv;
        private static readonly dku key14 = (dku)gpm.bkpw;

        public static dku GetKey1() { return key1; }
        public static dku GetKey2() { return key2; }
        public static dku GetKey3() { return key3; }
        public static dku GetKey4() { return key4; }
        public static dku GetKey5() { return key5; }
        public static dku GetKey6() { return key6; }
        public static dku GetKey7() { return key7; }
        public static dku GetKey8() { return key8; }
        public static dku GetKey9() { return key9; }
        public static dku GetKey10() { return key10; }
        public static dku GetKey11() { return key11; }
        public static dku GetKey12() { return key12; }
        public static dku GetKey13() { return key13; }
        public static dku GetKey14() { return key14; }
    }

    /// <summary>
    /// ComponentCount is 1, and GetComponent returns the stored number for any index.
    /// </summary>
    internal sealed class UnitNumber : ColorComponents
    {
        internal UnitNumber(double a) { number = a; }

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly double number;
        /// <summary>
        /// Shared instance holding 1.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly UnitNumber One = new UnitNumber(1d);
        [System.Runtime.CompilerServices.SpecialName]
        public override int ComponentCount() { return 1; }

        protected override double GetComponent(int a)
        {
            return number;
        }

        /// <summary>
        /// Against another UnitNumber the stored numbers are compared; against any other
        /// ColorComponents, its component 0 is used. Equality and AddToHash both go through
        /// StopMarker.Sentinel.
        /// </summary>
        protected internal override bool ValuesEqual(ColorComponents a)
        {
            var other = a as UnitNumber;
            return StopMarker.Sentinel.Equals(number, other != null ? other.number : a[0]);
        }

        public override void AddToHash(ref HashCombiner a)
        {
            a.Add(StopMarker.Sentinel.GetHashCode(number));
        }
    }

    internal sealed partial class FormFieldWrapper : CidSystemInfoBase
    {
        /// <summary>
        /// Links the dictionary back to this wrapper through cyty, which Wrap checks so that one
        /// dictionary yields one wrapper.
        /// </summary>
        private FormFieldWrapper(PdfDictionary a)
        {
            dictionary = a;
            dictionary.cyty = this;
        }

        /// <summary>
        /// Creates a dictionary with capacity 5 and fills it through the setters, so an empty or
        /// null name throws here.
        /// </summary>
        internal FormFieldWrapper(string a, jtm b, int? c, bool d, bool e) : this(PdfDictionary.Create(5))
        {
            SetName(a);
            SetSubtype(b);
            SetNumber(c);
            SetFlagA(d);
            SetFlagB(e);
        }

        /// <summary>
        /// Name is the only Required key; number and both flags are Optional.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static readonly PdfKeyDescriptor NameKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865222337), PdfObjectType2.String, 380, PdfVersion.PDF_1_0, PdfRequirement.Required, default(PdfRequirement?));

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static readonly PdfKeyDescriptor NumberKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865222372), PdfObjectType2.Number, 380, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static readonly PdfKeyDescriptor FlagAKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865222633), PdfObjectType2.Boolean, 380, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static readonly PdfKeyDescriptor FlagBKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865223686), PdfObjectType2.Boolean, 380, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));

        internal override DataSource2 Source { get { return dictionary; } }

        [System.Runtime.CompilerServices.SpecialName]
        internal override PdfDictionary __n40a31f4507e2f97af99c23f0() { return dictionary; }

        /// <summary>
        /// Builds a two-entry dictionary holding only subtype and name.
        /// </summary>
        internal static FormFieldWrapper Create(jtm a, string b)
        {
            var e = new FormFieldWrapper(PdfDictionary.Create(2));
            e.SetSubtype(a);
            e.SetName(b);
            return e;
        }

        private void SetSubtype(jtm a)
        {
            dictionary.SetInheritableValue(PdfDictionary.SubtypeKey, EnumConverter.aqzf<jtm>(a));
        }

        public string GetName()
        {
            return dictionary.GetInheritableValue(NameKey).ToString();
        }

        /// <summary>
        /// Null and empty strings both throw ArgumentNullException; otherwise the text is stored as
        /// ByteSequence.Parse(a).
        /// </summary>
        public void SetName(string a)
        {
            dictionary.SetInheritableValue(NameKey,
                !string.IsNullOrEmpty(a)
                    ? ByteSequence.Parse(a)
                    : throw new ArgumentNullException(ResourceStrings.GetString(-1864739304), ResourceStrings.GetString(-1865300874)));
        }
        /// <summary>
        /// Returns null when no number entry is stored.
        /// </summary>
        public int? GetNumber() { return ((CachedNumber)dictionary.GetInheritableValue(NumberKey))?.GetInt32(); }

        public void SetNumber(int? a) { dictionary.SetInheritableValue(NumberKey, CachedNumber.FromNullableInt32(a)); }

        /// <summary>
        /// FlagA is stored inverted. SetFlagA(true) stores a false entry and SetFlagA(false) stores
        /// null. On reading, a missing entry gives !(true) = false and a false entry gives true, so
        /// both values round-trip.
        /// </summary>
        public bool GetFlagA() { return !(((BoolFlag)dictionary.GetInheritableValue(FlagAKey))?.GetFlagValue() ?? true); }

        public void SetFlagA(bool a) { dictionary.SetInheritableValue(FlagAKey, a ? BoolFlag.GetFalse() : null); }
        /// <summary>
        /// FlagB is also inverted but defaults the other way. SetFlagB(true) stores null, which
        /// reads as !(false) = true; SetFlagB(false) stores a true entry, which reads as false.
        /// </summary>
        public bool GetFlagB() { return !(((BoolFlag)dictionary.GetInheritableValue(FlagBKey))?.GetFlagValue() ?? false); }

        public void SetFlagB(bool a) { dictionary.SetInheritableValue(FlagBKey, a ? null : BoolFlag.GetTrue()); }

        public override string ToString()
        {
            return string.Format((IFormatProvider)null, ResourceStrings.GetString(-1864739315), GetName(), awzj(), GetNumber(), GetFlagA(), GetFlagB());
        }

        /// <summary>
        /// Returns the wrapper already attached through cyty, or creates one, which the private
        /// constructor attaches.
        /// </summary>
        internal static FormFieldWrapper Wrap(Operand a)
        {
            var internalDictionary = (PdfDictionary)a.srs();
            return internalDictionary.cyty == null ? new FormFieldWrapper(internalDictionary) : (FormFieldWrapper)internalDictionary.cyty;
        }

        internal Operand GetDictionary()
        {
            return dictionary.srt();
        }
    }

    internal sealed class WordCharacterWriter : hfn
    {
        public WordCharacterWriter(DocxWriterContext a, OtherFileItem b, External.Office.Doc.CharacterRange c) : base(a, (KeyedBase)b) { characterRange = c; }

        private External.Office.Doc.CharacterRange characterRange;

        /// <summary>
        /// Stores the document in borz and writes the start of the document and its root element
        /// before walking the range.
        /// </summary>
        public override void __n8ad4163bc66adc81894c3fa2(External.Office.Doc.WordDocument a)
        {
            borz = a;

            bwgb.WriteStartDocument();
            bwgb.WriteStartElement(ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865401823), ResourceStrings.GetString(-1865396802));

            // Takes grppapx[0] of the first entry of AllPapxFkps into bosb.
            bosb = borz.AllPapxFkps[0].grppapx[0];

            var cp = characterRange.CharacterPosition;
            var end = characterRange.CharacterPosition + characterRange.CharacterCount;

            // With this decrement the loop stops one short of position plus count: for position 10
            // and count 5, end is 14 and cp runs while below 14.
            --end;

            // Each step maps cp to a file position through the piece table, builds flags from
            // bots, and advances with bosl when buri is set or with bosr otherwise. The loop ends
            // only if those calls return a position beyond cp.
            while (cp < end)
            {
                var fileCharPos = borz.PieceTable.GetFc(cp);

                var chpxx = new TableRowFlags(bots(fileCharPos));

                if (chpxx.buri)
                {
                    cp = bosl(cp, chpxx.burm);
                }
                else
                {
                    cp = bosr(cp);
                }
            }

            bwgb.WriteEndElement();
            bwgb.WriteEndDocument();
            bwgb.Flush();
        }

        /// <summary>
        /// The key is a minus FIB.HeaderDocumentStart, so a = start + 3 looks up 3. A value below
        /// the start wraps to a large uint in an unchecked context. A missing key returns null.
        /// </summary>
        protected override External.Office.Doc.FieldTable.FieldFlags __n97744b089f9d0b4e98991c0d(int a)
        {
            External.Office.Doc.FieldTable.FieldFlags bg;
            return borz.FieldTable.HeaderDocumentFields.TryGetValue((uint)(a - borz.FIB.HeaderDocumentStart), out bg) ? bg : null;
        }
    }

    /// <summary>
    /// Holds path items that share one orientation and line type and whose bounds line up, and
    /// keeps the union of their bounds through bmgb.
    /// </summary>
    internal sealed class CollinearLineGroup : Collection2<PathItem>
    {
        public CollinearLineGroup(PathItem a)
        {
            crsb().Add(a);
            bmgb(a.__n6bd29240b28e685670d75ea6());
        }

        [System.Runtime.CompilerServices.SpecialName]
        public override MarkerKind __na733bd5dcbab43e2a3792dbd() { return MarkerKind.BorderLine; }

        /// <summary>
        /// Orientation comes from the first item: it is vertical when yxx finds baia() greater than
        /// bahy().
        /// </summary>
        public bool IsVertical()
        {
            return HasVerticalExtent(crsb()[0].__n6bd29240b28e685670d75ea6());
        }

        /// <summary>
        /// Which bounds member gives a start coordinate depends on orientation.
        /// </summary>
        public double GetStartX()
        {
            return IsVertical() ? __n6bd29240b28e685670d75ea6().baim() : __n6bd29240b28e685670d75ea6().bain();
        }

        public double GetStartY()
        {
            return IsVertical() ? __n6bd29240b28e685670d75ea6().bahy() : __n6bd29240b28e685670d75ea6().baia();
        }

        public ColorValue2 GetLineType()
        {
            return crsb()[0].cggz();
        }

        /// <summary>
        /// Rejects items of the other orientation or another line type. It then needs c and d to be
        /// zero, meaning yxx finds the compared members equal. It also needs e not to be positive,
        /// meaning the larger baij (or baii) is not past the smaller bail (or baik). An accepted
        /// item is added, and the group bounds become bajc of both.
        /// </summary>
        public bool TryMerge(PathItem a)
        {
            bool b = HasVerticalExtent(a.__n6bd29240b28e685670d75ea6());
            if (b != IsVertical())
            {
                return false;
            }

            if (a.cggz() != GetLineType())
            {
                return false;
            }

            var other = a.__n6bd29240b28e685670d75ea6();
            var own = __n6bd29240b28e685670d75ea6();

            var c = b ? FloatCompare.yxx(other.bahy(), own.bahy()) : FloatCompare.yxx(other.baia(), own.baia());
            var d = b ? FloatCompare.yxx(other.baim(), own.baim()) : FloatCompare.yxx(other.bain(), own.bain());
            var e = b
                ? FloatCompare.yxx(Math.Max(other.baij(), own.baij()), Math.Min(other.bail(), own.bail()))
                : FloatCompare.yxx(Math.Max(other.baii(), own.baii()), Math.Min(other.baik(), own.baik()));

            if (c != 0 || d != 0 || e > 0)
            {
                return false;
            }

            crsb().Add(a);
            bmgb(__n6bd29240b28e685670d75ea6().bajc(a.__n6bd29240b28e685670d75ea6()));
            return true;
        }
        
        private static bool HasVerticalExtent(Bounds a)
        {
            return FloatCompare.yxx(a.baia(), a.bahy()) > 0;
        }
    }

    internal sealed class AsciiEncoding : ByteReaderFactory
    {
        /// <summary>
        /// The private constructor leaves Instance as the only object.
        /// </summary>
        private AsciiEncoding() { }

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public static readonly AsciiEncoding Instance = new AsciiEncoding();

        [System.Runtime.CompilerServices.SpecialName]
        private protected override bool __n1f1082dcf42fcb62d74e38e2() { return true; }

        private protected override int __ne5a975d68005d402f5185c6c(int a) { return a; }

        private protected override int __n760fcd8d5e9b72723a2975ca(ReadOnlySpan<char> a) { return a.Length; }

        /// <summary>
        /// Chars up to 127 are copied as bytes. Any other char is passed to FillChars and written
        /// as '?', so 'é' is stored as 63. The char count is returned, since each char takes one
        /// byte.
        /// </summary>
        private protected override int __n9515fcee6339553e8efde510(ReadOnlySpan<char> a, byte[] b, int c)
        {
            for (var i = 0; i < a.Length; ++i)
            {
                var ch = a[i];

                if (ch <= 127)
                {
                    b[c + i] = (byte)ch;
                }
                else
                {
                    EncodingExtensions.FillChars(this, '\0', ch, i);
                    b[c + i] = (byte)'?';
                }
            }
            return a.Length;
        }
		
        /// <summary>
        /// A zero count returns an empty string. Bytes up to 127 become the same char; others go
        /// through FillBytes and become '?'.
        /// </summary>
        private protected override string __n7bc2a1e8ae01c25d25b6cf80(byte[] a, int b, int c)
        {
            if (c == 0)
                return string.Empty;

            var chars = new char[c];

            for (var i = 0; i < chars.Length; ++i)
            {
                var ch = a[b + i];

                if (ch <= 127)
                {
                    chars[i] = (char)ch;
                }
                else
                {
                    EncodingExtensions.FillBytes(this, a, i + b);
                    chars[i] = '?';
                }
            }

            return new string(chars);
        }

        public override string ToString() { return ResourceStrings.GetString(-1864745346); }
    }
}
