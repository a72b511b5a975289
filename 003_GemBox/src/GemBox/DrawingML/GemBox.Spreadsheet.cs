/*
 * Defines a closed set of named colors as an int-backed enum whose members carry only attribute
 * data and no executable code. Each member has one or more XEnum string tokens and one
 * ColorDescription holding a display label, a 32-bit unsigned color number and a ColorKind. The
 * members fall into contiguous blocks by kind: three RgbHex entries at 0 to 2, 138 Preset entries
 * at 3 to 140, 17 Scheme entries at 141 to 157, and 30 System entries at 158 to 187. Only the
 * System entries also set a SystemName. Several tokens can lead to one member, and several members
 * share a color number, so neither a member's token nor its number identifies it uniquely.
 */
namespace GemBox.DrawingML {
	/// <summary>
	/// The underlying type is stated as int, and every member has an explicit value running from 0
	/// to 187 with no gaps. Any integer holding one of these values keeps its meaning only while
	/// these numbers stay fixed. A new member therefore belongs at the end of its block, or else
	/// every later member must be renumbered. The attributes, not the member names, hold the
	/// tokens, labels, numbers and kinds.
	/// </summary>
	internal enum ColorDataName : int {
		/// <summary>
		/// None, Custom and Transparent are the only RgbHex entries and the only ones whose number
		/// is 0u. Because they share that number, the number cannot tell them apart, so code that
		/// needs to separate them has to compare the member itself.
		/// </summary>
		[GemBox.Xml.XEnum("none")][ColorDescription("Empty", 0u, ColorKind.RgbHex)] None = 0,
		/// <summary>
		/// Custom has the same 0u and RgbHex as None, so this declaration holds no actual color for
		/// it. Whatever color a Custom value stands for has to be kept outside this member.
		/// </summary>
		[GemBox.Xml.XEnum("custom")][ColorDescription("Custom", 0u, ColorKind.RgbHex)] Custom = 1,
		/// <summary>
		/// Transparent is set apart from None and Custom only by its member value and its token
		/// "transparent", since all three carry 0u and RgbHex.
		/// </summary>
		[GemBox.Xml.XEnum("transparent")][ColorDescription("Transparent", 0u, ColorKind.RgbHex)] Transparent = 2,
		/// <summary>
		/// Every member from here to YellowGreen (140) is ColorKind.Preset and is listed in
		/// alphabetical order of its label. Each preset number is at least 4278190080, which is
		/// FF000000 in hexadecimal, so the top byte of every preset number is FF. For example,
		/// White's 4294967295 is FFFFFFFF and Red's 4294901760 is FFFF0000.
		/// </summary>
		[GemBox.Xml.XEnum("aliceBlue")][ColorDescription("Alice Blue", 4293982463u, ColorKind.Preset)] AliceBlue = 3,
		[GemBox.Xml.XEnum("antiqueWhite")][ColorDescription("Antique White", 4294634455u, ColorKind.Preset)] AntiqueWhite = 4,
		/// <summary>
		/// Aqua carries two tokens, "aqua" and "cyan", so both spellings lead to this one member
		/// and there is no separate Cyan member. Going from the member back to a token has two
		/// candidates, and this declaration does not fix which one is chosen.
		/// </summary>
		[GemBox.Xml.XEnum("aqua"), GemBox.Xml.XEnum("cyan")][ColorDescription("Aqua", 4278255615u, ColorKind.Preset)] Aqua = 5,
		[GemBox.Xml.XEnum("aquamarine")][ColorDescription("Aquamarine", 4286578644u, ColorKind.Preset)] Aquamarine = 6,
		[GemBox.Xml.XEnum("azure")][ColorDescription("Azure", 4293984255u, ColorKind.Preset)] Azure = 7,
		[GemBox.Xml.XEnum("beige")][ColorDescription("Beige", 4294309340u, ColorKind.Preset)] Beige = 8,
		[GemBox.Xml.XEnum("bisque")][ColorDescription("Bisque", 4294960324u, ColorKind.Preset)] Bisque = 9,
		/// <summary>
		/// Black's number 4278190080 also appears on ThemeDark1, ThemeText1, SystemBackground,
		/// SystemButtonText, SystemCaptionText, SystemInfoText, SystemMenuText and
		/// SystemWindowText. A search by that number therefore matches nine members across three
		/// kinds, and only the member tells them apart.
		/// </summary>
		[GemBox.Xml.XEnum("black")][ColorDescription("Black", 4278190080u, ColorKind.Preset)] Black = 10,
		[GemBox.Xml.XEnum("blanchedAlmond")][ColorDescription("Blanched Almond", 4294962125u, ColorKind.Preset)] BlanchedAlmond = 11,
		[GemBox.Xml.XEnum("blue")][ColorDescription("Blue", 4278190335u, ColorKind.Preset)] Blue = 12,
		[GemBox.Xml.XEnum("blueViolet")][ColorDescription("Blue Violet", 4287245282u, ColorKind.Preset)] BlueViolet = 13,
		[GemBox.Xml.XEnum("brown")][ColorDescription("Brown", 4289014314u, ColorKind.Preset)] Brown = 14,
		[GemBox.Xml.XEnum("burlyWood")][ColorDescription("Burly Wood", 4292786311u, ColorKind.Preset)] BurlyWood = 15,
		[GemBox.Xml.XEnum("cadetBlue")][ColorDescription("Cadet Blue", 4284456608u, ColorKind.Preset)] CadetBlue = 16,
		[GemBox.Xml.XEnum("chartreuse")][ColorDescription("Chartreuse", 4286578432u, ColorKind.Preset)] Chartreuse = 17,
		[GemBox.Xml.XEnum("chocolate")][ColorDescription("Chocolate", 4291979550u, ColorKind.Preset)] Chocolate = 18,
		[GemBox.Xml.XEnum("coral")][ColorDescription("Coral", 4294934352u, ColorKind.Preset)] Coral = 19,
		[GemBox.Xml.XEnum("cornflowerBlue")][ColorDescription("Cornflower Blue", 4284782061u, ColorKind.Preset)] CornflowerBlue = 20,
		[GemBox.Xml.XEnum("cornsilk")][ColorDescription("Cornsilk", 4294965468u, ColorKind.Preset)] Cornsilk = 21,
		[GemBox.Xml.XEnum("crimson")][ColorDescription("Crimson", 4292613180u, ColorKind.Preset)] Crimson = 22,
		/// <summary>
		/// From DarkBlue (23) through DarkViolet (39), every member also accepts a short "dk" form
		/// of its token, such as "dkBlue" beside "darkBlue". DeepPink and the members after it have
		/// no such short form.
		/// </summary>
		[GemBox.Xml.XEnum("darkBlue"), GemBox.Xml.XEnum("dkBlue")][ColorDescription("Dark Blue", 4278190219u, ColorKind.Preset)] DarkBlue = 23,
		[GemBox.Xml.XEnum("darkCyan"), GemBox.Xml.XEnum("dkCyan")][ColorDescription("Dark Cyan", 4278225803u, ColorKind.Preset)] DarkCyan = 24,
		[GemBox.Xml.XEnum("darkGoldenrod"), GemBox.Xml.XEnum("dkGoldenrod")][ColorDescription("Dark Goldenrod", 4290283019u, ColorKind.Preset)] DarkGoldenrod = 25,
		/// <summary>
		/// DarkGray carries four tokens, covering both the Gray and Grey spellings and both the
		/// "dark" and "dk" prefixes (2 × 2 = 4). DarkSlateGray, LightGray and LightSlateGray follow
		/// the same pattern, while Gray, DimGray and SlateGray have only the two spellings.
		/// </summary>
		[GemBox.Xml.XEnum("darkGray"), GemBox.Xml.XEnum("darkGrey"), GemBox.Xml.XEnum("dkGray"), GemBox.Xml.XEnum("dkGrey")][ColorDescription("Dark Gray", 4289309097u, ColorKind.Preset)] DarkGray = 26,
		[GemBox.Xml.XEnum("darkGreen"), GemBox.Xml.XEnum("dkGreen")][ColorDescription("Dark Green", 4278215680u, ColorKind.Preset)] DarkGreen = 27,
		[GemBox.Xml.XEnum("darkKhaki"), GemBox.Xml.XEnum("dkKhaki")][ColorDescription("Dark Khaki", 4290623339u, ColorKind.Preset)] DarkKhaki = 28,
		[GemBox.Xml.XEnum("darkMagenta"), GemBox.Xml.XEnum("dkMagenta")][ColorDescription("Dark Magenta", 4287299723u, ColorKind.Preset)] DarkMagenta = 29,
		[GemBox.Xml.XEnum("darkOliveGreen"), GemBox.Xml.XEnum("dkOliveGreen")][ColorDescription("Dark Olive Green", 4283788079u, ColorKind.Preset)] DarkOliveGreen = 30,
		[GemBox.Xml.XEnum("darkOrange"), GemBox.Xml.XEnum("dkOrange")][ColorDescription("Dark Orange", 4294937600u, ColorKind.Preset)] DarkOrange = 31,
		[GemBox.Xml.XEnum("darkOrchid"), GemBox.Xml.XEnum("dkOrchid")][ColorDescription("Dark Orchid", 4288230092u, ColorKind.Preset)] DarkOrchid = 32,
		[GemBox.Xml.XEnum("darkRed"), GemBox.Xml.XEnum("dkRed")][ColorDescription("Dark Red", 4287299584u, ColorKind.Preset)] DarkRed = 33,
		[GemBox.Xml.XEnum("darkSalmon"), GemBox.Xml.XEnum("dkSalmon")][ColorDescription("Dark Salmon", 4293498490u, ColorKind.Preset)] DarkSalmon = 34,
		[GemBox.Xml.XEnum("darkSeaGreen"), GemBox.Xml.XEnum("dkSeaGreen")][ColorDescription("Dark Sea Green", 4287609999u, ColorKind.Preset)] DarkSeaGreen = 35,
		[GemBox.Xml.XEnum("darkSlateBlue"), GemBox.Xml.XEnum("dkSlateBlue")][ColorDescription("Dark Slate Blue", 4282924427u, ColorKind.Preset)] DarkSlateBlue = 36,
		[GemBox.Xml.XEnum("darkSlateGray"), GemBox.Xml.XEnum("darkSlateGrey"), GemBox.Xml.XEnum("dkSlateGray"), GemBox.Xml.XEnum("dkSlateGrey")][ColorDescription("Dark Slate Gray", 4281290575u, ColorKind.Preset)] DarkSlateGray = 37,
		[GemBox.Xml.XEnum("darkTurquoise"), GemBox.Xml.XEnum("dkTurquoise")][ColorDescription("Dark Turquoise", 4278243025u, ColorKind.Preset)] DarkTurquoise = 38,
		[GemBox.Xml.XEnum("darkViolet"), GemBox.Xml.XEnum("dkViolet")][ColorDescription("Dark Violet", 4287889619u, ColorKind.Preset)] DarkViolet = 39,
		[GemBox.Xml.XEnum("deepPink")][ColorDescription("Deep Pink", 4294907027u, ColorKind.Preset)] DeepPink = 40,
		[GemBox.Xml.XEnum("deepSkyBlue")][ColorDescription("Deep Sky Blue", 4278239231u, ColorKind.Preset)] DeepSkyBlue = 41,
		/// <summary>
		/// DimGray's number 4285098345 is repeated on System3DDark, so these two members of
		/// different kinds share one number.
		/// </summary>
		[GemBox.Xml.XEnum("dimGray"), GemBox.Xml.XEnum("dimGrey")][ColorDescription("Dim Gray", 4285098345u, ColorKind.Preset)] DimGray = 42,
		[GemBox.Xml.XEnum("dodgerBlue")][ColorDescription("Dodger Blue", 4280193279u, ColorKind.Preset)] DodgerBlue = 43,
		[GemBox.Xml.XEnum("firebrick")][ColorDescription("Firebrick", 4289864226u, ColorKind.Preset)] Firebrick = 44,
		[GemBox.Xml.XEnum("floralWhite")][ColorDescription("Floral White", 4294966000u, ColorKind.Preset)] FloralWhite = 45,
		[GemBox.Xml.XEnum("forestGreen")][ColorDescription("Forest Green", 4280453922u, ColorKind.Preset)] ForestGreen = 46,
		[GemBox.Xml.XEnum("gainsboro")][ColorDescription("Gainsboro", 4292664540u, ColorKind.Preset)] Gainsboro = 47,
		[GemBox.Xml.XEnum("ghostWhite")][ColorDescription("Ghost White", 4294506751u, ColorKind.Preset)] GhostWhite = 48,
		[GemBox.Xml.XEnum("gold")][ColorDescription("Gold", 4294956800u, ColorKind.Preset)] Gold = 49,
		[GemBox.Xml.XEnum("goldenrod")][ColorDescription("Goldenrod", 4292519200u, ColorKind.Preset)] Goldenrod = 50,
		/// <summary>
		/// Label words do not order the numbers. Gray is 4286611584 while DarkGray is 4289309097,
		/// so DarkGray has the larger number. Sorting by number gives an order that differs from
		/// both the labels and the member values.
		/// </summary>
		[GemBox.Xml.XEnum("gray"), GemBox.Xml.XEnum("grey")][ColorDescription("Gray", 4286611584u, ColorKind.Preset)] Gray = 51,
		[GemBox.Xml.XEnum("green")][ColorDescription("Green", 4278222848u, ColorKind.Preset)] Green = 52,
		[GemBox.Xml.XEnum("greenYellow")][ColorDescription("Green Yellow", 4289593135u, ColorKind.Preset)] GreenYellow = 53,
		[GemBox.Xml.XEnum("honeydew")][ColorDescription("Honeydew", 4293984240u, ColorKind.Preset)] Honeydew = 54,
		[GemBox.Xml.XEnum("hotPink")][ColorDescription("Hot Pink", 4294928820u, ColorKind.Preset)] HotPink = 55,
		[GemBox.Xml.XEnum("indianRed")][ColorDescription("Indian Red", 4291648604u, ColorKind.Preset)] IndianRed = 56,
		[GemBox.Xml.XEnum("indigo")][ColorDescription("Indigo", 4283105410u, ColorKind.Preset)] Indigo = 57,
		[GemBox.Xml.XEnum("ivory")][ColorDescription("Ivory", 4294967280u, ColorKind.Preset)] Ivory = 58,
		[GemBox.Xml.XEnum("khaki")][ColorDescription("Khaki", 4293977740u, ColorKind.Preset)] Khaki = 59,
		[GemBox.Xml.XEnum("lavender")][ColorDescription("Lavender", 4293322490u, ColorKind.Preset)] Lavender = 60,
		[GemBox.Xml.XEnum("lavenderBlush")][ColorDescription("Lavender Blush", 4294963445u, ColorKind.Preset)] LavenderBlush = 61,
		[GemBox.Xml.XEnum("lawnGreen")][ColorDescription("Lawn Green", 4286381056u, ColorKind.Preset)] LawnGreen = 62,
		[GemBox.Xml.XEnum("lemonChiffon")][ColorDescription("Lemon Chiffon", 4294965965u, ColorKind.Preset)] LemonChiffon = 63,
		/// <summary>
		/// From LightBlue (64) through LightYellow (76), every member also accepts an "lt" short
		/// form, such as "ltBlue" beside "lightBlue". Lime, which comes next, has only its own
		/// token.
		/// </summary>
		[GemBox.Xml.XEnum("lightBlue"), GemBox.Xml.XEnum("ltBlue")][ColorDescription("Light Blue", 4289583334u, ColorKind.Preset)] LightBlue = 64,
		[GemBox.Xml.XEnum("lightCoral"), GemBox.Xml.XEnum("ltCoral")][ColorDescription("Light Coral", 4293951616u, ColorKind.Preset)] LightCoral = 65,
		[GemBox.Xml.XEnum("lightCyan"), GemBox.Xml.XEnum("ltCyan")][ColorDescription("Light Cyan", 4292935679u, ColorKind.Preset)] LightCyan = 66,
		[GemBox.Xml.XEnum("lightGoldenrodYellow"), GemBox.Xml.XEnum("ltGoldenrodYellow")][ColorDescription("Light Goldenrod Yellow", 4294638290u, ColorKind.Preset)] LightGoldenrodYellow = 67,
		[GemBox.Xml.XEnum("lightGray"), GemBox.Xml.XEnum("lightGrey"), GemBox.Xml.XEnum("ltGray"), GemBox.Xml.XEnum("ltGrey")][ColorDescription("Light Gray", 4292072403u, ColorKind.Preset)] LightGray = 68,
		[GemBox.Xml.XEnum("lightGreen"), GemBox.Xml.XEnum("ltGreen")][ColorDescription("Light Green", 4287688336u, ColorKind.Preset)] LightGreen = 69,
		[GemBox.Xml.XEnum("lightPink"), GemBox.Xml.XEnum("ltPink")][ColorDescription("Light Pink", 4294948545u, ColorKind.Preset)] LightPink = 70,
		[GemBox.Xml.XEnum("lightSalmon"), GemBox.Xml.XEnum("ltSalmon")][ColorDescription("Light Salmon", 4294942842u, ColorKind.Preset)] LightSalmon = 71,
		[GemBox.Xml.XEnum("lightSeaGreen"), GemBox.Xml.XEnum("ltSeaGreen")][ColorDescription("Light Sea Green", 4280332970u, ColorKind.Preset)] LightSeaGreen = 72,
		[GemBox.Xml.XEnum("lightSkyBlue"), GemBox.Xml.XEnum("ltSkyBlue")][ColorDescription("Light Sky Blue", 4287090426u, ColorKind.Preset)] LightSkyBlue = 73,
		[GemBox.Xml.XEnum("lightSlateGray"), GemBox.Xml.XEnum("lightSlateGrey"), GemBox.Xml.XEnum("ltSlateGray"), GemBox.Xml.XEnum("ltSlateGrey")][ColorDescription("Light Slate Gray", 4286023833u, ColorKind.Preset)] LightSlateGray = 74,
		[GemBox.Xml.XEnum("lightSteelBlue"), GemBox.Xml.XEnum("ltSteelBlue")][ColorDescription("Light Steel Blue", 4289774814u, ColorKind.Preset)] LightSteelBlue = 75,
		[GemBox.Xml.XEnum("lightYellow"), GemBox.Xml.XEnum("ltYellow")][ColorDescription("Light Yellow", 4294967264u, ColorKind.Preset)] LightYellow = 76,
		[GemBox.Xml.XEnum("lime")][ColorDescription("Lime", 4278255360u, ColorKind.Preset)] Lime = 77,
		[GemBox.Xml.XEnum("limeGreen")][ColorDescription("Lime Green", 4281519410u, ColorKind.Preset)] LimeGreen = 78,
		[GemBox.Xml.XEnum("linen")][ColorDescription("Linen", 4294635750u, ColorKind.Preset)] Linen = 79,
		/// <summary>
		/// Magenta accepts both "magenta" and "fuchsia", the same pattern as Aqua with "cyan". No
		/// separate Fuchsia member exists, so both tokens give Magenta.
		/// </summary>
		[GemBox.Xml.XEnum("magenta"), GemBox.Xml.XEnum("fuchsia")][ColorDescription("Magenta", 4294902015u, ColorKind.Preset)] Magenta = 80,
		[GemBox.Xml.XEnum("maroon")][ColorDescription("Maroon", 4286578688u, ColorKind.Preset)] Maroon = 81,
		/// <summary>
		/// From MediumAquamarine (82) through MediumVioletRed (90), every member also accepts a
		/// "med" short form, such as "medBlue" beside "mediumBlue". MidnightBlue, which follows,
		/// has no short form.
		/// </summary>
		[GemBox.Xml.XEnum("mediumAquamarine"), GemBox.Xml.XEnum("medAquamarine")][ColorDescription("Medium Aquamarine", 4284927402u, ColorKind.Preset)] MediumAquamarine = 82,
		[GemBox.Xml.XEnum("mediumBlue"), GemBox.Xml.XEnum("medBlue")][ColorDescription("Medium Blue", 4278190285u, ColorKind.Preset)] MediumBlue = 83,
		[GemBox.Xml.XEnum("mediumOrchid"), GemBox.Xml.XEnum("medOrchid")][ColorDescription("Medium Orchid", 4290401747u, ColorKind.Preset)] MediumOrchid = 84,
		[GemBox.Xml.XEnum("mediumPurple"), GemBox.Xml.XEnum("medPurple")][ColorDescription("Medium Purple", 4287852763u, ColorKind.Preset)] MediumPurple = 85,
		[GemBox.Xml.XEnum("mediumSeaGreen"), GemBox.Xml.XEnum("medSeaGreen")][ColorDescription("Medium Sea Green", 4282168177u, ColorKind.Preset)] MediumSeaGreen = 86,
		[GemBox.Xml.XEnum("mediumSlateBlue"), GemBox.Xml.XEnum("medSlateBlue")][ColorDescription("Medium Slate Blue", 4286277870u, ColorKind.Preset)] MediumSlateBlue = 87,
		[GemBox.Xml.XEnum("mediumSpringGreen"), GemBox.Xml.XEnum("medSpringGreen")][ColorDescription("Medium Spring Green", 4278254234u, ColorKind.Preset)] MediumSpringGreen = 88,
		[GemBox.Xml.XEnum("mediumTurquoise"), GemBox.Xml.XEnum("medTurquoise")][ColorDescription("Medium Turquoise", 4282962380u, ColorKind.Preset)] MediumTurquoise = 89,
		[GemBox.Xml.XEnum("mediumVioletRed"), GemBox.Xml.XEnum("medVioletRed")][ColorDescription("Medium Violet Red", 4291237253u, ColorKind.Preset)] MediumVioletRed = 90,
		[GemBox.Xml.XEnum("midnightBlue")][ColorDescription("Midnight Blue", 4279834992u, ColorKind.Preset)] MidnightBlue = 91,
		[GemBox.Xml.XEnum("mintCream")][ColorDescription("Mint Cream", 4294311930u, ColorKind.Preset)] MintCream = 92,
		[GemBox.Xml.XEnum("mistyRose")][ColorDescription("Misty Rose", 4294960353u, ColorKind.Preset)] MistyRose = 93,
		[GemBox.Xml.XEnum("moccasin")][ColorDescription("Moccasin", 4294960309u, ColorKind.Preset)] Moccasin = 94,
		[GemBox.Xml.XEnum("navajoWhite")][ColorDescription("Navajo White", 4294958765u, ColorKind.Preset)] NavajoWhite = 95,
		[GemBox.Xml.XEnum("navy")][ColorDescription("Navy", 4278190208u, ColorKind.Preset)] Navy = 96,
		[GemBox.Xml.XEnum("oldLace")][ColorDescription("Old Lace", 4294833638u, ColorKind.Preset)] OldLace = 97,
		[GemBox.Xml.XEnum("olive")][ColorDescription("Olive", 4286611456u, ColorKind.Preset)] Olive = 98,
		[GemBox.Xml.XEnum("oliveDrab")][ColorDescription("Olive Drab", 4285238819u, ColorKind.Preset)] OliveDrab = 99,
		[GemBox.Xml.XEnum("orange")][ColorDescription("Orange", 4294944000u, ColorKind.Preset)] Orange = 100,
		[GemBox.Xml.XEnum("orangeRed")][ColorDescription("Orange Red", 4294919424u, ColorKind.Preset)] OrangeRed = 101,
		[GemBox.Xml.XEnum("orchid")][ColorDescription("Orchid", 4292505814u, ColorKind.Preset)] Orchid = 102,
		[GemBox.Xml.XEnum("paleGoldenrod")][ColorDescription("Pale Goldenrod", 4293847210u, ColorKind.Preset)] PaleGoldenrod = 103,
		[GemBox.Xml.XEnum("paleGreen")][ColorDescription("Pale Green", 4288215960u, ColorKind.Preset)] PaleGreen = 104,
		[GemBox.Xml.XEnum("paleTurquoise")][ColorDescription("Pale Turquoise", 4289720046u, ColorKind.Preset)] PaleTurquoise = 105,
		[GemBox.Xml.XEnum("paleVioletRed")][ColorDescription("Pale Violet Red", 4292571283u, ColorKind.Preset)] PaleVioletRed = 106,
		[GemBox.Xml.XEnum("papayaWhip")][ColorDescription("Papaya Whip", 4294963157u, ColorKind.Preset)] PapayaWhip = 107,
		[GemBox.Xml.XEnum("peachPuff")][ColorDescription("Peach Puff", 4294957753u, ColorKind.Preset)] PeachPuff = 108,
		[GemBox.Xml.XEnum("peru")][ColorDescription("Peru", 4291659071u, ColorKind.Preset)] Peru = 109,
		[GemBox.Xml.XEnum("pink")][ColorDescription("Pink", 4294951115u, ColorKind.Preset)] Pink = 110,
		[GemBox.Xml.XEnum("plum")][ColorDescription("Plum", 4292714717u, ColorKind.Preset)] Plum = 111,
		[GemBox.Xml.XEnum("powderBlue")][ColorDescription("Powder Blue", 4289781990u, ColorKind.Preset)] PowderBlue = 112,
		[GemBox.Xml.XEnum("purple")][ColorDescription("Purple", 4286578816u, ColorKind.Preset)] Purple = 113,
		[GemBox.Xml.XEnum("red")][ColorDescription("Red", 4294901760u, ColorKind.Preset)] Red = 114,
		[GemBox.Xml.XEnum("rosyBrown")][ColorDescription("Rosy Brown", 4290547599u, ColorKind.Preset)] RosyBrown = 115,
		[GemBox.Xml.XEnum("royalBlue")][ColorDescription("Royal Blue", 4282477025u, ColorKind.Preset)] RoyalBlue = 116,
		[GemBox.Xml.XEnum("saddleBrown")][ColorDescription("Saddle Brown", 4287317267u, ColorKind.Preset)] SaddleBrown = 117,
		[GemBox.Xml.XEnum("salmon")][ColorDescription("Salmon", 4294606962u, ColorKind.Preset)] Salmon = 118,
		[GemBox.Xml.XEnum("sandyBrown")][ColorDescription("Sandy Brown", 4294222944u, ColorKind.Preset)] SandyBrown = 119,
		[GemBox.Xml.XEnum("seaGreen")][ColorDescription("Sea Green", 4281240407u, ColorKind.Preset)] SeaGreen = 120,
		[GemBox.Xml.XEnum("seaShell")][ColorDescription("Sea Shell", 4294964718u, ColorKind.Preset)] SeaShell = 121,
		[GemBox.Xml.XEnum("sienna")][ColorDescription("Sienna", 4288696877u, ColorKind.Preset)] Sienna = 122,
		[GemBox.Xml.XEnum("silver")][ColorDescription("Silver", 4290822336u, ColorKind.Preset)] Silver = 123,
		[GemBox.Xml.XEnum("skyBlue")][ColorDescription("Sky Blue", 4287090411u, ColorKind.Preset)] SkyBlue = 124,
		[GemBox.Xml.XEnum("slateBlue")][ColorDescription("Slate Blue", 4285160141u, ColorKind.Preset)] SlateBlue = 125,
		[GemBox.Xml.XEnum("slateGray"), GemBox.Xml.XEnum("slateGrey")][ColorDescription("Slate Gray", 4285563024u, ColorKind.Preset)] SlateGray = 126,
		[GemBox.Xml.XEnum("snow")][ColorDescription("Snow", 4294966010u, ColorKind.Preset)] Snow = 127,
		[GemBox.Xml.XEnum("springGreen")][ColorDescription("Spring Green", 4278255487u, ColorKind.Preset)] SpringGreen = 128,
		[GemBox.Xml.XEnum("steelBlue")][ColorDescription("Steel Blue", 4282811060u, ColorKind.Preset)] SteelBlue = 129,
		[GemBox.Xml.XEnum("tan")][ColorDescription("Tan", 4291998860u, ColorKind.Preset)] Tan = 130,
		[GemBox.Xml.XEnum("teal")][ColorDescription("Teal", 4278222976u, ColorKind.Preset)] Teal = 131,
		[GemBox.Xml.XEnum("thistle")][ColorDescription("Thistle", 4292394968u, ColorKind.Preset)] Thistle = 132,
		[GemBox.Xml.XEnum("tomato")][ColorDescription("Tomato", 4294927175u, ColorKind.Preset)] Tomato = 133,
		[GemBox.Xml.XEnum("turquoise")][ColorDescription("Turquoise", 4282441936u, ColorKind.Preset)] Turquoise = 134,
		[GemBox.Xml.XEnum("violet")][ColorDescription("Violet", 4293821166u, ColorKind.Preset)] Violet = 135,
		[GemBox.Xml.XEnum("wheat")][ColorDescription("Wheat", 4294303411u, ColorKind.Preset)] Wheat = 136,
		/// <summary>
		/// White's 4294967295 (FFFFFFFF) is shared with ThemeLight1, ThemeBackground1,
		/// SystemButtonHighlight, SystemHighlightText and SystemWindow, which makes six members in
		/// all.
		/// </summary>
		[GemBox.Xml.XEnum("white")][ColorDescription("White", 4294967295u, ColorKind.Preset)] White = 137,
		[GemBox.Xml.XEnum("whiteSmoke")][ColorDescription("White Smoke", 4294309365u, ColorKind.Preset)] WhiteSmoke = 138,
		[GemBox.Xml.XEnum("yellow")][ColorDescription("Yellow", 4294967040u, ColorKind.Preset)] Yellow = 139,
		/// <summary>
		/// YellowGreen (140) is the last Preset member; the Scheme block starts at the next value.
		/// </summary>
		[GemBox.Xml.XEnum("yellowGreen")][ColorDescription("Yellow Green", 4288335154u, ColorKind.Preset)] YellowGreen = 140,
		/// <summary>
		/// From ThemeStyle (141) through ThemeText2 (157), every member is ColorKind.Scheme and
		/// uses a short code as its token, such as "dk1", "accent1" or "hlink", rather than a color
		/// name. Each member still stores one fixed number in its description, and nothing here
		/// ties that number to anything outside the attribute. ThemeStyle's token is "phClr" and
		/// its label is "Style".
		/// </summary>
		[GemBox.Xml.XEnum("phClr")][ColorDescription("Style", 4279383126u, ColorKind.Scheme)] ThemeStyle = 141,
		/// <summary>
		/// ThemeText1 and ThemeBackground1 repeat the numbers of ThemeDark1 and ThemeLight1.
		/// Likewise, ThemeText2 and ThemeBackground2 repeat those of ThemeDark2 and ThemeLight2.
		/// For example, 4280240509 belongs to both ThemeDark2 and ThemeText2, so only the member or
		/// the token ("dk2" versus "tx2") separates them.
		/// </summary>
		[GemBox.Xml.XEnum("dk1")][ColorDescription("Dark 1", 4278190080u, ColorKind.Scheme)] ThemeDark1 = 142,
		[GemBox.Xml.XEnum("lt1")][ColorDescription("Light 1", 4294967295u, ColorKind.Scheme)] ThemeLight1 = 143,
		[GemBox.Xml.XEnum("dk2")][ColorDescription("Dark 2", 4280240509u, ColorKind.Scheme)] ThemeDark2 = 144,
		[GemBox.Xml.XEnum("lt2")][ColorDescription("Light 2", 4293848289u, ColorKind.Scheme)] ThemeLight2 = 145,
		[GemBox.Xml.XEnum("accent1")][ColorDescription("Accent 1", 4283400637u, ColorKind.Scheme)] ThemeAccent1 = 146,
		[GemBox.Xml.XEnum("accent2")][ColorDescription("Accent 2", 4290793549u, ColorKind.Scheme)] ThemeAccent2 = 147,
		[GemBox.Xml.XEnum("accent3")][ColorDescription("Accent 3", 4288396121u, ColorKind.Scheme)] ThemeAccent3 = 148,
		[GemBox.Xml.XEnum("accent4")][ColorDescription("Accent 4", 4286604450u, ColorKind.Scheme)] ThemeAccent4 = 149,
		[GemBox.Xml.XEnum("accent5")][ColorDescription("Accent 5", 4283149510u, ColorKind.Scheme)] ThemeAccent5 = 150,
		[GemBox.Xml.XEnum("accent6")][ColorDescription("Accent 6", 4294415942u, ColorKind.Scheme)] ThemeAccent6 = 151,
		/// <summary>
		/// ThemeHyperlink carries 4278190335, the same number as the preset Blue.
		/// ThemeFollowedHyperlink carries 4286578816, the same as Purple. Both are
		/// ColorKind.Scheme, so a match made by number alone could land on a member of either kind.
		/// </summary>
		[GemBox.Xml.XEnum("hlink")][ColorDescription("Hyperlink", 4278190335u, ColorKind.Scheme)] ThemeHyperlink = 152,
		[GemBox.Xml.XEnum("folHlink")][ColorDescription("Followed Hyperlink", 4286578816u, ColorKind.Scheme)] ThemeFollowedHyperlink = 153,
		/// <summary>
		/// Beginning the System block, "Background 1" and "Background 2" above are Scheme members
		/// with tokens "bg1" and "bg2". They are separate from SystemBackground, whose token is
		/// "background".
		/// </summary>
		[GemBox.Xml.XEnum("bg1")][ColorDescription("Background 1", 4294967295u, ColorKind.Scheme)] ThemeBackground1 = 154,
		[GemBox.Xml.XEnum("tx1")][ColorDescription("Text 1", 4278190080u, ColorKind.Scheme)] ThemeText1 = 155,
		[GemBox.Xml.XEnum("bg2")][ColorDescription("Background 2", 4293848289u, ColorKind.Scheme)] ThemeBackground2 = 156,
		[GemBox.Xml.XEnum("tx2")][ColorDescription("Text 2", 4280240509u, ColorKind.Scheme)] ThemeText2 = 157,
		/// <summary>
		/// From System3DDark (158) through SystemWindowText (187), all 30 members are
		/// ColorKind.System and are the only ones that set SystemName. SystemName is a separate
		/// string that need not match the token or the member name. Here "3dDkShadow" pairs with
		/// "ControlDarkDark", and elsewhere "btnText" pairs with "ControlText", "background" with
		/// "Desktop", "hotLight" with "HotTrack", and "infoBk" with "Info".
		/// </summary>
		[GemBox.Xml.XEnum("3dDkShadow")][ColorDescription("3D Dark", 4285098345u, ColorKind.System, SystemName = "ControlDarkDark")] System3DDark = 158,
		[GemBox.Xml.XEnum("3dLight")][ColorDescription("3D Light", 4293125091u, ColorKind.System, SystemName = "ControlLight")] System3DLight = 159,
		[GemBox.Xml.XEnum("activeBorder")][ColorDescription("Active Border", 4290032820u, ColorKind.System, SystemName = "ActiveBorder")] SystemActiveBorder = 160,
		[GemBox.Xml.XEnum("activeCaption")][ColorDescription("Active Caption", 4288263377u, ColorKind.System, SystemName = "ActiveCaption")] SystemActiveCaption = 161,
		[GemBox.Xml.XEnum("appWorkspace")][ColorDescription("Application Workspace", 4289440683u, ColorKind.System, SystemName = "AppWorkspace")] SystemApplicationWorkspace = 162,
		/// <summary>
		/// SystemBackground's label and token say "background", but its SystemName is "Desktop".
		/// Changing one of these three strings leaves the other two as they are, because each is
		/// stored on its own.
		/// </summary>
		[GemBox.Xml.XEnum("background")][ColorDescription("Background", 4278190080u, ColorKind.System, SystemName = "Desktop")] SystemBackground = 163,
		[GemBox.Xml.XEnum("btnFace")][ColorDescription("Button Face", 4293980400u, ColorKind.System, SystemName = "ButtonFace")] SystemButtonFace = 164,
		[GemBox.Xml.XEnum("btnHighlight")][ColorDescription("Button Highlight", 4294967295u, ColorKind.System, SystemName = "ButtonHighlight")] SystemButtonHighlight = 165,
		[GemBox.Xml.XEnum("btnShadow")][ColorDescription("Button Shadow", 4288716960u, ColorKind.System, SystemName = "ButtonShadow")] SystemButtonShadow = 166,
		/// <summary>
		/// SystemButtonText's member name and token refer to a button, while its SystemName is
		/// "ControlText". SystemName is written out for each member and never built from the token,
		/// so renaming the member or the token does not change it.
		/// </summary>
		[GemBox.Xml.XEnum("btnText")][ColorDescription("Button Text", 4278190080u, ColorKind.System, SystemName = "ControlText")] SystemButtonText = 167,
		[GemBox.Xml.XEnum("captionText")][ColorDescription("Caption Text", 4278190080u, ColorKind.System, SystemName = "ActiveCaptionText")] SystemCaptionText = 168,
		[GemBox.Xml.XEnum("gradientActiveCaption")][ColorDescription("Gradient Active Caption", 4290367978u, ColorKind.System, SystemName = "GradientActiveCaption")] SystemGradientActiveCaption = 169,
		[GemBox.Xml.XEnum("gradientInactiveCaption")][ColorDescription("Gradient Inactive Caption", 4292338930u, ColorKind.System, SystemName = "GradientInactiveCaption")] SystemGradientInactiveCaption = 170,
		[GemBox.Xml.XEnum("grayText")][ColorDescription("Gray Text", 4285361517u, ColorKind.System, SystemName = "GrayText")] SystemGrayText = 171,
		[GemBox.Xml.XEnum("highlight")][ColorDescription("Highlight", 4281571839u, ColorKind.System, SystemName = "Highlight")] SystemHighlight = 172,
		[GemBox.Xml.XEnum("highlightText")][ColorDescription("Highlight Text", 4294967295u, ColorKind.System, SystemName = "HighlightText")] SystemHighlightText = 173,
		[GemBox.Xml.XEnum("hotLight")][ColorDescription("Hot Light", 4278216396u, ColorKind.System, SystemName = "HotTrack")] SystemHotLight = 174,
		[GemBox.Xml.XEnum("inactiveBorder")][ColorDescription("Inactive Border", 4294244348u, ColorKind.System, SystemName = "InactiveBorder")] SystemInactiveBorder = 175,
		/// <summary>
		/// SystemMenu, SystemMenuBar and SystemButtonFace share 4293980400, and SystemMenuHighlight
		/// shares 4281571839 with SystemHighlight. Their SystemName values all differ, so within
		/// the System block the SystemName, not the number, separates these members.
		/// </summary>
		[GemBox.Xml.XEnum("inactiveCaption")][ColorDescription("Inactive Caption", 4290760155u, ColorKind.System, SystemName = "InactiveCaption")] SystemInactiveCaption = 176,
		[GemBox.Xml.XEnum("inactiveCaptionText")][ColorDescription("Inactive Caption Text", 4282601044u, ColorKind.System, SystemName = "InactiveCaptionText")] SystemInactiveCaptionText = 177,
		[GemBox.Xml.XEnum("infoBk")][ColorDescription("Info Back", 4294967265u, ColorKind.System, SystemName = "Info")] SystemInfoBack = 178,
		[GemBox.Xml.XEnum("infoText")][ColorDescription("Info Text", 4278190080u, ColorKind.System, SystemName = "InfoText")] SystemInfoText = 179,
		[GemBox.Xml.XEnum("menu")][ColorDescription("Menu", 4293980400u, ColorKind.System, SystemName = "Menu")] SystemMenu = 180,
		[GemBox.Xml.XEnum("menuBar")][ColorDescription("Menu Bar", 4293980400u, ColorKind.System, SystemName = "MenuBar")] SystemMenuBar = 181,
		[GemBox.Xml.XEnum("menuHighlight")][ColorDescription("Menu Highlight", 4281571839u, ColorKind.System, SystemName = "MenuHighlight")] SystemMenuHighlight = 182,
		/// <summary>
		/// SystemWindowText closes the enum at 187. Because values run from 0 without gaps, the
		/// member count is 188, and the highest value equals the count minus one only as long as
		/// that numbering stays gap-free.
		/// </summary>
		[GemBox.Xml.XEnum("menuText")][ColorDescription("Menu Text", 4278190080u, ColorKind.System, SystemName = "MenuText")] SystemMenuText = 183,
		[GemBox.Xml.XEnum("scrollBar")][ColorDescription("Scroll Bar", 4291348680u, ColorKind.System, SystemName = "ScrollBar")] SystemScrollBar = 184,
		[GemBox.Xml.XEnum("window")][ColorDescription("Window", 4294967295u, ColorKind.System, SystemName = "Window")] SystemWindow = 185,
		[GemBox.Xml.XEnum("windowFrame")][ColorDescription("Window Frame", 4284769380u, ColorKind.System, SystemName = "WindowFrame")] SystemWindowFrame = 186,
		[GemBox.Xml.XEnum("windowText")][ColorDescription("Window Text", 4278190080u, ColorKind.System, SystemName = "WindowText")] SystemWindowText = 187,
	}
}
