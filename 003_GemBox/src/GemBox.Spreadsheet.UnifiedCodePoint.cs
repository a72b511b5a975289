/*
 * Builds a single shared map from each script kind to an array of four-character tags parsed from
 * string-table labels. GetInstance creates the map on its first call through a Lazy wrapper and
 * then returns that same dictionary object to every caller. The map holds 163 entries: ten kinds,
 * among them Bengali, Tamil and Myanmar, carry two tags, and every other kind carries one.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// The private constructor leaves CreateMap as the only source of instances. The class adds no
/// members of its own, so lookups use the inherited Dictionary members.
/// </summary>
internal sealed class ScriptMap : Dictionary<StyleKind, FourCharTag[]>
{
    private ScriptMap() { }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly Lazy<ScriptMap> instance = new Lazy<ScriptMap>(() => CreateMap());

    public static ScriptMap GetInstance()
    {
        // Only the first call pays for the build; later calls return the stored map without
        // parsing any label again.
        return instance.Value;
    }

    private static ScriptMap CreateMap()
    {
        // The map is filled in a local variable and reaches callers only after CreateMap returns,
        // so no reader can see it half populated. Insertion order here has no effect on lookups,
        // which go by key.
        var temp = new ScriptMap();
        // Each Add throws ArgumentException on a key that is already present, so listing a kind
        // twice would make the whole build fail. Every tag is parsed here at build time, so any
        // exception from StringTable.GetLabel or FourCharTag.Parse comes out of the first
        // GetInstance call, not a later lookup. Unknown, Common and Inherited are keyed like any
        // script and each gets its own tag.
        temp.Add(StyleKind.Unknown, new[] { FourCharTag.Parse(StringTable.GetLabel(-535603867)) });
        temp.Add(StyleKind.Common, new[] { FourCharTag.Parse(StringTable.GetLabel(-535604080)) });
        temp.Add(StyleKind.Inherited, new[] { FourCharTag.Parse(StringTable.GetLabel(-535604085)) });
        // Each entry gets a newly allocated array, so no two keys share the same tag array
        // instance.
        temp.Add(StyleKind.Adlam, new[] { FourCharTag.Parse(StringTable.GetLabel(-535604090)) });
        temp.Add(StyleKind.CaucasianAlbanian, new[] { FourCharTag.Parse(StringTable.GetLabel(-535604047)) });
        temp.Add(StyleKind.Ahom, new[] { FourCharTag.Parse(StringTable.GetLabel(-535604052)) });
        temp.Add(StyleKind.Arabic, new[] { FourCharTag.Parse(StringTable.GetLabel(-535604057)) });
        temp.Add(StyleKind.ImperialAramaic, new[] { FourCharTag.Parse(StringTable.GetLabel(-535604014)) });
        temp.Add(StyleKind.Armenian, new[] { FourCharTag.Parse(StringTable.GetLabel(-535604019)) });
        temp.Add(StyleKind.Avestan, new[] { FourCharTag.Parse(StringTable.GetLabel(-535603976)) });
        temp.Add(StyleKind.Balinese, new[] { FourCharTag.Parse(StringTable.GetLabel(-535603981)) });
        temp.Add(StyleKind.Bamum, new[] { FourCharTag.Parse(StringTable.GetLabel(-535603986)) });
        temp.Add(StyleKind.BassaVah, new[] { FourCharTag.Parse(StringTable.GetLabel(-535604199)) });
        temp.Add(StyleKind.Batak, new[] { FourCharTag.Parse(StringTable.GetLabel(-535604204)) });
        // Bengali is the first kind given two tags. The array keeps the written order, so element
        // 0 comes from the first label and element 1 from the second, and code that reads only
        // element 0 sees just the first.
        temp.Add(StyleKind.Bengali, new[] { FourCharTag.Parse(StringTable.GetLabel(-535604209)), FourCharTag.Parse(StringTable.GetLabel(-535604166)) });
        temp.Add(StyleKind.Bhaiksuki, new[] { FourCharTag.Parse(StringTable.GetLabel(-535604171)) });
        temp.Add(StyleKind.Bopomofo, new[] { FourCharTag.Parse(StringTable.GetLabel(-535604192)) });
        temp.Add(StyleKind.Brahmi, new[] { FourCharTag.Parse(StringTable.GetLabel(-535604133)) });
        temp.Add(StyleKind.Braille, new[] { FourCharTag.Parse(StringTable.GetLabel(-535604138)) });
        temp.Add(StyleKind.Buginese, new[] { FourCharTag.Parse(StringTable.GetLabel(-535604159)) });
        temp.Add(StyleKind.Buhid, new[] { FourCharTag.Parse(StringTable.GetLabel(-535604100)) });
        temp.Add(StyleKind.Chakma, new[] { FourCharTag.Parse(StringTable.GetLabel(-535604105)) });
        temp.Add(StyleKind.CanadianAboriginal, new[] { FourCharTag.Parse(StringTable.GetLabel(-535604126)) });
        temp.Add(StyleKind.Carian, new[] { FourCharTag.Parse(StringTable.GetLabel(-535603299)) });
        temp.Add(StyleKind.Cham, new[] { FourCharTag.Parse(StringTable.GetLabel(-535603320)) });
        temp.Add(StyleKind.Cherokee, new[] { FourCharTag.Parse(StringTable.GetLabel(-535603325)) });
        temp.Add(StyleKind.Chorasmian, new[] { FourCharTag.Parse(StringTable.GetLabel(-535603266)) });
        temp.Add(StyleKind.Coptic, new[] { FourCharTag.Parse(StringTable.GetLabel(-535603287)) });
        temp.Add(StyleKind.CyproMinoan, new[] { FourCharTag.Parse(StringTable.GetLabel(-535603292)) });
        temp.Add(StyleKind.Cypriot, new[] { FourCharTag.Parse(StringTable.GetLabel(-535603233)) });
        temp.Add(StyleKind.Cyrillic, new[] { FourCharTag.Parse(StringTable.GetLabel(-535603254)) });
        // Devanagari follows the same two-tag pattern, with its labels in the order written.
        temp.Add(StyleKind.Devanagari, new[] { FourCharTag.Parse(StringTable.GetLabel(-535603259)), FourCharTag.Parse(StringTable.GetLabel(-535603216)) });
        temp.Add(StyleKind.DivesAkuru, new[] { FourCharTag.Parse(StringTable.GetLabel(-535603221)) });
        temp.Add(StyleKind.Dogra, new[] { FourCharTag.Parse(StringTable.GetLabel(-535603226)) });
        temp.Add(StyleKind.Deseret, new[] { FourCharTag.Parse(StringTable.GetLabel(-535603439)) });
        temp.Add(StyleKind.Duployan, new[] { FourCharTag.Parse(StringTable.GetLabel(-535603444)) });
        temp.Add(StyleKind.EgyptianHieroglyphs, new[] { FourCharTag.Parse(StringTable.GetLabel(-535603449)) });
        temp.Add(StyleKind.Elbasan, new[] { FourCharTag.Parse(StringTable.GetLabel(-535603406)) });
        temp.Add(StyleKind.Elymaic, new[] { FourCharTag.Parse(StringTable.GetLabel(-535603411)) });
        temp.Add(StyleKind.Ethiopic, new[] { FourCharTag.Parse(StringTable.GetLabel(-535603368)) });
        temp.Add(StyleKind.Georgian, new[] { FourCharTag.Parse(StringTable.GetLabel(-535603373)) });
        temp.Add(StyleKind.Glagolitic, new[] { FourCharTag.Parse(StringTable.GetLabel(-535603378)) });
        temp.Add(StyleKind.GunjalaGondi, new[] { FourCharTag.Parse(StringTable.GetLabel(-535603335)) });
        temp.Add(StyleKind.MasaramGondi, new[] { FourCharTag.Parse(StringTable.GetLabel(-535603340)) });
        temp.Add(StyleKind.Gothic, new[] { FourCharTag.Parse(StringTable.GetLabel(-535603345)) });
        temp.Add(StyleKind.Grantha, new[] { FourCharTag.Parse(StringTable.GetLabel(-535603558)) });
        temp.Add(StyleKind.Greek, new[] { FourCharTag.Parse(StringTable.GetLabel(-535603563)) });
        // Gujarati and Gurmukhi both carry two tags, each array ordered as written.
        temp.Add(StyleKind.Gujarati, new[] { FourCharTag.Parse(StringTable.GetLabel(-535603584)), FourCharTag.Parse(StringTable.GetLabel(-535603525)) });
        temp.Add(StyleKind.Gurmukhi, new[] { FourCharTag.Parse(StringTable.GetLabel(-535603530)), FourCharTag.Parse(StringTable.GetLabel(-535603551)) });
        temp.Add(StyleKind.Hangul, new[] { FourCharTag.Parse(StringTable.GetLabel(-535603492)) });
        temp.Add(StyleKind.Han, new[] { FourCharTag.Parse(StringTable.GetLabel(-535603497)) });
        temp.Add(StyleKind.Hanunoo, new[] { FourCharTag.Parse(StringTable.GetLabel(-535603518)) });
        temp.Add(StyleKind.Hatran, new[] { FourCharTag.Parse(StringTable.GetLabel(-535603459)) });
        temp.Add(StyleKind.Hebrew, new[] { FourCharTag.Parse(StringTable.GetLabel(-535603480)) });
        // Hiragana, Katakana and KatakanaOrHiragana are three separate keys with one tag each. The
        // map does no merging, so a lookup for one kind never returns another kind's tags.
        temp.Add(StyleKind.Hiragana, new[] { FourCharTag.Parse(StringTable.GetLabel(-535603485)) });
        temp.Add(StyleKind.AnatolianHieroglyphs, new[] { FourCharTag.Parse(StringTable.GetLabel(-535603682)) });
        temp.Add(StyleKind.PahawhHmong, new[] { FourCharTag.Parse(StringTable.GetLabel(-535603703)) });
        temp.Add(StyleKind.NyiakengPuachueHmong, new[] { FourCharTag.Parse(StringTable.GetLabel(-535603708)) });
        temp.Add(StyleKind.KatakanaOrHiragana, new[] { FourCharTag.Parse(StringTable.GetLabel(-535603649)) });
        temp.Add(StyleKind.OldHungarian, new[] { FourCharTag.Parse(StringTable.GetLabel(-535603670)) });
        temp.Add(StyleKind.OldItalic, new[] { FourCharTag.Parse(StringTable.GetLabel(-535603675)) });
        temp.Add(StyleKind.Javanese, new[] { FourCharTag.Parse(StringTable.GetLabel(-535603632)) });
        temp.Add(StyleKind.KayahLi, new[] { FourCharTag.Parse(StringTable.GetLabel(-535603637)) });
        temp.Add(StyleKind.Katakana, new[] { FourCharTag.Parse(StringTable.GetLabel(-535603642)) });
        temp.Add(StyleKind.Kharoshthi, new[] { FourCharTag.Parse(StringTable.GetLabel(-535603599)) });
        temp.Add(StyleKind.Khmer, new[] { FourCharTag.Parse(StringTable.GetLabel(-535603604)) });
        temp.Add(StyleKind.Khojki, new[] { FourCharTag.Parse(StringTable.GetLabel(-535603609)) });
        temp.Add(StyleKind.KhitanSmallScript, new[] { FourCharTag.Parse(StringTable.GetLabel(-535602798)) });
        // Kannada carries two tags, with the first label at index 0.
        temp.Add(StyleKind.Kannada, new[] { FourCharTag.Parse(StringTable.GetLabel(-535602803)), FourCharTag.Parse(StringTable.GetLabel(-535602760)) });
        temp.Add(StyleKind.Kaithi, new[] { FourCharTag.Parse(StringTable.GetLabel(-535602765)) });
        temp.Add(StyleKind.TaiTham, new[] { FourCharTag.Parse(StringTable.GetLabel(-535602770)) });
        temp.Add(StyleKind.Lao, new[] { FourCharTag.Parse(StringTable.GetLabel(-535602727)) });
        temp.Add(StyleKind.Latin, new[] { FourCharTag.Parse(StringTable.GetLabel(-535602732)) });
        temp.Add(StyleKind.Lepcha, new[] { FourCharTag.Parse(StringTable.GetLabel(-535602737)) });
        temp.Add(StyleKind.Limbu, new[] { FourCharTag.Parse(StringTable.GetLabel(-535602694)) });
        temp.Add(StyleKind.LinearA, new[] { FourCharTag.Parse(StringTable.GetLabel(-535602699)) });
        temp.Add(StyleKind.LinearB, new[] { FourCharTag.Parse(StringTable.GetLabel(-535602720)) });
        temp.Add(StyleKind.Lisu, new[] { FourCharTag.Parse(StringTable.GetLabel(-535602917)) });
        temp.Add(StyleKind.Lycian, new[] { FourCharTag.Parse(StringTable.GetLabel(-535602922)) });
        temp.Add(StyleKind.Lydian, new[] { FourCharTag.Parse(StringTable.GetLabel(-535602943)) });
        temp.Add(StyleKind.Mahajani, new[] { FourCharTag.Parse(StringTable.GetLabel(-535602884)) });
        temp.Add(StyleKind.Makasar, new[] { FourCharTag.Parse(StringTable.GetLabel(-535602889)) });
        temp.Add(StyleKind.Mandaic, new[] { FourCharTag.Parse(StringTable.GetLabel(-535602910)) });
        temp.Add(StyleKind.Manichaean, new[] { FourCharTag.Parse(StringTable.GetLabel(-535602851)) });
        temp.Add(StyleKind.Marchen, new[] { FourCharTag.Parse(StringTable.GetLabel(-535602872)) });
        temp.Add(StyleKind.Medefaidrin, new[] { FourCharTag.Parse(StringTable.GetLabel(-535602877)) });
        temp.Add(StyleKind.MendeKikakui, new[] { FourCharTag.Parse(StringTable.GetLabel(-535602818)) });
        temp.Add(StyleKind.MeroiticCursive, new[] { FourCharTag.Parse(StringTable.GetLabel(-535602839)) });
        temp.Add(StyleKind.MeroiticHieroglyphs, new[] { FourCharTag.Parse(StringTable.GetLabel(-535602844)) });
        // Malayalam carries two tags in written order.
        temp.Add(StyleKind.Malayalam, new[] { FourCharTag.Parse(StringTable.GetLabel(-535603041)), FourCharTag.Parse(StringTable.GetLabel(-535603062)) });
        temp.Add(StyleKind.Modi, new[] { FourCharTag.Parse(StringTable.GetLabel(-535603067)) });
        temp.Add(StyleKind.Mongolian, new[] { FourCharTag.Parse(StringTable.GetLabel(-535603024)) });
        temp.Add(StyleKind.Mro, new[] { FourCharTag.Parse(StringTable.GetLabel(-535603029)) });
        temp.Add(StyleKind.MeeteiMayek, new[] { FourCharTag.Parse(StringTable.GetLabel(-535603034)) });
        temp.Add(StyleKind.Multani, new[] { FourCharTag.Parse(StringTable.GetLabel(-535602991)) });
        // Myanmar carries two tags, ordered as written.
        temp.Add(StyleKind.Myanmar, new[] { FourCharTag.Parse(StringTable.GetLabel(-535602996)), FourCharTag.Parse(StringTable.GetLabel(-535603001)) });
        temp.Add(StyleKind.Nandinagari, new[] { FourCharTag.Parse(StringTable.GetLabel(-535602958)) });
        temp.Add(StyleKind.OldNorthArabian, new[] { FourCharTag.Parse(StringTable.GetLabel(-535602963)) });
        temp.Add(StyleKind.Nabataean, new[] { FourCharTag.Parse(StringTable.GetLabel(-535603176)) });
        temp.Add(StyleKind.Newa, new[] { FourCharTag.Parse(StringTable.GetLabel(-535603181)) });
        temp.Add(StyleKind.Nko, new[] { FourCharTag.Parse(StringTable.GetLabel(-535603186)) });
        temp.Add(StyleKind.Nushu, new[] { FourCharTag.Parse(StringTable.GetLabel(-535603143)) });
        temp.Add(StyleKind.Ogham, new[] { FourCharTag.Parse(StringTable.GetLabel(-535603148)) });
        temp.Add(StyleKind.OlChiki, new[] { FourCharTag.Parse(StringTable.GetLabel(-535603153)) });
        temp.Add(StyleKind.OldTurkic, new[] { FourCharTag.Parse(StringTable.GetLabel(-535603110)) });
        // Oriya carries two tags, ordered as written.
        temp.Add(StyleKind.Oriya, new[] { FourCharTag.Parse(StringTable.GetLabel(-535603115)), FourCharTag.Parse(StringTable.GetLabel(-535603136)) });
        temp.Add(StyleKind.Osage, new[] { FourCharTag.Parse(StringTable.GetLabel(-535603077)) });
        temp.Add(StyleKind.Osmanya, new[] { FourCharTag.Parse(StringTable.GetLabel(-535603082)) });
        temp.Add(StyleKind.OldUyghur, new[] { FourCharTag.Parse(StringTable.GetLabel(-535603103)) });
        temp.Add(StyleKind.Palmyrene, new[] { FourCharTag.Parse(StringTable.GetLabel(-535602276)) });
        temp.Add(StyleKind.PauCinHau, new[] { FourCharTag.Parse(StringTable.GetLabel(-535602281)) });
        temp.Add(StyleKind.OldPermic, new[] { FourCharTag.Parse(StringTable.GetLabel(-535602302)) });
        temp.Add(StyleKind.PhagsPa, new[] { FourCharTag.Parse(StringTable.GetLabel(-535602243)) });
        temp.Add(StyleKind.InscriptionalPahlavi, new[] { FourCharTag.Parse(StringTable.GetLabel(-535602264)) });
        temp.Add(StyleKind.PsalterPahlavi, new[] { FourCharTag.Parse(StringTable.GetLabel(-535602269)) });
        temp.Add(StyleKind.Phoenician, new[] { FourCharTag.Parse(StringTable.GetLabel(-535602210)) });
        temp.Add(StyleKind.Miao, new[] { FourCharTag.Parse(StringTable.GetLabel(-535602231)) });
        temp.Add(StyleKind.InscriptionalParthian, new[] { FourCharTag.Parse(StringTable.GetLabel(-535602236)) });
        temp.Add(StyleKind.Rejang, new[] { FourCharTag.Parse(StringTable.GetLabel(-535602177)) });
        temp.Add(StyleKind.HanifiRohingya, new[] { FourCharTag.Parse(StringTable.GetLabel(-535602198)) });
        temp.Add(StyleKind.Runic, new[] { FourCharTag.Parse(StringTable.GetLabel(-535602203)) });
        temp.Add(StyleKind.Samaritan, new[] { FourCharTag.Parse(StringTable.GetLabel(-535602416)) });
        temp.Add(StyleKind.OldSouthArabian, new[] { FourCharTag.Parse(StringTable.GetLabel(-535602421)) });
        temp.Add(StyleKind.Saurashtra, new[] { FourCharTag.Parse(StringTable.GetLabel(-535602426)) });
        temp.Add(StyleKind.SignWriting, new[] { FourCharTag.Parse(StringTable.GetLabel(-535602383)) });
        temp.Add(StyleKind.Shavian, new[] { FourCharTag.Parse(StringTable.GetLabel(-535602388)) });
        temp.Add(StyleKind.Sharada, new[] { FourCharTag.Parse(StringTable.GetLabel(-535602393)) });
        temp.Add(StyleKind.Siddham, new[] { FourCharTag.Parse(StringTable.GetLabel(-535602350)) });
        temp.Add(StyleKind.Khudawadi, new[] { FourCharTag.Parse(StringTable.GetLabel(-535602355)) });
        temp.Add(StyleKind.Sinhala, new[] { FourCharTag.Parse(StringTable.GetLabel(-535602312)) });
        temp.Add(StyleKind.Sogdian, new[] { FourCharTag.Parse(StringTable.GetLabel(-535602317)) });
        temp.Add(StyleKind.OldSogdian, new[] { FourCharTag.Parse(StringTable.GetLabel(-535602322)) });
        temp.Add(StyleKind.SoraSompeng, new[] { FourCharTag.Parse(StringTable.GetLabel(-535602535)) });
        temp.Add(StyleKind.Soyombo, new[] { FourCharTag.Parse(StringTable.GetLabel(-535602540)) });
        temp.Add(StyleKind.Sundanese, new[] { FourCharTag.Parse(StringTable.GetLabel(-535602545)) });
        temp.Add(StyleKind.SylotiNagri, new[] { FourCharTag.Parse(StringTable.GetLabel(-535602502)) });
        temp.Add(StyleKind.Syriac, new[] { FourCharTag.Parse(StringTable.GetLabel(-535602507)) });
        temp.Add(StyleKind.Tagbanwa, new[] { FourCharTag.Parse(StringTable.GetLabel(-535602528)) });
        temp.Add(StyleKind.Takri, new[] { FourCharTag.Parse(StringTable.GetLabel(-535602469)) });
        temp.Add(StyleKind.TaiLe, new[] { FourCharTag.Parse(StringTable.GetLabel(-535602474)) });
        temp.Add(StyleKind.NewTaiLue, new[] { FourCharTag.Parse(StringTable.GetLabel(-535602495)) });
        // Tamil and Telugu each carry two tags and are the last two-tag kinds in the list.
        temp.Add(StyleKind.Tamil, new[] { FourCharTag.Parse(StringTable.GetLabel(-535602436)), FourCharTag.Parse(StringTable.GetLabel(-535602441)) });
        temp.Add(StyleKind.Tangut, new[] { FourCharTag.Parse(StringTable.GetLabel(-535602462)) });
        temp.Add(StyleKind.TaiViet, new[] { FourCharTag.Parse(StringTable.GetLabel(-535602659)) });
        temp.Add(StyleKind.Telugu, new[] { FourCharTag.Parse(StringTable.GetLabel(-535602680)), FourCharTag.Parse(StringTable.GetLabel(-535602685)) });
        temp.Add(StyleKind.Tifinagh, new[] { FourCharTag.Parse(StringTable.GetLabel(-535602626)) });
        temp.Add(StyleKind.Tagalog, new[] { FourCharTag.Parse(StringTable.GetLabel(-535602647)) });
        temp.Add(StyleKind.Thaana, new[] { FourCharTag.Parse(StringTable.GetLabel(-535602652)) });
        temp.Add(StyleKind.Thai, new[] { FourCharTag.Parse(StringTable.GetLabel(-535602593)) });
        temp.Add(StyleKind.Tibetan, new[] { FourCharTag.Parse(StringTable.GetLabel(-535602614)) });
        temp.Add(StyleKind.Tirhuta, new[] { FourCharTag.Parse(StringTable.GetLabel(-535602619)) });
        temp.Add(StyleKind.Tangsa, new[] { FourCharTag.Parse(StringTable.GetLabel(-535602576)) });
        temp.Add(StyleKind.Toto, new[] { FourCharTag.Parse(StringTable.GetLabel(-535602581)) });
        temp.Add(StyleKind.Ugaritic, new[] { FourCharTag.Parse(StringTable.GetLabel(-535602586)) });
        temp.Add(StyleKind.Vai, new[] { FourCharTag.Parse(StringTable.GetLabel(-535601775)) });
        temp.Add(StyleKind.Vithkuqi, new[] { FourCharTag.Parse(StringTable.GetLabel(-535601780)) });
        temp.Add(StyleKind.WarangCiti, new[] { FourCharTag.Parse(StringTable.GetLabel(-535601785)) });
        temp.Add(StyleKind.Wancho, new[] { FourCharTag.Parse(StringTable.GetLabel(-535601742)) });
        temp.Add(StyleKind.OldPersian, new[] { FourCharTag.Parse(StringTable.GetLabel(-535601747)) });
        temp.Add(StyleKind.Cuneiform, new[] { FourCharTag.Parse(StringTable.GetLabel(-535601704)) });
        temp.Add(StyleKind.Yezidi, new[] { FourCharTag.Parse(StringTable.GetLabel(-535601709)) });
        temp.Add(StyleKind.Yi, new[] { FourCharTag.Parse(StringTable.GetLabel(-535601714)) });
        temp.Add(StyleKind.ZanabazarSquare, new[] { FourCharTag.Parse(StringTable.GetLabel(-535601671)) });
        // Nothing freezes the returned dictionary, so an Add or Remove made by any caller through
        // the shared instance changes what every later GetInstance caller sees.
        return temp;
    }
}
