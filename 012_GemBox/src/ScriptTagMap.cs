/*
 * Builds a shared map, once and lazily, from each listed ScriptCode to an array of MatchScope
 * values parsed from resource strings. The first call to GetInstance runs CreateMap, which parses
 * every string and fills the map before anyone can see it. Later calls return that same instance.
 * Most scripts get one scope. A few get two, kept in the order of their Parse calls. Lookups go
 * through the ordinary Dictionary members, so callers need no setup beyond GetInstance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

#nullable enable
/// <summary>
/// The class derives from Dictionary, so the map is itself the lookup table. The indexer throws
/// KeyNotFoundException for a ScriptCode with no entry here, while TryGetValue returns false. Code
/// that handles arbitrary script values should therefore use TryGetValue.
/// </summary>
internal sealed class ScriptTagMap : Dictionary<ScriptCode, MatchScope[]>
{
    /// <summary>
    /// Lazy&lt;T&gt; in its default thread-safety mode runs the factory at most once, even when
    /// several threads ask for the value at the same moment. If CreateMap throws, the exception is
    /// cached and rethrown on every later GetInstance call, so one parse failure disables the map
    /// for the life of the process.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly Lazy<ScriptTagMap> instance = new Lazy<ScriptTagMap>(() => CreateMap());

    /// <summary>
    /// The constructor is private, so the only instance is the one CreateMap builds.
    /// </summary>
    private ScriptTagMap()
    {
    }

    /// <summary>
    /// Returns the shared map itself, not a copy. Adding, removing or replacing entries through it
    /// changes what every caller sees, and Dictionary does not support concurrent writes. The
    /// MatchScope arrays held as values are shared in the same way: assigning into one changes it
    /// for all callers.
    /// </summary>
    public static ScriptTagMap GetInstance()
    {
        return instance.Value;
    }

    /// <summary>
    /// Parses every resource string up front, so both the parsing cost and any failure in
    /// MatchScope.Parse land on the first GetInstance call rather than on a later lookup. Each
    /// scope comes from its own resource id. Changing an id changes which text is parsed, and
    /// Parse's response to that text decides whether the whole map builds.
    /// </summary>
    private static ScriptTagMap CreateMap()
    {
        // Fills a fresh private instance that only the Lazy factory returns, so no caller can see
        // the map partly built.
        var dict = new ScriptTagMap();

        // Add throws ArgumentException on a duplicate key, so each ScriptCode may appear only once
        // in this list. Giving a script a second scope means extending its array, not adding
        // another Add line for the same key. A duplicate would make the build fail, and that
        // failure is cached by the Lazy.
        dict.Add(ScriptCode.Unknown, new[]{ MatchScope.Parse(StringResources.GetString(1104340118)) });
        // Common and Inherited, like Unknown, are ordinary keys here. Nothing in this method
        // treats them differently from named scripts.
        dict.Add(ScriptCode.Common, new[]{ MatchScope.Parse(StringResources.GetString(1104340123)) });
        dict.Add(ScriptCode.Inherited, new[]{ MatchScope.Parse(StringResources.GetString(1104340108)) });
        // From here on each named script gets its own entry. The order of Add calls has no effect
        // on lookups, and callers should not depend on Dictionary enumeration order.
        dict.Add(ScriptCode.Adlam, new[]{ MatchScope.Parse(StringResources.GetString(1104340145)) });
        dict.Add(ScriptCode.CaucasianAlbanian, new[]{ MatchScope.Parse(StringResources.GetString(1104340154)) });
        dict.Add(ScriptCode.Ahom, new[]{ MatchScope.Parse(StringResources.GetString(1104340143)) });
        dict.Add(ScriptCode.Arabic, new[]{ MatchScope.Parse(StringResources.GetString(1104340176)) });
        dict.Add(ScriptCode.ImperialAramaic, new[]{ MatchScope.Parse(StringResources.GetString(1104340165)) });
        dict.Add(ScriptCode.Armenian, new[]{ MatchScope.Parse(StringResources.GetString(1104340174)) });
        dict.Add(ScriptCode.Avestan, new[]{ MatchScope.Parse(StringResources.GetString(1104340211)) });
        dict.Add(ScriptCode.Balinese, new[]{ MatchScope.Parse(StringResources.GetString(1104340196)) });
        dict.Add(ScriptCode.Bamum, new[]{ MatchScope.Parse(StringResources.GetString(1104340201)) });
        dict.Add(ScriptCode.BassaVah, new[]{ MatchScope.Parse(StringResources.GetString(1104339986)) });
        dict.Add(ScriptCode.Batak, new[]{ MatchScope.Parse(StringResources.GetString(1104339975)) });
        // Bengali is the first entry whose array holds two scopes. The two Parse calls run left to
        // right and the array keeps that order, so index 0 is the first resource string and index
        // 1 the second.
        dict.Add(ScriptCode.Bengali, new[]{ MatchScope.Parse(StringResources.GetString(1104339976)), MatchScope.Parse(StringResources.GetString(1104340029)) });
        dict.Add(ScriptCode.Bhaiksuki, new[]{ MatchScope.Parse(StringResources.GetString(1104340006)) });
        dict.Add(ScriptCode.Bopomofo, new[]{ MatchScope.Parse(StringResources.GetString(1104340011)) });
        dict.Add(ScriptCode.Brahmi, new[]{ MatchScope.Parse(StringResources.GetString(1104340060)) });
        dict.Add(ScriptCode.Braille, new[]{ MatchScope.Parse(StringResources.GetString(1104340033)) });
        dict.Add(ScriptCode.Buginese, new[]{ MatchScope.Parse(StringResources.GetString(1104340042)) });
        dict.Add(ScriptCode.Buhid, new[]{ MatchScope.Parse(StringResources.GetString(1104340095)) });
        dict.Add(ScriptCode.Chakma, new[]{ MatchScope.Parse(StringResources.GetString(1104340064)) });
        dict.Add(ScriptCode.CanadianAboriginal, new[]{ MatchScope.Parse(StringResources.GetString(1104340373)) });
        dict.Add(ScriptCode.Carian, new[]{ MatchScope.Parse(StringResources.GetString(1104340382)) });
        dict.Add(ScriptCode.Cham, new[]{ MatchScope.Parse(StringResources.GetString(1104340355)) });
        dict.Add(ScriptCode.Cherokee, new[]{ MatchScope.Parse(StringResources.GetString(1104340404)) });
        dict.Add(ScriptCode.Chorasmian, new[]{ MatchScope.Parse(StringResources.GetString(1104340409)) });
        dict.Add(ScriptCode.Coptic, new[]{ MatchScope.Parse(StringResources.GetString(1104340386)) });
        dict.Add(ScriptCode.CyproMinoan, new[]{ MatchScope.Parse(StringResources.GetString(1104340439)) });
        dict.Add(ScriptCode.Cypriot, new[]{ MatchScope.Parse(StringResources.GetString(1104340440)) });
        dict.Add(ScriptCode.Cyrillic, new[]{ MatchScope.Parse(StringResources.GetString(1104340429)) });
        // Devanagari also has two scopes. Code that reads only element 0 of a value sees just the
        // first of them.
        dict.Add(ScriptCode.Devanagari, new[]{ MatchScope.Parse(StringResources.GetString(1104340470)), MatchScope.Parse(StringResources.GetString(1104340475)) });
        dict.Add(ScriptCode.DivesAkuru, new[]{ MatchScope.Parse(StringResources.GetString(1104340460)) });
        dict.Add(ScriptCode.Dogra, new[]{ MatchScope.Parse(StringResources.GetString(1104340241)) });
        dict.Add(ScriptCode.Deseret, new[]{ MatchScope.Parse(StringResources.GetString(1104340250)) });
        dict.Add(ScriptCode.Duployan, new[]{ MatchScope.Parse(StringResources.GetString(1104340239)) });
        dict.Add(ScriptCode.EgyptianHieroglyphs, new[]{ MatchScope.Parse(StringResources.GetString(1104340272)) });
        dict.Add(ScriptCode.Elbasan, new[]{ MatchScope.Parse(StringResources.GetString(1104340261)) });
        dict.Add(ScriptCode.Elymaic, new[]{ MatchScope.Parse(StringResources.GetString(1104340270)) });
        dict.Add(ScriptCode.Ethiopic, new[]{ MatchScope.Parse(StringResources.GetString(1104340307)) });
        dict.Add(ScriptCode.Georgian, new[]{ MatchScope.Parse(StringResources.GetString(1104340292)) });
        dict.Add(ScriptCode.Glagolitic, new[]{ MatchScope.Parse(StringResources.GetString(1104340297)) });
        dict.Add(ScriptCode.GunjalaGondi, new[]{ MatchScope.Parse(StringResources.GetString(1104340338)) });
        dict.Add(ScriptCode.MasaramGondi, new[]{ MatchScope.Parse(StringResources.GetString(1104340327)) });
        dict.Add(ScriptCode.Gothic, new[]{ MatchScope.Parse(StringResources.GetString(1104340328)) });
        dict.Add(ScriptCode.Grantha, new[]{ MatchScope.Parse(StringResources.GetString(1104339613)) });
        dict.Add(ScriptCode.Greek, new[]{ MatchScope.Parse(StringResources.GetString(1104339590)) });
        // Gujarati, and Gurmukhi on the next line, carry two scopes each, in the same
        // first-then-second layout as Bengali.
        dict.Add(ScriptCode.Gujarati, new[]{ MatchScope.Parse(StringResources.GetString(1104339595)), MatchScope.Parse(StringResources.GetString(1104339644)) });
        dict.Add(ScriptCode.Gurmukhi, new[]{ MatchScope.Parse(StringResources.GetString(1104339617)), MatchScope.Parse(StringResources.GetString(1104339626)) });
        dict.Add(ScriptCode.Hangul, new[]{ MatchScope.Parse(StringResources.GetString(1104339679)) });
        // Han, Hiragana, Katakana and KatakanaOrHiragana are separate keys with separate scopes. A
        // lookup for one never falls back to another.
        dict.Add(ScriptCode.Han, new[]{ MatchScope.Parse(StringResources.GetString(1104339648)) });
        dict.Add(ScriptCode.Hanunoo, new[]{ MatchScope.Parse(StringResources.GetString(1104339701)) });
        dict.Add(ScriptCode.Hatran, new[]{ MatchScope.Parse(StringResources.GetString(1104339710)) });
        dict.Add(ScriptCode.Hebrew, new[]{ MatchScope.Parse(StringResources.GetString(1104339683)) });
        dict.Add(ScriptCode.Hiragana, new[]{ MatchScope.Parse(StringResources.GetString(1104339476)) });
        dict.Add(ScriptCode.AnatolianHieroglyphs, new[]{ MatchScope.Parse(StringResources.GetString(1104339481)) });
        dict.Add(ScriptCode.PahawhHmong, new[]{ MatchScope.Parse(StringResources.GetString(1104339458)) });
        dict.Add(ScriptCode.NyiakengPuachueHmong, new[]{ MatchScope.Parse(StringResources.GetString(1104339511)) });
        // KatakanaOrHiragana is its own key, distinct from both Katakana and Hiragana, and has a
        // single scope.
        dict.Add(ScriptCode.KatakanaOrHiragana, new[]{ MatchScope.Parse(StringResources.GetString(1104339512)) });
        dict.Add(ScriptCode.OldHungarian, new[]{ MatchScope.Parse(StringResources.GetString(1104339501)) });
        dict.Add(ScriptCode.OldItalic, new[]{ MatchScope.Parse(StringResources.GetString(1104339542)) });
        dict.Add(ScriptCode.Javanese, new[]{ MatchScope.Parse(StringResources.GetString(1104339547)) });
        dict.Add(ScriptCode.KayahLi, new[]{ MatchScope.Parse(StringResources.GetString(1104339532)) });
        dict.Add(ScriptCode.Katakana, new[]{ MatchScope.Parse(StringResources.GetString(1104339569)) });
        dict.Add(ScriptCode.Kharoshthi, new[]{ MatchScope.Parse(StringResources.GetString(1104339578)) });
        dict.Add(ScriptCode.Khmer, new[]{ MatchScope.Parse(StringResources.GetString(1104339567)) });
        dict.Add(ScriptCode.Khojki, new[]{ MatchScope.Parse(StringResources.GetString(1104339856)) });
        dict.Add(ScriptCode.KhitanSmallScript, new[]{ MatchScope.Parse(StringResources.GetString(1104339845)) });
        // Kannada is another two-scope entry. Callers that walk the array should handle every
        // element rather than assume a length of one.
        dict.Add(ScriptCode.Kannada, new[]{ MatchScope.Parse(StringResources.GetString(1104339854)), MatchScope.Parse(StringResources.GetString(1104339891)) });
        dict.Add(ScriptCode.Kaithi, new[]{ MatchScope.Parse(StringResources.GetString(1104339876)) });
        dict.Add(ScriptCode.TaiTham, new[]{ MatchScope.Parse(StringResources.GetString(1104339881)) });
        dict.Add(ScriptCode.Lao, new[]{ MatchScope.Parse(StringResources.GetString(1104339922)) });
        // Latin has a single scope, so its array length is 1, like most entries.
        dict.Add(ScriptCode.Latin, new[]{ MatchScope.Parse(StringResources.GetString(1104339911)) });
        dict.Add(ScriptCode.Lepcha, new[]{ MatchScope.Parse(StringResources.GetString(1104339912)) });
        dict.Add(ScriptCode.Limbu, new[]{ MatchScope.Parse(StringResources.GetString(1104339965)) });
        dict.Add(ScriptCode.LinearA, new[]{ MatchScope.Parse(StringResources.GetString(1104339942)) });
        dict.Add(ScriptCode.LinearB, new[]{ MatchScope.Parse(StringResources.GetString(1104339947)) });
        dict.Add(ScriptCode.Lisu, new[]{ MatchScope.Parse(StringResources.GetString(1104339740)) });
        dict.Add(ScriptCode.Lycian, new[]{ MatchScope.Parse(StringResources.GetString(1104339713)) });
        dict.Add(ScriptCode.Lydian, new[]{ MatchScope.Parse(StringResources.GetString(1104339722)) });
        dict.Add(ScriptCode.Mahajani, new[]{ MatchScope.Parse(StringResources.GetString(1104339775)) });
        dict.Add(ScriptCode.Makasar, new[]{ MatchScope.Parse(StringResources.GetString(1104339744)) });
        dict.Add(ScriptCode.Mandaic, new[]{ MatchScope.Parse(StringResources.GetString(1104339797)) });
        dict.Add(ScriptCode.Manichaean, new[]{ MatchScope.Parse(StringResources.GetString(1104339806)) });
        dict.Add(ScriptCode.Marchen, new[]{ MatchScope.Parse(StringResources.GetString(1104339779)) });
        dict.Add(ScriptCode.Medefaidrin, new[]{ MatchScope.Parse(StringResources.GetString(1104339828)) });
        dict.Add(ScriptCode.MendeKikakui, new[]{ MatchScope.Parse(StringResources.GetString(1104339833)) });
        dict.Add(ScriptCode.MeroiticCursive, new[]{ MatchScope.Parse(StringResources.GetString(1104339810)) });
        dict.Add(ScriptCode.MeroiticHieroglyphs, new[]{ MatchScope.Parse(StringResources.GetString(1104339095)) });
        // Malayalam holds two scopes, with the first resource string at index 0.
        dict.Add(ScriptCode.Malayalam, new[]{ MatchScope.Parse(StringResources.GetString(1104339096)), MatchScope.Parse(StringResources.GetString(1104339085)) });
        dict.Add(ScriptCode.Modi, new[]{ MatchScope.Parse(StringResources.GetString(1104339126)) });
        dict.Add(ScriptCode.Mongolian, new[]{ MatchScope.Parse(StringResources.GetString(1104339131)) });
        dict.Add(ScriptCode.Mro, new[]{ MatchScope.Parse(StringResources.GetString(1104339116)) });
        dict.Add(ScriptCode.MeeteiMayek, new[]{ MatchScope.Parse(StringResources.GetString(1104339153)) });
        dict.Add(ScriptCode.Multani, new[]{ MatchScope.Parse(StringResources.GetString(1104339162)) });
        // Myanmar holds two scopes; the second is parsed from the second resource id in the array.
        dict.Add(ScriptCode.Myanmar, new[]{ MatchScope.Parse(StringResources.GetString(1104339151)), MatchScope.Parse(StringResources.GetString(1104339184)) });
        dict.Add(ScriptCode.Nandinagari, new[]{ MatchScope.Parse(StringResources.GetString(1104339173)) });
        dict.Add(ScriptCode.OldNorthArabian, new[]{ MatchScope.Parse(StringResources.GetString(1104339182)) });
        dict.Add(ScriptCode.Nabataean, new[]{ MatchScope.Parse(StringResources.GetString(1104338963)) });
        dict.Add(ScriptCode.Newa, new[]{ MatchScope.Parse(StringResources.GetString(1104338948)) });
        dict.Add(ScriptCode.Nko, new[]{ MatchScope.Parse(StringResources.GetString(1104338953)) });
        dict.Add(ScriptCode.Nushu, new[]{ MatchScope.Parse(StringResources.GetString(1104338994)) });
        dict.Add(ScriptCode.Ogham, new[]{ MatchScope.Parse(StringResources.GetString(1104338983)) });
        dict.Add(ScriptCode.OlChiki, new[]{ MatchScope.Parse(StringResources.GetString(1104338984)) });
        dict.Add(ScriptCode.OldTurkic, new[]{ MatchScope.Parse(StringResources.GetString(1104339037)) });
        // Oriya holds two scopes, in the same order as the calls.
        dict.Add(ScriptCode.Oriya, new[]{ MatchScope.Parse(StringResources.GetString(1104339014)), MatchScope.Parse(StringResources.GetString(1104339019)) });
        dict.Add(ScriptCode.Osage, new[]{ MatchScope.Parse(StringResources.GetString(1104339068)) });
        dict.Add(ScriptCode.Osmanya, new[]{ MatchScope.Parse(StringResources.GetString(1104339041)) });
        dict.Add(ScriptCode.OldUyghur, new[]{ MatchScope.Parse(StringResources.GetString(1104339050)) });
        dict.Add(ScriptCode.Palmyrene, new[]{ MatchScope.Parse(StringResources.GetString(1104339359)) });
        dict.Add(ScriptCode.PauCinHau, new[]{ MatchScope.Parse(StringResources.GetString(1104339328)) });
        dict.Add(ScriptCode.OldPermic, new[]{ MatchScope.Parse(StringResources.GetString(1104339381)) });
        dict.Add(ScriptCode.PhagsPa, new[]{ MatchScope.Parse(StringResources.GetString(1104339390)) });
        dict.Add(ScriptCode.InscriptionalPahlavi, new[]{ MatchScope.Parse(StringResources.GetString(1104339363)) });
        dict.Add(ScriptCode.PsalterPahlavi, new[]{ MatchScope.Parse(StringResources.GetString(1104339412)) });
        dict.Add(ScriptCode.Phoenician, new[]{ MatchScope.Parse(StringResources.GetString(1104339417)) });
        // Each entry builds its own array with its own Parse calls, so no two keys share a
        // MatchScope array or instance created here.
        dict.Add(ScriptCode.Miao, new[]{ MatchScope.Parse(StringResources.GetString(1104339394)) });
        dict.Add(ScriptCode.InscriptionalParthian, new[]{ MatchScope.Parse(StringResources.GetString(1104339447)) });
        dict.Add(ScriptCode.Rejang, new[]{ MatchScope.Parse(StringResources.GetString(1104339448)) });
        dict.Add(ScriptCode.HanifiRohingya, new[]{ MatchScope.Parse(StringResources.GetString(1104339437)) });
        dict.Add(ScriptCode.Runic, new[]{ MatchScope.Parse(StringResources.GetString(1104339222)) });
        dict.Add(ScriptCode.Samaritan, new[]{ MatchScope.Parse(StringResources.GetString(1104339227)) });
        dict.Add(ScriptCode.OldSouthArabian, new[]{ MatchScope.Parse(StringResources.GetString(1104339212)) });
        dict.Add(ScriptCode.Saurashtra, new[]{ MatchScope.Parse(StringResources.GetString(1104339249)) });
        dict.Add(ScriptCode.SignWriting, new[]{ MatchScope.Parse(StringResources.GetString(1104339258)) });
        dict.Add(ScriptCode.Shavian, new[]{ MatchScope.Parse(StringResources.GetString(1104339247)) });
        dict.Add(ScriptCode.Sharada, new[]{ MatchScope.Parse(StringResources.GetString(1104339280)) });
        dict.Add(ScriptCode.Siddham, new[]{ MatchScope.Parse(StringResources.GetString(1104339269)) });
        dict.Add(ScriptCode.Khudawadi, new[]{ MatchScope.Parse(StringResources.GetString(1104339278)) });
        dict.Add(ScriptCode.Sinhala, new[]{ MatchScope.Parse(StringResources.GetString(1104339315)) });
        dict.Add(ScriptCode.Sogdian, new[]{ MatchScope.Parse(StringResources.GetString(1104339300)) });
        dict.Add(ScriptCode.OldSogdian, new[]{ MatchScope.Parse(StringResources.GetString(1104339305)) });
        dict.Add(ScriptCode.SoraSompeng, new[]{ MatchScope.Parse(StringResources.GetString(1104346770)) });
        dict.Add(ScriptCode.Soyombo, new[]{ MatchScope.Parse(StringResources.GetString(1104346759)) });
        dict.Add(ScriptCode.Sundanese, new[]{ MatchScope.Parse(StringResources.GetString(1104346760)) });
        dict.Add(ScriptCode.SylotiNagri, new[]{ MatchScope.Parse(StringResources.GetString(1104346813)) });
        dict.Add(ScriptCode.Syriac, new[]{ MatchScope.Parse(StringResources.GetString(1104346790)) });
        dict.Add(ScriptCode.Tagbanwa, new[]{ MatchScope.Parse(StringResources.GetString(1104346795)) });
        dict.Add(ScriptCode.Takri, new[]{ MatchScope.Parse(StringResources.GetString(1104346844)) });
        dict.Add(ScriptCode.TaiLe, new[]{ MatchScope.Parse(StringResources.GetString(1104346817)) });
        dict.Add(ScriptCode.NewTaiLue, new[]{ MatchScope.Parse(StringResources.GetString(1104346826)) });
        // Tamil holds two scopes, in call order like the others.
        dict.Add(ScriptCode.Tamil, new[]{ MatchScope.Parse(StringResources.GetString(1104346879)), MatchScope.Parse(StringResources.GetString(1104346848)) });
        dict.Add(ScriptCode.Tangut, new[]{ MatchScope.Parse(StringResources.GetString(1104346645)) });
        dict.Add(ScriptCode.TaiViet, new[]{ MatchScope.Parse(StringResources.GetString(1104346654)) });
        // Telugu is the last two-scope entry. Every entry after it has a single scope.
        dict.Add(ScriptCode.Telugu, new[]{ MatchScope.Parse(StringResources.GetString(1104346627)), MatchScope.Parse(StringResources.GetString(1104346676)) });
        dict.Add(ScriptCode.Tifinagh, new[]{ MatchScope.Parse(StringResources.GetString(1104346681)) });
        dict.Add(ScriptCode.Tagalog, new[]{ MatchScope.Parse(StringResources.GetString(1104346658)) });
        dict.Add(ScriptCode.Thaana, new[]{ MatchScope.Parse(StringResources.GetString(1104346711)) });
        dict.Add(ScriptCode.Thai, new[]{ MatchScope.Parse(StringResources.GetString(1104346712)) });
        dict.Add(ScriptCode.Tibetan, new[]{ MatchScope.Parse(StringResources.GetString(1104346701)) });
        dict.Add(ScriptCode.Tirhuta, new[]{ MatchScope.Parse(StringResources.GetString(1104346742)) });
        dict.Add(ScriptCode.Tangsa, new[]{ MatchScope.Parse(StringResources.GetString(1104346747)) });
        dict.Add(ScriptCode.Toto, new[]{ MatchScope.Parse(StringResources.GetString(1104346732)) });
        dict.Add(ScriptCode.Ugaritic, new[]{ MatchScope.Parse(StringResources.GetString(1104347025)) });
        dict.Add(ScriptCode.Vai, new[]{ MatchScope.Parse(StringResources.GetString(1104347034)) });
        dict.Add(ScriptCode.Vithkuqi, new[]{ MatchScope.Parse(StringResources.GetString(1104347023)) });
        dict.Add(ScriptCode.WarangCiti, new[]{ MatchScope.Parse(StringResources.GetString(1104347056)) });
        dict.Add(ScriptCode.Wancho, new[]{ MatchScope.Parse(StringResources.GetString(1104347045)) });
        dict.Add(ScriptCode.OldPersian, new[]{ MatchScope.Parse(StringResources.GetString(1104347054)) });
        dict.Add(ScriptCode.Cuneiform, new[]{ MatchScope.Parse(StringResources.GetString(1104347091)) });
        dict.Add(ScriptCode.Yezidi, new[]{ MatchScope.Parse(StringResources.GetString(1104347076)) });
        dict.Add(ScriptCode.Yi, new[]{ MatchScope.Parse(StringResources.GetString(1104347081)) });
        // ZanabazarSquare is the last key added. Any ScriptCode value not named in this method has
        // no entry in the map.
        dict.Add(ScriptCode.ZanabazarSquare, new[]{ MatchScope.Parse(StringResources.GetString(1104347122)) });

        // Handed back to the Lazy factory, which stores it as the single shared instance.
        return dict;
    }
}
#nullable restore
