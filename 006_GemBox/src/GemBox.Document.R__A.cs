/*
 * Defines two unrelated internal types. ValueDescriptor2 is a KeyedBase entry whose type name,
 * kind and description are fixed resource strings, whose label is a fixed prefix plus its index,
 * and whose value is a plain string that callers can overwrite. ScriptCodeMap is a dictionary from
 * LayoutOwner to arrays of CaptureSet tags. Build fills it in one pass the first time GetInstance
 * is read, and every caller then shares that one instance. The nested InstanceHolder only supplies
 * the factory method that the lazy field calls.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using System.Diagnostics;

using System.Text;
using System.Diagnostics.CodeAnalysis;

/// <summary>
/// A KeyedBase entry whose only per-instance state is the string value. Node and index go straight
/// to the base class.
/// </summary>
internal sealed class ValueDescriptor2 : KeyedBase
{
	/// <summary>
	/// Starts as a fixed resource string, so GetValue returns that default until SetValue is
	/// called.
	/// </summary>
	private string currentValue = ResourceStrings.GetString(-1865392558);
	internal ValueDescriptor2(PackageNode node, int index) : base(node, index) {
	}
	[System.Runtime.CompilerServices.SpecialName]
	public override string GetTypeName() {
		return ResourceStrings.GetString(-1865388722);
	}
	/// <summary>
	/// Returns true for every instance, whatever its node or index.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal override bool IsVisible() {
		return true;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public override string GetKind() {
		return ResourceStrings.GetString(-1865392573);
	}
	/// <summary>
	/// Appends the base class's GetIndex() to a fixed prefix using int.ToString with the current
	/// culture. For index 3 the label is the prefix followed by "3".
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public override string GetLabel() {
		return ResourceStrings.GetString(-1865392386) + GetIndex().ToString();
	}
	[System.Runtime.CompilerServices.SpecialName]
	public override string GetValue() {
		return currentValue;
	}
	/// <summary>
	/// Stores the new value as given, with no check. A null is kept, and GetValue then returns
	/// null.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public override void SetValue(string newValue) {
		currentValue = newValue;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public override string GetDescription() {
		return ResourceStrings.GetString(-1865392403);
	}
}

/// <summary>
/// Maps each listed LayoutOwner to the CaptureSet tags built from resource strings. The constructor
/// is private, so the only instance is the one Build creates through the lazy field.
/// </summary>
internal sealed class ScriptCodeMap : Dictionary<LayoutOwner, CaptureSet[]>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly Lazy<ScriptCodeMap> lazyInstance = new Lazy<ScriptCodeMap>(InstanceHolder.Instance.CreateInstance);
	private ScriptCodeMap() {
	}
	/// <summary>
	/// The first call triggers Build, and every later call returns the same dictionary object.
	/// Entries added to or removed from it are therefore seen by all callers.
	/// </summary>
	public static ScriptCodeMap GetInstance() {
		return lazyInstance.Value;
	}
	/// <summary>
	/// Adds one entry per owner. Dictionary.Add throws ArgumentException on a repeated key, so each
	/// owner may appear only once here. Most arrays hold a single CaptureSet, but ten owners get
	/// two tags in the order written. An owner left out of this list throws KeyNotFoundException
	/// through the indexer and returns false from TryGetValue.
	/// </summary>
	private static ScriptCodeMap Build() {
		var map = new ScriptCodeMap();
		// Unknown, Common and Inherited get entries like any other owner, so lookups for them
		// succeed and return one tag each.
		map.Add(LayoutOwner.Unknown, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865262112)) });
		map.Add(LayoutOwner.Common, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865262123)) });
		map.Add(LayoutOwner.Inherited, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865262118)) });
		map.Add(LayoutOwner.Adlam, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865262129)) });
		map.Add(LayoutOwner.CaucasianAlbanian, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865262540)) });
		map.Add(LayoutOwner.Ahom, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865262535)) });
		map.Add(LayoutOwner.Arabic, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865262546)) });
		map.Add(LayoutOwner.ImperialAramaic, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865262573)) });
		map.Add(LayoutOwner.Armenian, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865262568)) });
		map.Add(LayoutOwner.Avestan, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865262579)) });
		map.Add(LayoutOwner.Balinese, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865262478)) });
		map.Add(LayoutOwner.Bamum, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865262489)) });
		map.Add(LayoutOwner.BassaVah, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865262484)) });
		map.Add(LayoutOwner.Batak, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865262511)) });
		// One of the ten owners with two tags. Code reading the array by position sees them in the
		// order listed here.
		map.Add(LayoutOwner.Bengali, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865262522)), CaptureSet.FromTag(ResourceStrings.GetString(-1865262517)) });
		map.Add(LayoutOwner.Bhaiksuki, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865262416)) });
		map.Add(LayoutOwner.Bopomofo, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865262427)) });
		map.Add(LayoutOwner.Brahmi, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865262422)) });
		map.Add(LayoutOwner.Braille, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865262433)) });
		map.Add(LayoutOwner.Buginese, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865262460)) });
		map.Add(LayoutOwner.Buhid, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865262455)) });
		map.Add(LayoutOwner.Chakma, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865262338)) });
		map.Add(LayoutOwner.CanadianAboriginal, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865262365)) });
		map.Add(LayoutOwner.Carian, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865262360)) });
		map.Add(LayoutOwner.Cham, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865262371)) });
		map.Add(LayoutOwner.Cherokee, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865262398)) });
		map.Add(LayoutOwner.Chorasmian, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865262793)) });
		map.Add(LayoutOwner.Coptic, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865262788)) });
		map.Add(LayoutOwner.CyproMinoan, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865262815)) });
		map.Add(LayoutOwner.Cypriot, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865262826)) });
		map.Add(LayoutOwner.Cyrillic, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865262821)) });
		// Also holds two tags, and their order in the array is the order written here.
		map.Add(LayoutOwner.Devanagari, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865262848)), CaptureSet.FromTag(ResourceStrings.GetString(-1865262731)) });
		map.Add(LayoutOwner.DivesAkuru, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865262726)) });
		map.Add(LayoutOwner.Dogra, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865262737)) });
		map.Add(LayoutOwner.Deseret, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865262764)) });
		map.Add(LayoutOwner.Duployan, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865262759)) });
		map.Add(LayoutOwner.EgyptianHieroglyphs, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865262770)) });
		map.Add(LayoutOwner.Elbasan, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865262669)) });
		map.Add(LayoutOwner.Elymaic, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865262664)) });
		map.Add(LayoutOwner.Ethiopic, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865262675)) });
		map.Add(LayoutOwner.Georgian, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865262702)) });
		map.Add(LayoutOwner.Glagolitic, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865262713)) });
		map.Add(LayoutOwner.GunjalaGondi, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865262708)) });
		map.Add(LayoutOwner.MasaramGondi, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865262607)) });
		map.Add(LayoutOwner.Gothic, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865262618)) });
		map.Add(LayoutOwner.Grantha, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865262613)) });
		map.Add(LayoutOwner.Greek, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865262640)) });
		// Gujarati and Gurmukhi on the next line each carry two tags.
		map.Add(LayoutOwner.Gujarati, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865262651)), CaptureSet.FromTag(ResourceStrings.GetString(-1865262646)) });
		map.Add(LayoutOwner.Gurmukhi, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865263041)), CaptureSet.FromTag(ResourceStrings.GetString(-1865263068)) });
		map.Add(LayoutOwner.Hangul, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865263063)) });
		map.Add(LayoutOwner.Han, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865263074)) });
		map.Add(LayoutOwner.Hanunoo, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865263101)) });
		map.Add(LayoutOwner.Hatran, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865263096)) });
		map.Add(LayoutOwner.Hebrew, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865262979)) });
		map.Add(LayoutOwner.Hiragana, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865263006)) });
		map.Add(LayoutOwner.AnatolianHieroglyphs, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865263017)) });
		map.Add(LayoutOwner.PahawhHmong, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865263012)) });
		map.Add(LayoutOwner.NyiakengPuachueHmong, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865263039)) });
		// KatakanaOrHiragana is a separate key from Katakana and Hiragana. Each of the three has
		// its own tag, so a lookup for one never falls back to the others.
		map.Add(LayoutOwner.KatakanaOrHiragana, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865262922)) });
		map.Add(LayoutOwner.OldHungarian, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865262917)) });
		map.Add(LayoutOwner.OldItalic, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865262944)) });
		map.Add(LayoutOwner.Javanese, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865262955)) });
		map.Add(LayoutOwner.KayahLi, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865262950)) });
		map.Add(LayoutOwner.Katakana, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865262961)) });
		map.Add(LayoutOwner.Kharoshthi, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865262860)) });
		map.Add(LayoutOwner.Khmer, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865262855)) });
		map.Add(LayoutOwner.Khojki, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865262866)) });
		map.Add(LayoutOwner.KhitanSmallScript, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865262893)) });
		// Kannada carries two tags. Array order matches the order written.
		map.Add(LayoutOwner.Kannada, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865262888)), CaptureSet.FromTag(ResourceStrings.GetString(-1865262899)) });
		map.Add(LayoutOwner.Kaithi, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261262)) });
		map.Add(LayoutOwner.TaiTham, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261273)) });
		map.Add(LayoutOwner.Lao, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261268)) });
		map.Add(LayoutOwner.Latin, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261295)) });
		map.Add(LayoutOwner.Lepcha, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261306)) });
		map.Add(LayoutOwner.Limbu, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261301)) });
		map.Add(LayoutOwner.LinearA, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261200)) });
		map.Add(LayoutOwner.LinearB, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261211)) });
		map.Add(LayoutOwner.Lisu, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261206)) });
		map.Add(LayoutOwner.Lycian, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261217)) });
		map.Add(LayoutOwner.Lydian, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261244)) });
		map.Add(LayoutOwner.Mahajani, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261239)) });
		map.Add(LayoutOwner.Makasar, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261122)) });
		map.Add(LayoutOwner.Mandaic, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261149)) });
		map.Add(LayoutOwner.Manichaean, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261144)) });
		map.Add(LayoutOwner.Marchen, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261155)) });
		map.Add(LayoutOwner.Medefaidrin, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261182)) });
		map.Add(LayoutOwner.MendeKikakui, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261065)) });
		map.Add(LayoutOwner.MeroiticCursive, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261060)) });
		map.Add(LayoutOwner.MeroiticHieroglyphs, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261087)) });
		// Malayalam carries two tags in the order shown.
		map.Add(LayoutOwner.Malayalam, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261098)), CaptureSet.FromTag(ResourceStrings.GetString(-1865261093)) });
		map.Add(LayoutOwner.Modi, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261120)) });
		map.Add(LayoutOwner.Mongolian, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261515)) });
		map.Add(LayoutOwner.Mro, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261510)) });
		map.Add(LayoutOwner.MeeteiMayek, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261521)) });
		map.Add(LayoutOwner.Multani, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261548)) });
		// Myanmar carries two tags in the order shown.
		map.Add(LayoutOwner.Myanmar, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261543)), CaptureSet.FromTag(ResourceStrings.GetString(-1865261554)) });
		map.Add(LayoutOwner.Nandinagari, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261453)) });
		map.Add(LayoutOwner.OldNorthArabian, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261448)) });
		map.Add(LayoutOwner.Nabataean, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261459)) });
		map.Add(LayoutOwner.Newa, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261486)) });
		map.Add(LayoutOwner.Nko, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261497)) });
		map.Add(LayoutOwner.Nushu, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261492)) });
		map.Add(LayoutOwner.Ogham, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261391)) });
		map.Add(LayoutOwner.OlChiki, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261402)) });
		map.Add(LayoutOwner.OldTurkic, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261397)) });
		// Oriya carries two tags in the order shown.
		map.Add(LayoutOwner.Oriya, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261424)), CaptureSet.FromTag(ResourceStrings.GetString(-1865261435)) });
		map.Add(LayoutOwner.Osage, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261430)) });
		map.Add(LayoutOwner.Osmanya, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261313)) });
		map.Add(LayoutOwner.OldUyghur, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261340)) });
		map.Add(LayoutOwner.Palmyrene, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261335)) });
		map.Add(LayoutOwner.PauCinHau, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261346)) });
		map.Add(LayoutOwner.OldPermic, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261373)) });
		map.Add(LayoutOwner.PhagsPa, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261368)) });
		map.Add(LayoutOwner.InscriptionalPahlavi, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261763)) });
		map.Add(LayoutOwner.PsalterPahlavi, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261790)) });
		map.Add(LayoutOwner.Phoenician, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261801)) });
		map.Add(LayoutOwner.Miao, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261796)) });
		map.Add(LayoutOwner.InscriptionalParthian, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261823)) });
		map.Add(LayoutOwner.Rejang, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261706)) });
		map.Add(LayoutOwner.HanifiRohingya, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261701)) });
		map.Add(LayoutOwner.Runic, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261728)) });
		map.Add(LayoutOwner.Samaritan, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261739)) });
		map.Add(LayoutOwner.OldSouthArabian, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261734)) });
		map.Add(LayoutOwner.Saurashtra, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261745)) });
		map.Add(LayoutOwner.SignWriting, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261644)) });
		map.Add(LayoutOwner.Shavian, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261639)) });
		map.Add(LayoutOwner.Sharada, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261650)) });
		map.Add(LayoutOwner.Siddham, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261677)) });
		map.Add(LayoutOwner.Khudawadi, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261672)) });
		map.Add(LayoutOwner.Sinhala, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261683)) });
		map.Add(LayoutOwner.Sogdian, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261582)) });
		map.Add(LayoutOwner.OldSogdian, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261593)) });
		map.Add(LayoutOwner.SoraSompeng, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261588)) });
		map.Add(LayoutOwner.Soyombo, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261615)) });
		map.Add(LayoutOwner.Sundanese, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261626)) });
		map.Add(LayoutOwner.SylotiNagri, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261621)) });
		map.Add(LayoutOwner.Syriac, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865262032)) });
		map.Add(LayoutOwner.Tagbanwa, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865262043)) });
		map.Add(LayoutOwner.Takri, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865262038)) });
		map.Add(LayoutOwner.TaiLe, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865262049)) });
		map.Add(LayoutOwner.NewTaiLue, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865262076)) });
		// Tamil carries two tags, and Telugu further down does too.
		map.Add(LayoutOwner.Tamil, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865262071)), CaptureSet.FromTag(ResourceStrings.GetString(-1865261954)) });
		map.Add(LayoutOwner.Tangut, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261981)) });
		map.Add(LayoutOwner.TaiViet, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261976)) });
		map.Add(LayoutOwner.Telugu, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261987)), CaptureSet.FromTag(ResourceStrings.GetString(-1865262014)) });
		map.Add(LayoutOwner.Tifinagh, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261897)) });
		map.Add(LayoutOwner.Tagalog, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261892)) });
		map.Add(LayoutOwner.Thaana, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261919)) });
		map.Add(LayoutOwner.Thai, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261930)) });
		map.Add(LayoutOwner.Tibetan, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261925)) });
		map.Add(LayoutOwner.Tirhuta, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261952)) });
		map.Add(LayoutOwner.Tangsa, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261835)) });
		map.Add(LayoutOwner.Toto, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261830)) });
		map.Add(LayoutOwner.Ugaritic, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261841)) });
		map.Add(LayoutOwner.Vai, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261868)) });
		map.Add(LayoutOwner.Vithkuqi, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261863)) });
		map.Add(LayoutOwner.WarangCiti, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865261874)) });
		map.Add(LayoutOwner.Wancho, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865264333)) });
		map.Add(LayoutOwner.OldPersian, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865264328)) });
		map.Add(LayoutOwner.Cuneiform, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865264339)) });
		map.Add(LayoutOwner.Yezidi, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865264366)) });
		map.Add(LayoutOwner.Yi, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865264377)) });
		map.Add(LayoutOwner.ZanabazarSquare, new CaptureSet[] { CaptureSet.FromTag(ResourceStrings.GetString(-1865264372)) });
		// Returns a fully filled map, because Build runs to completion before Lazy publishes its
		// result.
		return map;
	}
	/// <summary>
	/// A stateless holder whose single static instance provides the CreateInstance method used as
	/// the Lazy factory.
	/// </summary>
	[Serializable]
	private sealed class InstanceHolder
	{
		public static readonly InstanceHolder Instance = new InstanceHolder();
		/// <summary>
		/// Forwards to the private Build so the factory can reach it from the nested class.
		/// </summary>
		internal ScriptCodeMap CreateInstance() {
			return ScriptCodeMap.Build();
		}
	}
}
