/*
 * Wraps a PDF encoding dictionary that has an optional base encoding name and a differences array,
 * and converts between that form and a character map. Load writes a map's fallback kind and glyph
 * names into the dictionary. Value reads them back, building the map once and caching it. The
 * static constructor defines the two entries and registers a factory so that dictionaries are
 * wrapped as this type.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

internal sealed partial class ResourceDictionary : ObjectBase {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    static readonly VersionedName baseEncoding;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    static readonly VersionedName differences;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    static readonly TypedEntry differenceEntry;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    CachedValue<CharMapBase> cachedValue;

    static ResourceDictionary() {
        baseEncoding = new VersionedName(StringTable.bvwc(-1061107749), PdfObjectType.Name, 271, PdfVersion.PDF_1_0, ReferenceFlags.Optional, null);
        differences = new VersionedName(StringTable.bvwc(-1061107930), PdfObjectType.Array, 271, PdfVersion.PDF_1_0, ReferenceFlags.Optional, null);
        differenceEntry = new TypedEntry(PdfObjectType.Any, 271, ReferenceFlags.Required, null);
        ObjectSource.tnn(PdfObjectFactory.ForDictionary<ResourceDictionary>(dictionary => new ResourceDictionary(dictionary)));
    }

    ResourceDictionary(PdfDictionary pdfDictionary) {
        lmr = pdfDictionary;
        // Links the raw dictionary back to this wrapper through cfcv.
        lmr.cfcv = this;
    }

    internal sealed override ObjectSource Source => lmr;
    internal sealed override PdfDictionary GetDictionary() => lmr;
    internal override PdfObjectType2 GetEncoding() => PdfObjectHelper.aolx(this, false, PdfObjectType2.Encoding);
    internal override void SetEncoding(PdfObjectType2 value) => PdfObjectHelper.aolz(this, value, false, PdfObjectType2.Encoding);

    internal static ResourceDictionary Create(CharacterMap map) {
        var dictionary = new ResourceDictionary(PdfDictionary.bika());
        dictionary.Initialize();
        dictionary.Load(map);
        return dictionary;
    }
    internal void Load(CharacterMap map) {
        CharMap fallback = map.Fallback;
        SourceKind kind = fallback == null ? default : (SourceKind)fallback.__n6f32276defb12aad013cbbe5();
        // A missing fallback, or one whose kind is the default, writes null for the base encoding;
        // an empty glyph set writes null for the differences.
        lmr.bikz(baseEncoding, kind != default ? EnumMapper.ToInvCode(kind) : null);
        lmr.bikz(differences, map.Glyphs.Count > 0 ? CreateDifferences(map.Glyphs) : null);
    }

    internal override void Initialize() => SetEncoding(PdfObjectType2.Encoding);

    public CharMapBase Value {
        get {
            if (!cachedValue.bkcx())
                cachedValue = (CachedValue<CharMapBase>)CreateValue();

            return (CharMapBase)cachedValue;
        }
    }
    CharMapBase CreateValue() {
        SourceKind? kind = lmv();
        // With no base encoding the base map is null, and so is the result when the array is
        // absent or holds no names.
        CharMap baseMap = kind.HasValue ? Defaults.trv(kind.GetValueOrDefault()) : null;
        PdfArray array = lmw();
        if (lmw() != null) {
            var glyphs = new Dictionary<int, ByteSegment>();
            int code = 0;
            for (int index = 0; index < array.Count; index++) {
                PdfValue item = array.bbye(index, differenceEntry);
                // An integer sets the next code, and each name then takes that code and moves it
                // on by one, so [32, /a, /b, 65, /c] maps codes 32, 33 and 65.
                if (item is PdfInteger integer) {
                    code = integer.bqgd();
                }
                else if (item is BinarySequence sequence) {
                    // A later name for the same code replaces the earlier one.
                    glyphs[code++] = sequence.GetSegment();
                }
            }
            if (glyphs.Count > 0) {
                return new CharacterMap(glyphs, baseMap);
            }
        }
        return baseMap;
    }
    static PdfArray CreateDifferences(IDictionary<int, ByteSegment> glyphs) {
        var array = PdfArray.bbxq();
        // The starting value 255 makes the first glyph always get an explicit code. After that, a
        // code is written only when it does not follow the previous one, and also after code 255.
        // Keys 32, 33 and 65 give [32, n32, n33, 65, n65].
        int lastCode = 255;
        foreach (var glyph in glyphs.OrderBy(g => g.Key)) {
            int currentCode = glyph.Key;
            if (lastCode == 255 || lastCode + 1 != currentCode) {
                array.Add(PdfInteger.bqgf(currentCode));
            }
            array.Add(BinarySequence.FromSegment(glyph.Value));
            lastCode = currentCode;
        }
        return array;
    }
}
