/*
 * Converts text to and from HTML entity form and URL form, turns CSS-style color strings into
 * packed integers, resolves relative paths to absolute URIs, and edits the child lists of
 * MarkupNode trees. EncodeHtml walks a string one UTF-16 unit at a time and asks TryGetHtmlEntity
 * for a name, falling back to decimal references for astral code points. DecodeHtml scans for
 * "&…;" spans, resolves names through TryDecodeHtmlEntity and parses numeric references,
 * rebuilding astral characters with CreateXmlSurrogatePair. UrlEncode and UrlDecode form a
 * separate pair that maps spaces to '+' and other reserved characters to '%' escapes. The static
 * tables are read-only and shared by every caller; the string-returning overloads only handle null
 * or empty input and then delegate to the StringBuilder overloads.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Text;

internal static partial class HtmlCodec
{
	#region Relative URI handling

	/// <summary>
	/// Returns null for null input. A string that already parses as an absolute URI is used as is.
	/// Anything else is treated as a file-system path resolved against the process's current
	/// directory, so "img/a.png" becomes a file URI under that directory. An empty string fails
	/// both routes, and Path.GetFullPath throws for it.
	/// </summary>
	internal static Uri ToUri(string relativeUri)
	{
		if (relativeUri == null)
			return null;

		if (!Uri.TryCreate(relativeUri, UriKind.Absolute, out var absoluteUri))
			absoluteUri = new Uri(Path.GetFullPath(relativeUri));

		return absoluteUri;
	}

	#endregion

	#region Entity resolution helpers

	/// <summary>
	/// DecodeHtml searches for the nearest of these two characters after an '&amp;'. A ';' closes
	/// an entity candidate, while an '&amp;' shows that no complete entity follows the current one.
	/// </summary>
	private static readonly char[] EntitiesStartingCharacters = { ';', '&' };

	/// <summary>
	/// Windows-1252 encoding (codepage 1252).
	/// </summary>
	private static readonly Encoding DefaultEncoding = Encoding.GetEncoding(1252);

	/// <summary>
	/// Sorted from lowest to highest for efficient Binary- or Contains-search.
	/// </summary>
	public static readonly char[] WhitespaceChars = { '\t', '\n', '\f', '\r', ' ', };

	/// <summary>
	/// Keys are compared without regard to case, so "Red" and "RED" both match. Values are 24-bit
	/// 0xRRGGBB with no alpha byte; TryParseColor ORs in 0xFF000000 to make them opaque. The
	/// gray/grey spellings are separate keys with equal values.
	/// </summary>
	public static readonly ReadOnlyDictionary<string, int> NamedColors = new ReadOnlyDictionary<string, int>(new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase)
	{
		{ "aliceblue", 0xF0F8FF },
		{ "antiquewhite", 0xFAEBD7 },
		{ "aqua", 0x00FFFF },
		{ "aquamarine", 0x7FFFD4 },
		{ "azure", 0xF0FFFF },
		{ "beige", 0xF5F5DC },
		{ "bisque", 0xFFE4C4 },
		{ "black", 0x000000 },
		{ "blanchedalmond", 0xFFEBCD },
		{ "blue", 0x0000FF },
		{ "blueviolet", 0x8A2BE2 },
		{ "brown", 0xA52A2A },
		{ "burlywood", 0xDEB887 },
		{ "cadetblue", 0x5F9EA0 },
		{ "chartreuse", 0x7FFF00 },
		{ "chocolate", 0xD2691E },
		{ "coral", 0xFF7F50 },
		{ "cornflowerblue", 0x6495ED },
		{ "cornsilk", 0xFFF8DC },
		{ "crimson", 0xDC143C },
		{ "cyan", 0x00FFFF },
		{ "darkblue", 0x00008B },
		{ "darkcyan", 0x008B8B },
		{ "darkgoldenrod", 0xB8860B },
		{ "darkgray", 0xA9A9A9 },
		{ "darkgrey", 0xA9A9A9 },
		{ "darkgreen", 0x006400 },
		{ "darkkhaki", 0xBDB76B },
		{ "darkmagenta", 0x8B008B },
		{ "darkolivegreen", 0x556B2F },
		{ "darkorange", 0xFF8C00 },
		{ "darkorchid", 0x9932CC },
		{ "darkred", 0x8B0000 },
		{ "darksalmon", 0xE9967A },
		{ "darkseagreen", 0x8FBC8F },
		{ "darkslateblue", 0x483D8B },
		{ "darkslategray", 0x2F4F4F },
		{ "darkslategrey", 0x2F4F4F },
		{ "darkturquoise", 0x00CED1 },
		{ "darkviolet", 0x9400D3 },
		{ "deeppink", 0xFF1493 },
		{ "deepskyblue", 0x00BFFF },
		{ "dimgray", 0x696969 },
		{ "dimgrey", 0x696969 },
		{ "dodgerblue", 0x1E90FF },
		{ "firebrick", 0xB22222 },
		{ "floralwhite", 0xFFFAF0 },
		{ "forestgreen", 0x228B22 },
		{ "fuchsia", 0xFF00FF },
		{ "gainsboro", 0xDCDCDC },
		{ "ghostwhite", 0xF8F8FF },
		{ "gold", 0xFFD700 },
		{ "goldenrod", 0xDAA520 },
		{ "gray", 0x808080 },
		{ "grey", 0x808080 },
		{ "green", 0x008000 },
		{ "greenyellow", 0xADFF2F },
		{ "honeydew", 0xF0FFF0 },
		{ "hotpink", 0xFF69B4 },
		{ "indianred", 0xCD5C5C },
		{ "indigo", 0x4B0082 },
		{ "ivory", 0xFFFFF0 },
		{ "khaki", 0xF0E68C },
		{ "lavender", 0xE6E6FA },
		{ "lavenderblush", 0xFFF0F5 },
		{ "lawngreen", 0x7CFC00 },
		{ "lemonchiffon", 0xFFFACD },
		{ "lightblue", 0xADD8E6 },
		{ "lightcoral", 0xF08080 },
		{ "lightcyan", 0xE0FFFF },
		{ "lightgoldenrodyellow", 0xFAFAD2 },
		{ "lightgray", 0xD3D3D3 },
		{ "lightgrey", 0xD3D3D3 },
		{ "lightgreen", 0x90EE90 },
		{ "lightpink", 0xFFB6C1 },
		{ "lightsalmon", 0xFFA07A },
		{ "lightseagreen", 0x20B2AA },
		{ "lightskyblue", 0x87CEFA },
		{ "lightslategray", 0x778899 },
		{ "lightslategrey", 0x778899 },
		{ "lightsteelblue", 0xB0C4DE },
		{ "lightyellow", 0xFFFFE0 },
		{ "lime", 0x00FF00 },
		{ "limegreen", 0x32CD32 },
		{ "linen", 0xFAF0E6 },
		{ "magenta", 0xFF00FF },
		{ "maroon", 0x800000 },
		{ "mediumaquamarine", 0x66CDAA },
		{ "mediumblue", 0x0000CD },
		{ "mediumorchid", 0xBA55D3 },
		{ "mediumpurple", 0x9370DB },
		{ "mediumseagreen", 0x3CB371 },
		{ "mediumslateblue", 0x7B68EE },
		{ "mediumspringgreen", 0x00FA9A },
		{ "mediumturquoise", 0x48D1CC },
		{ "mediumvioletred", 0xC71585 },
		{ "midnightblue", 0x191970 },
		{ "mintcream", 0xF5FFFA },
		{ "mistyrose", 0xFFE4E1 },
		{ "moccasin", 0xFFE4B5 },
		{ "navajowhite", 0xFFDEAD },
		{ "navy", 0x000080 },
		{ "oldlace", 0xFDF5E6 },
		{ "olive", 0x808000 },
		{ "olivedrab", 0x6B8E23 },
		{ "orange", 0xFFA500 },
		{ "orangered", 0xFF4500 },
		{ "orchid", 0xDA70D6 },
		{ "palegoldenrod", 0xEEE8AA },
		{ "palegreen", 0x98FB98 },
		{ "paleturquoise", 0xAFEEEE },
		{ "palevioletred", 0xDB7093 },
		{ "papayawhip", 0xFFEFD5 },
		{ "peachpuff", 0xFFDAB9 },
		{ "peru", 0xCD853F },
		{ "pink", 0xFFC0CB },
		{ "plum", 0xDDA0DD },
		{ "powderblue", 0xB0E0E6 },
		{ "purple", 0x800080 },
		{ "rebeccapurple", 0x663399 },
		{ "red", 0xFF0000 },
		{ "rosybrown", 0xBC8F8F },
		{ "royalblue", 0x4169E1 },
		{ "saddlebrown", 0x8B4513 },
		{ "salmon", 0xFA8072 },
		{ "sandybrown", 0xF4A460 },
		{ "seagreen", 0x2E8B57 },
		{ "seashell", 0xFFF5EE },
		{ "sienna", 0xA0522D },
		{ "silver", 0xC0C0C0 },
		{ "skyblue", 0x87CEEB },
		{ "slateblue", 0x6A5ACD },
		{ "slategray", 0x708090 },
		{ "slategrey", 0x708090 },
		{ "snow", 0xFFFAFA },
		{ "springgreen", 0x00FF7F },
		{ "steelblue", 0x4682B4 },
		{ "tan", 0xD2B48C },
		{ "teal", 0x008080 },
		{ "thistle", 0xD8BFD8 },
		{ "tomato", 0xFF6347 },
		{ "turquoise", 0x40E0D0 },
		{ "violet", 0xEE82EE },
		{ "wheat", 0xF5DEB3 },
		{ "white", 0xFFFFFF },
		{ "whitesmoke", 0xF5F5F5 },
		{ "yellow", 0xFFFF00 },
		{ "yellowgreen", 0x9ACD32 },
	});

	/// <summary>
	/// A cheap pre-scan that lets DecodeHtml skip building a new string. It returns true as soon as
	/// it sees an '&amp;' or any surrogate code unit, and false otherwise. The input must not be
	/// null; both callers rule that out with IsNullOrEmpty first.
	/// </summary>
	private static bool HasXmlEntities(string input)
	{
		for (int i = 0; i < input.Length; i++)
		{
			var c = input[i];
			if (c == '&' || char.IsSurrogate(c))
				return true;
		}

		return false;
	}

	/// <summary>
	/// Maps an entity name, without the '&amp;' and ';', to its code point. The switch is
	/// case-sensitive, so "Agrave" gives 0xC0 while "agrave" gives 0xE0, and "AMP" is not
	/// recognised. Every value in the table is at most 0x2666, which lets DecodeHtml cast the
	/// result straight to char.
	/// </summary>
	private static bool TryDecodeHtmlEntity(string entityName, out int codePoint)
	{
		switch (entityName)
		{
			case "quot":
				codePoint = 0x0022;
				return true;

			case "amp":
				codePoint = 0x0026;
				return true;

			case "apos":
				codePoint = 0x0027;
				return true;

			case "lt":
				codePoint = 0x003C;
				return true;

			case "gt":
				codePoint = 0x003E;
				return true;

			case "nbsp":
				codePoint = 0x00A0;
				return true;

			case "iexcl":
				codePoint = 0x00A1;
				return true;

			case "cent":
				codePoint = 0x00A2;
				return true;

			case "pound":
				codePoint = 0x00A3;
				return true;

			case "curren":
				codePoint = 0x00A4;
				return true;

			case "yen":
				codePoint = 0x00A5;
				return true;

			case "brvbar":
				codePoint = 0x00A6;
				return true;

			case "sect":
				codePoint = 0x00A7;
				return true;

			case "uml":
				codePoint = 0x00A8;
				return true;

			case "copy":
				codePoint = 0x00A9;
				return true;

			case "ordf":
				codePoint = 0x00AA;
				return true;

			case "laquo":
				codePoint = 0x00AB;
				return true;

			case "not":
				codePoint = 0x00AC;
				return true;

			case "shy":
				codePoint = 0x00AD;
				return true;

			case "reg":
				codePoint = 0x00AE;
				return true;

			case "macr":
				codePoint = 0x00AF;
				return true;

			case "deg":
				codePoint = 0x00B0;
				return true;

			case "plusmn":
				codePoint = 0x00B1;
				return true;

			case "sup2":
				codePoint = 0x00B2;
				return true;

			case "sup3":
				codePoint = 0x00B3;
				return true;

			case "acute":
				codePoint = 0x00B4;
				return true;

			case "micro":
				codePoint = 0x00B5;
				return true;

			case "para":
				codePoint = 0x00B6;
				return true;

			case "middot":
				codePoint = 0x00B7;
				return true;

			case "cedil":
				codePoint = 0x00B8;
				return true;

			case "sup1":
				codePoint = 0x00B9;
				return true;

			case "ordm":
				codePoint = 0x00BA;
				return true;

			case "raquo":
				codePoint = 0x00BB;
				return true;

			case "frac14":
				codePoint = 0x00BC;
				return true;

			case "frac12":
				codePoint = 0x00BD;
				return true;

			case "frac34":
				codePoint = 0x00BE;
				return true;

			case "iquest":
				codePoint = 0x00BF;
				return true;

			case "Agrave":
				codePoint = 0x00C0;
				return true;

			case "Aacute":
				codePoint = 0x00C1;
				return true;

			case "Acirc":
				codePoint = 0x00C2;
				return true;

			case "Atilde":
				codePoint = 0x00C3;
				return true;

			case "Auml":
				codePoint = 0x00C4;
				return true;

			case "Aring":
				codePoint = 0x00C5;
				return true;

			case "AElig":
				codePoint = 0x00C6;
				return true;

			case "Ccedil":
				codePoint = 0x00C7;
				return true;

			case "Egrave":
				codePoint = 0x00C8;
				return true;

			case "Eacute":
				codePoint = 0x00C9;
				return true;

			case "Ecirc":
				codePoint = 0x00CA;
				return true;

			case "Euml":
				codePoint = 0x00CB;
				return true;

			case "Igrave":
				codePoint = 0x00CC;
				return true;

			case "Iacute":
				codePoint = 0x00CD;
				return true;

			case "Icirc":
				codePoint = 0x00CE;
				return true;

			case "Iuml":
				codePoint = 0x00CF;
				return true;

			case "ETH":
				codePoint = 0x00D0;
				return true;

			case "Ntilde":
				codePoint = 0x00D1;
				return true;

			case "Ograve":
				codePoint = 0x00D2;
				return true;

			case "Oacute":
				codePoint = 0x00D3;
				return true;

			case "Ocirc":
				codePoint = 0x00D4;
				return true;

			case "Otilde":
				codePoint = 0x00D5;
				return true;

			case "Ouml":
				codePoint = 0x00D6;
				return true;

			case "times":
				codePoint = 0x00D7;
				return true;

			case "Oslash":
				codePoint = 0x00D8;
				return true;

			case "Ugrave":
				codePoint = 0x00D9;
				return true;

			case "Uacute":
				codePoint = 0x00DA;
				return true;

			case "Ucirc":
				codePoint = 0x00DB;
				return true;

			case "Uuml":
				codePoint = 0x00DC;
				return true;

			case "Yacute":
				codePoint = 0x00DD;
				return true;

			case "THORN":
				codePoint = 0x00DE;
				return true;

			case "szlig":
				codePoint = 0x00DF;
				return true;

			case "agrave":
				codePoint = 0x00E0;
				return true;

			case "aacute":
				codePoint = 0x00E1;
				return true;

			case "acirc":
				codePoint = 0x00E2;
				return true;

			case "atilde":
				codePoint = 0x00E3;
				return true;

			case "auml":
				codePoint = 0x00E4;
				return true;

			case "aring":
				codePoint = 0x00E5;
				return true;

			case "aelig":
				codePoint = 0x00E6;
				return true;

			case "ccedil":
				codePoint = 0x00E7;
				return true;

			case "egrave":
				codePoint = 0x00E8;
				return true;

			case "eacute":
				codePoint = 0x00E9;
				return true;

			case "ecirc":
				codePoint = 0x00EA;
				return true;

			case "euml":
				codePoint = 0x00EB;
				return true;

			case "igrave":
				codePoint = 0x00EC;
				return true;

			case "iacute":
				codePoint = 0x00ED;
				return true;

			case "icirc":
				codePoint = 0x00EE;
				return true;

			case "iuml":
				codePoint = 0x00EF;
				return true;

			case "eth":
				codePoint = 0x00F0;
				return true;

			case "ntilde":
				codePoint = 0x00F1;
				return true;

			case "ograve":
				codePoint = 0x00F2;
				return true;

			case "oacute":
				codePoint = 0x00F3;
				return true;

			case "ocirc":
				codePoint = 0x00F4;
				return true;

			case "otilde":
				codePoint = 0x00F5;
				return true;

			case "ouml":
				codePoint = 0x00F6;
				return true;

			case "divide":
				codePoint = 0x00F7;
				return true;

			case "oslash":
				codePoint = 0x00F8;
				return true;

			case "ugrave":
				codePoint = 0x00F9;
				return true;

			case "uacute":
				codePoint = 0x00FA;
				return true;

			case "ucirc":
				codePoint = 0x00FB;
				return true;

			case "uuml":
				codePoint = 0x00FC;
				return true;

			case "yacute":
				codePoint = 0x00FD;
				return true;

			case "thorn":
				codePoint = 0x00FE;
				return true;

			case "yuml":
				codePoint = 0x00FF;
				return true;

			case "OElig":
				codePoint = 0x0152;
				return true;

			case "oelig":
				codePoint = 0x0153;
				return true;

			case "Scaron":
				codePoint = 0x0160;
				return true;

			case "scaron":
				codePoint = 0x0161;
				return true;

			case "Yuml":
				codePoint = 0x0178;
				return true;

			case "fnof":
				codePoint = 0x0192;
				return true;

			case "circ":
				codePoint = 0x02C6;
				return true;

			case "tilde":
				codePoint = 0x02DC;
				return true;

			case "Alpha":
				codePoint = 0x0391;
				return true;

			case "Beta":
				codePoint = 0x0392;
				return true;

			case "Gamma":
				codePoint = 0x0393;
				return true;

			case "Delta":
				codePoint = 0x0394;
				return true;

			case "Epsilon":
				codePoint = 0x0395;
				return true;

			case "Zeta":
				codePoint = 0x0396;
				return true;

			case "Eta":
				codePoint = 0x0397;
				return true;

			case "Theta":
				codePoint = 0x0398;
				return true;

			case "Iota":
				codePoint = 0x0399;
				return true;

			case "Kappa":
				codePoint = 0x039A;
				return true;

			case "Lambda":
				codePoint = 0x039B;
				return true;

			case "Mu":
				codePoint = 0x039C;
				return true;

			case "Nu":
				codePoint = 0x039D;
				return true;

			case "Xi":
				codePoint = 0x039E;
				return true;

			case "Omicron":
				codePoint = 0x039F;
				return true;

			case "Pi":
				codePoint = 0x03A0;
				return true;

			case "Rho":
				codePoint = 0x03A1;
				return true;

			case "Sigma":
				codePoint = 0x03A3;
				return true;

			case "Tau":
				codePoint = 0x03A4;
				return true;

			case "Upsilon":
				codePoint = 0x03A5;
				return true;

			case "Phi":
				codePoint = 0x03A6;
				return true;

			case "Chi":
				codePoint = 0x03A7;
				return true;

			case "Psi":
				codePoint = 0x03A8;
				return true;

			case "Omega":
				codePoint = 0x03A9;
				return true;

			case "alpha":
				codePoint = 0x03B1;
				return true;

			case "beta":
				codePoint = 0x03B2;
				return true;

			case "gamma":
				codePoint = 0x03B3;
				return true;

			case "delta":
				codePoint = 0x03B4;
				return true;

			case "epsilon":
				codePoint = 0x03B5;
				return true;

			case "zeta":
				codePoint = 0x03B6;
				return true;

			case "eta":
				codePoint = 0x03B7;
				return true;

			case "theta":
				codePoint = 0x03B8;
				return true;

			case "iota":
				codePoint = 0x03B9;
				return true;

			case "kappa":
				codePoint = 0x03BA;
				return true;

			case "lambda":
				codePoint = 0x03BB;
				return true;

			case "mu":
				codePoint = 0x03BC;
				return true;

			case "nu":
				codePoint = 0x03BD;
				return true;

			case "xi":
				codePoint = 0x03BE;
				return true;

			case "omicron":
				codePoint = 0x03BF;
				return true;

			case "pi":
				codePoint = 0x03C0;
				return true;

			case "rho":
				codePoint = 0x03C1;
				return true;

			case "sigmaf":
				codePoint = 0x03C2;
				return true;

			case "sigma":
				codePoint = 0x03C3;
				return true;

			case "tau":
				codePoint = 0x03C4;
				return true;

			case "upsilon":
				codePoint = 0x03C5;
				return true;

			case "phi":
				codePoint = 0x03C6;
				return true;

			case "chi":
				codePoint = 0x03C7;
				return true;

			case "psi":
				codePoint = 0x03C8;
				return true;

			case "omega":
				codePoint = 0x03C9;
				return true;

			case "thetasym":
				codePoint = 0x03D1;
				return true;

			case "upsih":
				codePoint = 0x03D2;
				return true;

			case "piv":
				codePoint = 0x03D6;
				return true;

			case "ensp":
				codePoint = 0x2002;
				return true;

			case "emsp":
				codePoint = 0x2003;
				return true;

			case "thinsp":
				codePoint = 0x2009;
				return true;

			case "zwnj":
				codePoint = 0x200C;
				return true;

			case "zwj":
				codePoint = 0x200D;
				return true;

			case "lrm":
				codePoint = 0x200E;
				return true;

			case "rlm":
				codePoint = 0x200F;
				return true;

			case "ndash":
				codePoint = 0x2013;
				return true;

			case "mdash":
				codePoint = 0x2014;
				return true;

			case "lsquo":
				codePoint = 0x2018;
				return true;

			case "rsquo":
				codePoint = 0x2019;
				return true;

			case "sbquo":
				codePoint = 0x201A;
				return true;

			case "ldquo":
				codePoint = 0x201C;
				return true;

			case "rdquo":
				codePoint = 0x201D;
				return true;

			case "bdquo":
				codePoint = 0x201E;
				return true;

			case "dagger":
				codePoint = 0x2020;
				return true;

			case "Dagger":
				codePoint = 0x2021;
				return true;

			case "bull":
				codePoint = 0x2022;
				return true;

			case "hellip":
				codePoint = 0x2026;
				return true;

			case "permil":
				codePoint = 0x2030;
				return true;

			case "prime":
				codePoint = 0x2032;
				return true;

			case "Prime":
				codePoint = 0x2033;
				return true;

			case "lrarr":
				codePoint = 0x2194;
				return true;

			case "uarr":
				codePoint = 0x2191;
				return true;

			case "rArr":
				codePoint = 0x21D2;
				return true;

			case "dArr":
				codePoint = 0x21D3;
				return true;

			case "hArr":
				codePoint = 0x21D4;
				return true;

			case "forall":
				codePoint = 0x2200;
				return true;

			case "part":
				codePoint = 0x2202;
				return true;

			case "exist":
				codePoint = 0x2203;
				return true;

			case "empty":
				codePoint = 0x2205;
				return true;

			case "nabla":
				codePoint = 0x2207;
				return true;

			case "isin":
				codePoint = 0x2208;
				return true;

			case "notin":
				codePoint = 0x2209;
				return true;

			case "ni":
				codePoint = 0x220B;
				return true;

			case "prod":
				codePoint = 0x220F;
				return true;

			case "sum":
				codePoint = 0x2211;
				return true;

			case "minus":
				codePoint = 0x2212;
				return true;

			case "lowast":
				codePoint = 0x2217;
				return true;

			case "radic":
				codePoint = 0x221A;
				return true;

			case "prop":
				codePoint = 0x221D;
				return true;

			case "infin":
				codePoint = 0x221E;
				return true;

			case "ang":
				codePoint = 0x2220;
				return true;

			case "and":
				codePoint = 0x2227;
				return true;

			case "or":
				codePoint = 0x2228;
				return true;

			case "cap":
				codePoint = 0x2229;
				return true;

			case "cup":
				codePoint = 0x222A;
				return true;

			case "int":
				codePoint = 0x222B;
				return true;

			case "there4":
				codePoint = 0x2234;
				return true;

			case "sim":
				codePoint = 0x223C;
				return true;

			case "cong":
				codePoint = 0x2245;
				return true;

			case "asymp":
				codePoint = 0x2248;
				return true;

			case "ne":
				codePoint = 0x2260;
				return true;

			case "equiv":
				codePoint = 0x2261;
				return true;

			case "le":
				codePoint = 0x2264;
				return true;

			case "ge":
				codePoint = 0x2265;
				return true;

			case "sub":
				codePoint = 0x2282;
				return true;

			case "sup":
				codePoint = 0x2283;
				return true;

			case "nsub":
				codePoint = 0x2284;
				return true;

			case "sube":
				codePoint = 0x2286;
				return true;

			case "supe":
				codePoint = 0x2287;
				return true;

			case "oplus":
				codePoint = 0x2295;
				return true;

			case "otimes":
				codePoint = 0x2297;
				return true;

			case "perp":
				codePoint = 0x22A5;
				return true;

			case "sdot":
				codePoint = 0x22C5;
				return true;

			case "lceil":
				codePoint = 0x2308;
				return true;

			case "rceil":
				codePoint = 0x2309;
				return true;

			case "lfloor":
				codePoint = 0x230A;
				return true;

			case "rfloor":
				codePoint = 0x230B;
				return true;

			case "lang":
				codePoint = 0x2329;
				return true;

			case "rang":
				codePoint = 0x232A;
				return true;

			case "loz":
				codePoint = 0x25CA;
				return true;

			case "spades":
				codePoint = 0x2660;
				return true;

			case "clubs":
				codePoint = 0x2663;
				return true;

			case "hearts":
				codePoint = 0x2665;
				return true;

			case "diams":
				codePoint = 0x2666;
				return true;
		}

		// An unknown name reports code point 0 with false. DecodeHtml then copies the "&name;"
		// text through unchanged.
		codePoint = 0;
		return false;
	}

	/// <summary>
	/// The index must point at a surrogate. If it is a high surrogate followed by a low one, index
	/// moves onto the low half, and the caller's loop increment then steps past the pair. For
	/// example, D83D DE00 gives (0x3D × 0x400) + 0x200 + 0x10000 = 0x1F600. Any other case,
	/// including a lone low surrogate or a high surrogate at the end, returns 0xFFFD and leaves
	/// index unchanged.
	/// </summary>
	private static int ReadXmlSurrogatePair(string input, ref int index)
	{
		if ((index + 1 < input.Length) && char.IsSurrogatePair(input[index], input[index + 1]))
		{
			index++;
			return ((input[index - 1] - 0xD800) * 0x400) + input[index] - 0xDC00 + 0x10000;
		}
		else
		{
			return 0xFFFD;
		}
	}

	private static void CreateXmlSurrogatePair(uint codePoint, out char high, out char low)
	{
		// The inverse of ReadXmlSurrogatePair; codePoint must lie in 0x10000–0x10FFFF, as
		// DecodeHtml ensures before calling. For 0x1F600: temp = 0xF600, high = 0xF600 / 0x400 +
		// 0xD800 = 0xD83D, remainder = 0x200, low = 0xDE00.
		var temp = (int)codePoint - 0x100_00;

		var remainder = temp % 0x400;

		high = (char)((temp / 0x400) + 0xD800);
		low = (char)(remainder + 0xDC00);
	}

	/// <summary>
	/// http://www.w3.org/TR/REC-html40/sgml/entities.html
	/// </summary>
	private static bool TryGetHtmlEntity(int codePoint, out string entityName)
	{
		// Maps a code point back to an entity name for EncodeHtml. EncodeHtml passes single UTF-16
		// units, so only values up to 0xFFFF ever reach this switch. The quote, apostrophe,
		// ampersand and angle-bracket cases make EncodeHtml escape all five markup-significant
		// characters.
		switch (codePoint)
		{
			case 0x0022:
				entityName = "quot";
				return true;

			case 0x0026:
				entityName = "amp";
				return true;

			case 0x0027:
				entityName = "apos";
				return true;

			case 0x003C:
				entityName = "lt";
				return true;

			case 0x003E:
				entityName = "gt";
				return true;

			case 0x00A0:
				entityName = "nbsp";
				return true;

			case 0x00A1:
				entityName = "iexcl";
				return true;

			case 0x00A2:
				entityName = "cent";
				return true;

			case 0x00A3:
				entityName = "pound";
				return true;

			case 0x00A4:
				entityName = "curren";
				return true;

			case 0x00A5:
				entityName = "yen";
				return true;

			case 0x00A6:
				entityName = "brvbar";
				return true;

			case 0x00A7:
				entityName = "sect";
				return true;

			case 0x00A8:
				entityName = "uml";
				return true;

			case 0x00A9:
				entityName = "copy";
				return true;

			case 0x00AA:
				entityName = "ordf";
				return true;

			case 0x00AB:
				entityName = "laquo";
				return true;

			case 0x00AC:
				entityName = "not";
				return true;

			case 0x00AD:
				entityName = "shy";
				return true;

			case 0x00AE:
				entityName = "reg";
				return true;

			case 0x00AF:
				entityName = "macr";
				return true;

			case 0x00B0:
				entityName = "deg";
				return true;

			case 0x00B1:
				entityName = "plusmn";
				return true;

			case 0x00B2:
				entityName = "sup2";
				return true;

			case 0x00B3:
				entityName = "sup3";
				return true;

			case 0x00B4:
				entityName = "acute";
				return true;

			case 0x00B5:
				entityName = "micro";
				return true;

			case 0x00B6:
				entityName = "para";
				return true;

			case 0x00B7:
				entityName = "middot";
				return true;

			case 0x00B8:
				entityName = "cedil";
				return true;

			case 0x00B9:
				entityName = "sup1";
				return true;

			case 0x00BA:
				entityName = "ordm";
				return true;

			case 0x00BB:
				entityName = "raquo";
				return true;

			case 0x00BC:
				entityName = "frac14";
				return true;

			case 0x00BD:
				entityName = "frac12";
				return true;

			case 0x00BE:
				entityName = "frac34";
				return true;

			case 0x00BF:
				entityName = "iquest";
				return true;

			case 0x00C0:
				entityName = "Agrave";
				return true;

			case 0x00C1:
				entityName = "Aacute";
				return true;

			case 0x00C2:
				entityName = "Acirc";
				return true;

			case 0x00C3:
				entityName = "Atilde";
				return true;

			case 0x00C4:
				entityName = "Auml";
				return true;

			case 0x00C5:
				entityName = "Aring";
				return true;

			case 0x00C6:
				entityName = "AElig";
				return true;

			case 0x00C7:
				entityName = "Ccedil";
				return true;

			case 0x00C8:
				entityName = "Egrave";
				return true;

			case 0x00C9:
				entityName = "Eacute";
				return true;

			case 0x00CA:
				entityName = "Ecirc";
				return true;

			case 0x00CB:
				entityName = "Euml";
				return true;

			case 0x00CC:
				entityName = "Igrave";
				return true;

			case 0x00CD:
				entityName = "Iacute";
				return true;

			case 0x00CE:
				entityName = "Icirc";
				return true;

			case 0x00CF:
				entityName = "Iuml";
				return true;

			case 0x00D0:
				entityName = "ETH";
				return true;

			case 0x00D1:
				entityName = "Ntilde";
				return true;

			case 0x00D2:
				entityName = "Ograve";
				return true;

			case 0x00D3:
				entityName = "Oacute";
				return true;

			case 0x00D4:
				entityName = "Ocirc";
				return true;

			case 0x00D5:
				entityName = "Otilde";
				return true;

			case 0x00D6:
				entityName = "Ouml";
				return true;

			case 0x00D7:
				entityName = "times";
				return true;

			case 0x00D8:
				entityName = "Oslash";
				return true;

			case 0x00D9:
				entityName = "Ugrave";
				return true;

			case 0x00DA:
				entityName = "Uacute";
				return true;

			case 0x00DB:
				entityName = "Ucirc";
				return true;

			case 0x00DC:
				entityName = "Uuml";
				return true;

			case 0x00DD:
				entityName = "Yacute";
				return true;

			case 0x00DE:
				entityName = "THORN";
				return true;

			case 0x00DF:
				entityName = "szlig";
				return true;

			case 0x00E0:
				entityName = "agrave";
				return true;

			case 0x00E1:
				entityName = "aacute";
				return true;

			case 0x00E2:
				entityName = "acirc";
				return true;

			case 0x00E3:
				entityName = "atilde";
				return true;

			case 0x00E4:
				entityName = "auml";
				return true;

			case 0x00E5:
				entityName = "aring";
				return true;

			case 0x00E6:
				entityName = "aelig";
				return true;

			case 0x00E7:
				entityName = "ccedil";
				return true;

			case 0x00E8:
				entityName = "egrave";
				return true;

			case 0x00E9:
				entityName = "eacute";
				return true;

			case 0x00EA:
				entityName = "ecirc";
				return true;

			case 0x00EB:
				entityName = "euml";
				return true;

			case 0x00EC:
				entityName = "igrave";
				return true;

			case 0x00ED:
				entityName = "iacute";
				return true;

			case 0x00EE:
				entityName = "icirc";
				return true;

			case 0x00EF:
				entityName = "iuml";
				return true;

			case 0x00F0:
				entityName = "eth";
				return true;

			case 0x00F1:
				entityName = "ntilde";
				return true;

			case 0x00F2:
				entityName = "ograve";
				return true;

			case 0x00F3:
				entityName = "oacute";
				return true;

			case 0x00F4:
				entityName = "ocirc";
				return true;

			case 0x00F5:
				entityName = "otilde";
				return true;

			case 0x00F6:
				entityName = "ouml";
				return true;

			case 0x00F7:
				entityName = "divide";
				return true;

			case 0x00F8:
				entityName = "oslash";
				return true;

			case 0x00F9:
				entityName = "ugrave";
				return true;

			case 0x00FA:
				entityName = "uacute";
				return true;

			case 0x00FB:
				entityName = "ucirc";
				return true;

			case 0x00FC:
				entityName = "uuml";
				return true;

			case 0x00FD:
				entityName = "yacute";
				return true;

			case 0x00FE:
				entityName = "thorn";
				return true;

			case 0x00FF:
				entityName = "yuml";
				return true;

			case 0x0152:
				entityName = "OElig";
				return true;

			case 0x0153:
				entityName = "oelig";
				return true;

			case 0x0160:
				entityName = "Scaron";
				return true;

			case 0x0161:
				entityName = "scaron";
				return true;

			case 0x0178:
				entityName = "Yuml";
				return true;

			case 0x0192:
				entityName = "fnof";
				return true;

			case 0x02C6:
				entityName = "circ";
				return true;

			case 0x02DC:
				entityName = "tilde";
				return true;

			case 0x0391:
				entityName = "Alpha";
				return true;

			case 0x0392:
				entityName = "Beta";
				return true;

			case 0x0393:
				entityName = "Gamma";
				return true;

			case 0x0394:
				entityName = "Delta";
				return true;

			case 0x0395:
				entityName = "Epsilon";
				return true;

			case 0x0396:
				entityName = "Zeta";
				return true;

			case 0x0397:
				entityName = "Eta";
				return true;

			case 0x0398:
				entityName = "Theta";
				return true;

			case 0x0399:
				entityName = "Iota";
				return true;

			case 0x039A:
				entityName = "Kappa";
				return true;

			case 0x039B:
				entityName = "Lambda";
				return true;

			case 0x039C:
				entityName = "Mu";
				return true;

			case 0x039D:
				entityName = "Nu";
				return true;

			case 0x039E:
				entityName = "Xi";
				return true;

			case 0x039F:
				entityName = "Omicron";
				return true;

			case 0x03A0:
				entityName = "Pi";
				return true;

			case 0x03A1:
				entityName = "Rho";
				return true;

			case 0x03A3:
				entityName = "Sigma";
				return true;

			case 0x03A4:
				entityName = "Tau";
				return true;

			case 0x03A5:
				entityName = "Upsilon";
				return true;

			case 0x03A6:
				entityName = "Phi";
				return true;

			case 0x03A7:
				entityName = "Chi";
				return true;

			case 0x03A8:
				entityName = "Psi";
				return true;

			case 0x03A9:
				entityName = "Omega";
				return true;

			case 0x03B1:
				entityName = "alpha";
				return true;

			case 0x03B2:
				entityName = "beta";
				return true;

			case 0x03B3:
				entityName = "gamma";
				return true;

			case 0x03B4:
				entityName = "delta";
				return true;

			case 0x03B5:
				entityName = "epsilon";
				return true;

			case 0x03B6:
				entityName = "zeta";
				return true;

			case 0x03B7:
				entityName = "eta";
				return true;

			case 0x03B8:
				entityName = "theta";
				return true;

			case 0x03B9:
				entityName = "iota";
				return true;

			case 0x03BA:
				entityName = "kappa";
				return true;

			case 0x03BB:
				entityName = "lambda";
				return true;

			case 0x03BC:
				entityName = "mu";
				return true;

			case 0x03BD:
				entityName = "nu";
				return true;

			case 0x03BE:
				entityName = "xi";
				return true;

			case 0x03BF:
				entityName = "omicron";
				return true;

			case 0x03C0:
				entityName = "pi";
				return true;

			case 0x03C1:
				entityName = "rho";
				return true;

			case 0x03C2:
				entityName = "sigmaf";
				return true;

			case 0x03C3:
				entityName = "sigma";
				return true;

			case 0x03C4:
				entityName = "tau";
				return true;

			case 0x03C5:
				entityName = "upsilon";
				return true;

			case 0x03C6:
				entityName = "phi";
				return true;

			case 0x03C7:
				entityName = "chi";
				return true;

			case 0x03C8:
				entityName = "psi";
				return true;

			case 0x03C9:
				entityName = "omega";
				return true;

			case 0x03D1:
				entityName = "thetasym";
				return true;

			case 0x03D2:
				entityName = "upsih";
				return true;

			case 0x03D6:
				entityName = "piv";
				return true;

			case 0x2002:
				entityName = "ensp";
				return true;

			case 0x2003:
				entityName = "emsp";
				return true;

			case 0x2009:
				entityName = "thinsp";
				return true;

			case 0x200C:
				entityName = "zwnj";
				return true;

			case 0x200D:
				entityName = "zwj";
				return true;

			case 0x200E:
				entityName = "lrm";
				return true;

			case 0x200F:
				entityName = "rlm";
				return true;

			case 0x2013:
				entityName = "ndash";
				return true;

			case 0x2014:
				entityName = "mdash";
				return true;

			case 0x2018:
				entityName = "lsquo";
				return true;

			case 0x2019:
				entityName = "rsquo";
				return true;

			case 0x201A:
				entityName = "sbquo";
				return true;

			case 0x201C:
				entityName = "ldquo";
				return true;

			case 0x201D:
				entityName = "rdquo";
				return true;

			case 0x201E:
				entityName = "bdquo";
				return true;

			case 0x2020:
				entityName = "dagger";
				return true;

			case 0x2021:
				entityName = "Dagger";
				return true;

			case 0x2022:
				entityName = "bull";
				return true;

			case 0x2026:
				entityName = "hellip";
				return true;

			case 0x2030:
				entityName = "permil";
				return true;

			case 0x2032:
				entityName = "prime";
				return true;

			case 0x2033:
				entityName = "Prime";
				return true;

			case 0x2194:
				entityName = "lrarr";
				return true;

			case 0x2191:
				entityName = "uarr";
				return true;

			case 0x21D2:
				entityName = "rArr";
				return true;

			case 0x21D3:
				entityName = "dArr";
				return true;

			case 0x21D4:
				entityName = "hArr";
				return true;

			case 0x2200:
				entityName = "forall";
				return true;

			case 0x2202:
				entityName = "part";
				return true;

			case 0x2203:
				entityName = "exist";
				return true;

			case 0x2205:
				entityName = "empty";
				return true;

			case 0x2207:
				entityName = "nabla";
				return true;

			case 0x2208:
				entityName = "isin";
				return true;

			case 0x2209:
				entityName = "notin";
				return true;

			case 0x220B:
				entityName = "ni";
				return true;

			case 0x220F:
				entityName = "prod";
				return true;

			case 0x2211:
				entityName = "sum";
				return true;

			case 0x2212:
				entityName = "minus";
				return true;

			case 0x2217:
				entityName = "lowast";
				return true;

			case 0x221A:
				entityName = "radic";
				return true;

			case 0x221D:
				entityName = "prop";
				return true;

			case 0x221E:
				entityName = "infin";
				return true;

			case 0x2220:
				entityName = "ang";
				return true;

			case 0x2227:
				entityName = "and";
				return true;

			case 0x2228:
				entityName = "or";
				return true;

			case 0x2229:
				entityName = "cap";
				return true;

			case 0x222A:
				entityName = "cup";
				return true;

			case 0x222B:
				entityName = "int";
				return true;

			case 0x2234:
				entityName = "there4";
				return true;

			case 0x223C:
				entityName = "sim";
				return true;

			case 0x2245:
				entityName = "cong";
				return true;

			case 0x2248:
				entityName = "asymp";
				return true;

			case 0x2260:
				entityName = "ne";
				return true;

			case 0x2261:
				entityName = "equiv";
				return true;

			case 0x2264:
				entityName = "le";
				return true;

			case 0x2265:
				entityName = "ge";
				return true;

			case 0x2282:
				entityName = "sub";
				return true;

			case 0x2283:
				entityName = "sup";
				return true;

			case 0x2284:
				entityName = "nsub";
				return true;

			case 0x2286:
				entityName = "sube";
				return true;

			case 0x2287:
				entityName = "supe";
				return true;

			case 0x2295:
				entityName = "oplus";
				return true;

			case 0x2297:
				entityName = "otimes";
				return true;

			case 0x22A5:
				entityName = "perp";
				return true;

			case 0x22C5:
				entityName = "sdot";
				return true;

			case 0x2308:
				entityName = "lceil";
				return true;

			case 0x2309:
				entityName = "rceil";
				return true;

			case 0x230A:
				entityName = "lfloor";
				return true;

			case 0x230B:
				entityName = "rfloor";
				return true;

			case 0x2329:
				entityName = "lang";
				return true;

			case 0x232A:
				entityName = "rang";
				return true;

			case 0x25CA:
				entityName = "loz";
				return true;

			case 0x2660:
				entityName = "spades";
				return true;

			case 0x2663:
				entityName = "clubs";
				return true;

			case 0x2665:
				entityName = "hearts";
				return true;

			case 0x2666:
				entityName = "diams";
				return true;

			default:
				break;
		}

		// Unknown code points report null with false. EncodeHtml then writes a decimal reference
		// or the character itself.
		entityName = null;
		return false;
	}

	/// <summary>
	/// Characters that UrlEncode copies without escaping: the eight marks listed below plus ASCII
	/// letters and digits. Anything else, '~' and non-ASCII letters included, is escaped.
	/// </summary>
	private static bool IsUnreserved(char c)
	{
		switch (c)
		{
			case '-':
			case '_':
			case '.':
			case '!':
			case '\'':
			case '(':
			case ')':
			case '*':
				return true;
		}

		// Only the ASCII ranges count here, so a letter such as 'é' is not unreserved even though
		// char.IsLetter would accept it.
		if ((((c >= 'a') && (c <= 'z')) || ((c >= 'A') && (c <= 'Z'))) || ((c >= '0') && (c <= '9')))
			return true;

		return false;
	}

	#endregion Entity resolution helpers

	#region XML utilities

	public static bool IsWhitespaceChar(char c)
	{
		// Array.BinarySearch is correct only while WhitespaceChars stays sorted ascending (9, 10,
		// 12, 13, 32). Adding an entry out of order would make some lookups miss.
		return (Array.BinarySearch(HtmlCodec.WhitespaceChars, c) >= 0);
	}

	public static bool IsAllWhitespace(string input)
	{
		// A null or empty string counts as all whitespace, because the loop never runs and the
		// method returns true.
		if (input != null)
		{
			for (int i = 0; i < input.Length; i++)
			{
				if (!HtmlCodec.IsWhitespaceChar(input[i]))
					return false;
			}
		}

		return true;
	}

	#endregion XML utilities

	#region Node utilities

	public static void MoveNode(MarkupNode node, MarkupNode newParent)
	{
		// Appends at the end of newParent. The count is taken before the node is detached, so if
		// the node already belongs to newParent the index is one past the end after removal; the
		// clamp in the other overload turns that into an append. A null newParent uses index 0 and
		// only detaches the node.
		MoveNode(node, newParent, newParent?.GetChildren().Count ?? 0);
	}

	public static void MoveNode(MarkupNode node, MarkupNode newParent, int newParentIndex)
	{
		// The node is removed from its current parent first, so newParentIndex is read against the
		// list without it. Moving within one parent from [x, node, y] to index 2 gives [x, y] and
		// then [x, y, node].
		if (node.GetParent() is MarkupNode parent)
			parent.GetChildren().Remove(node);

		if (newParent != null)
		{
			// An index past the end is clamped to Count, which appends the node.
			newParent.GetChildren().Insert(newParentIndex <= newParent.GetChildren().Count ? newParentIndex : newParent.GetChildren().Count, node);
		}
	}

	#endregion Node utilities

	#region Text utilities

	public static void AppendText(MarkupNode node, TextBuffer text)
	{
		// If the last child is a text node, the new text is merged into that existing buffer, and
		// the passed TextBuffer itself is not attached. This keeps adjacent text in one node.
		// Otherwise the buffer is added as a new last child.
		if (node.GetChildren().Count > 0 && node.GetChildren()[node.GetChildren().Count - 1].GetKind() == NodeKind2.Text)
			((TextBuffer)node.GetChildren()[node.GetChildren().Count - 1]).AppendText(text.GetText());
		else
			node.GetChildren().Add(text);
	}

	public static void InsertText(MarkupNode node, int position, TextBuffer text)
	{
		// An empty child list, or a position at or past the end, appends the buffer as a new
		// child. Unlike AppendText, this path does not merge with a trailing text node.
		if (node.GetChildren().Count == 0 || position >= node.GetChildren().Count)
		{
			node.GetChildren().Add(text);
			return;
		}

		// The preceding sibling is preferred for merging, then the following one. When neither
		// neighbour is text, the else branch below inserts the node at the requested position.
		if (position > 0 && node.GetChildren()[position - 1] is TextBuffer firstText)
		{
			firstText.AppendText(text.GetText());
		}
		else if (node.GetChildren()[position] is TextBuffer secondText)
		{
			// Prepending keeps the inserted text ahead of the following node's existing content,
			// which is its order in the document.
			secondText.PrependText(text.GetText());
		}
		else
		{
			node.GetChildren().Insert(position, text);
		}
	}

	#endregion Text utilities

	#region Escaping & Unescaping

	/// <summary>
	/// Null and empty input are returned as given, so null stays null rather than becoming an empty
	/// string.
	/// </summary>
	public static string EncodeHtml(string s)
	{
		if (string.IsNullOrEmpty(s))
			return s;

		var sb = new StringBuilder();
		EncodeHtml(s, sb);

		return sb.ToString();
	}

	/// <summary>
	/// Each UTF-16 unit is tried first as a named entity, so "a&lt;b" becomes "a&amp;lt;b" and "'"
	/// becomes "&amp;apos;". A unit with no name either becomes a decimal reference or is copied
	/// literally. For example, U+20AC has no case in TryGetHtmlEntity and is not a surrogate, so it
	/// passes through as the character itself.
	/// </summary>
	public static void EncodeHtml(string s, StringBuilder result)
	{
		if (string.IsNullOrEmpty(s))
			return;

		for (int i = 0; i < s.Length; i++)
		{
			var c = s[i];

			// The char widens to int for the lookup, so the value compared is the UTF-16 unit
			// itself.
			if (TryGetHtmlEntity(c, out string name))
			{
				result.Append('&');
				result.Append(name);
				result.Append(';');
			}
			else
			{
				// A value of -1 means "copy the character literally"; any non-negative value is
				// written as "&#n;".
				int code = -1;

				if (c >= 160 && c < 256)
				{
					code = c;
				}
				else if (char.IsSurrogate(c))
				{
					// A valid pair advances i onto the low surrogate, so the pair is emitted once
					// as a single reference. An unpaired surrogate returns 0xFFFD, which the next
					// test turns back into -1, so the raw surrogate unit is appended unchanged.
					code = ReadXmlSurrogatePair(s, ref i);

					if (code < 0x10000)
						code = -1;
				}

				if (code >= 0)
				{
					result.Append('&');
					result.Append('#');
					// Invariant culture keeps the digits ASCII, for example "&#128512;" for
					// U+1F600.
					result.Append(code.ToString(CultureInfo.InvariantCulture));
					result.Append(';');
				}
				else
				{
					result.Append(c);
				}
			}
		}
	}

	/// <summary>
	/// The string is returned as the same instance when it is null, empty, or contains neither
	/// '&amp;' nor a surrogate, which avoids allocating a StringBuilder.
	/// </summary>
	public static string DecodeHtml(string input)
	{
		if (string.IsNullOrEmpty(input) || !HtmlCodec.HasXmlEntities(input))
			return input;

		var result = new StringBuilder();
		DecodeHtml(input, result);

		return result.ToString();
	}

	/// <remarks>http://www.w3.org/TR/2000/REC-xml-20001006#sec-predefined-ent
	/// http://www.w3.org/TR/2000/REC-xml-20001006#charencoding
	/// http://www.w3.org/TR/2000/REC-xml-20001006#sec-terminology</remarks>
	public static void DecodeHtml(string input, StringBuilder result)
	{
		// Null or empty input appends nothing.
		if (string.IsNullOrEmpty(input))
			return;

		// With nothing to decode, the whole input is copied in one call instead of char by char.
		if (!HtmlCodec.HasXmlEntities(input))
		{
			result.Append(input);
			return;
		}

		// Characters that are not part of a resolved entity, including an '&' that starts no valid
		// reference, fall through to the single Append at the bottom of the loop.
		for (int i = 0; i < input.Length; i++)
		{
			int code;
			uint unicodeScalarValue;
			bool success;

			char c = input[i];

			if (c == '&')
			{
				// This finds the nearest ';' or '&' after the current '&'. If another '&' comes
				// first, there is no complete entity, so "a & b &amp;" leaves the first '&' as
				// literal text.
				var semicolonIndex = input.IndexOfAny(EntitiesStartingCharacters, i + 1);

				// IndexOfAny returns -1 when neither character follows. Because the search starts
				// at i + 1, any hit is greater than zero. Only a ';' makes a candidate, so "&amp;"
				// yields the entity name "amp".
				if (semicolonIndex > 0 && input[semicolonIndex] == ';')
				{
					string entityName = input.Substring(i + 1, semicolonIndex - i - 1);

					// A '#' followed by at least one more character is a numeric reference. "&#;"
					// has the name "#" of length 1, so it takes the named branch, fails lookup and
					// is copied literally.
					if (entityName.Length > 1 && entityName[0] == '#')
					{
						// The 'x' or 'X' form is hexadecimal: "&#x41;" parses "41" as 0x41 and
						// gives 'A'. "&#x;" leaves an empty string, which fails to parse.
						if (entityName[1] == 'x' || entityName[1] == 'X')
						{
							success = uint.TryParse(entityName.Substring(2), NumberStyles.AllowHexSpecifier, NumberFormatInfo.InvariantInfo, out unicodeScalarValue);
						}
						else
						{
							// The decimal form parses everything after '#': "&#65;" gives 65,
							// which is 'A'. Parsing into uint rejects a leading minus sign.
							success = uint.TryParse(entityName.Substring(1), NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out unicodeScalarValue);
						}

						// Values in the surrogate range D800–DFFF or above 0x10FFFF are rejected.
						// A rejected or unparsable numeric reference skips the code below, so only
						// its '&' is appended, and the remaining characters such as "#xD800;" are
						// copied one by one on later iterations, leaving the text as written. A
						// value of 0 is accepted.
						if (success)
							success = (unicodeScalarValue < 0xD800) || (0xDFFF < unicodeScalarValue && unicodeScalarValue <= 0x10_FFFF);

						if (success)
						{
							if (unicodeScalarValue <= 0xFFFF)
							{
								// Numeric references in the 0x80–0xFF range are read as
								// Windows-1252 bytes, not as Latin-1 code points. For example,
								// "&#150;" yields the character for byte 0x96 in code page 1252.
								if (unicodeScalarValue >= 0x80 && unicodeScalarValue < 0x100)
								{
									result.Append(DefaultEncoding.GetString(new byte[] { (byte)unicodeScalarValue }));
								}
								else
								{
									result.Append((char)unicodeScalarValue);
								}
							}
							else // 0x010000–0x10FFFF Unicode Scalar Values
							{
								// Values above 0xFFFF need two UTF-16 units; for example,
								// "&#x1F600;" appends D83D and then DE00.
								HtmlCodec.CreateXmlSurrogatePair(unicodeScalarValue, out char high, out char low);
								result.Append(high);
								result.Append(low);
							}

							// Setting i to the ';' index makes the loop's increment resume right
							// after the reference.
							i = semicolonIndex;
							continue;
						}
					}
					else
					{
						// i is moved past the ';' before the lookup, so both outcomes consume the
						// whole "&name;" span.
						i = semicolonIndex;

						if (HtmlCodec.TryDecodeHtmlEntity(entityName, out code))
						{
							// On success, c becomes the decoded character and is appended by the
							// shared Append at the bottom of the loop.
							c = (char)code;
						}
						else
						{
							// An unknown name is written back exactly, so "&foo;" stays "&foo;".
							// Case matters, so "&AMP;" also stays as written.
							result.Append('&');
							result.Append(entityName);
							result.Append(';');
							continue;
						}
					}
				}
			}

			result.Append(c);
		}
	}

	/// <summary>
	/// Null and empty input are returned as given.
	/// </summary>
	public static string UrlEncode(string s)
	{
		if (string.IsNullOrEmpty(s))
			return s;

		var sb = new StringBuilder();
		HtmlCodec.UrlEncode(s, sb);

		return sb.ToString();
	}

	/// <summary>
	/// Unlike the string overload, this one does not check for null; iterating a null s throws.
	/// Each UTF-16 unit is handled on its own.
	/// </summary>
	public static void UrlEncode(string s, StringBuilder result)
	{
		foreach (char c in s)
		{
			if (HtmlCodec.IsUnreserved(c))
			{
				result.Append(c);
			}
			else if (c == ' ')
			{
				// A space becomes '+', the form-encoding convention that UrlDecode reverses.
				result.Append('+');
			}
			else if (c > 0xFF)
			{
				// Units above 0xFF are written as one "%" group per UTF-8 byte; for example, '€'
				// (U+20AC) gives the three bytes E2, 82 and AC.
				foreach (byte b in Encoding.UTF8.GetBytes(new[] { c }))
				{
					result.Append('%');
					result.Append(b.ToString(HtmlCodec.SixteenString, CultureInfo.InvariantCulture));
				}
			}
			else
			{
				// Each byte is formatted with SixteenString under the invariant culture.
				result.Append('%');
				// Characters up to 0xFF are written as a single byte.
				result.Append(((byte)c).ToString(HtmlCodec.SixteenString, CultureInfo.InvariantCulture));
			}
		}
	}

	/// <summary>
	/// Null and empty input are returned as given.
	/// </summary>
	public static string UrlDecode(string s)
	{
		if (string.IsNullOrEmpty(s))
			return s;

		var result = new StringBuilder();
		HtmlCodec.UrlDecode(s, result);

		return result.ToString();
	}

	/// <summary>
	/// Each "%hh" turns into one char with that byte's value, 0–255. Multi-byte UTF-8 escapes are
	/// therefore not recombined, which matches UrlEncode's single-byte branch only for characters
	/// up to 0xFF. A '%' with fewer than two characters after it makes Substring throw, and non-hex
	/// digits make byte.Parse throw.
	/// </summary>
	public static void UrlDecode(string s, StringBuilder result)
	{
		for (int i = 0; i < s.Length; i++)
		{
			char c = s[i];

			if (c == '+')
			{
				result.Append(' ');
			}
			else if (c == '%')
			{
				result.Append((char)byte.Parse(s.Substring(i + 1, 2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture));
				// Together with the loop's own increment, this skips the '%' and both hex digits.
				i += 2;
			}
			else
			{
				result.Append(c);
			}
		}
	}

	/// <summary>
	/// Removes tab, LF, CR and space, but not form feed, which WhitespaceChars does include. Each
	/// '%' is dropped together with the two characters after it, without decoding them. For
	/// example, "a %20b" gives "ab". A null s throws.
	/// </summary>
	public static string StripWhitespaceAndEscapes(string s)
	{
		var result = new StringBuilder();
		for (int i = 0; i < s.Length; i++)
		{
			char c = s[i];
			switch (c)
			{
				case '\t':
				case '\n':
				case '\r':
				case ' ':
					continue;
			}

			if (c == '%')
			{
				// The two characters after '%' are skipped, not decoded. A '%' near the end simply
				// ends the loop, because i then passes the length.
				i += 2;
			}
			else
			{
				result.Append(c);
			}
		}

		return result.ToString();
	}

	/// <summary>
	/// On success the result is normally 0xAARRGGBB with alpha 0xFF, but the rgba branch packs red,
	/// green, blue, alpha from the top byte down. A null s throws at Trim. A hex or rgb string that
	/// fails to parse does not fall back to the named-color lookup; it ends with false and 0.
	/// </summary>
	public static bool TryParseColor(string s, out int color)
	{
		s = s.Trim(WhitespaceChars);

		// Any string that begins with HtmlCodec.Unspecified, in any letter case, fails at once
		// with color 0.
		if (s.StartsWith(HtmlCodec.Unspecified, StringComparison.OrdinalIgnoreCase))
		{
			color = default;
			return false;
		}

		if (s.Length > 0 && s[0] == '#')
		{
			s = s.Substring(1);

			if (s.Length == 3)
			{
				// Shorten code is 4-bit-per-channel string format like #rgb: #369 results in #336699.
				// https://en.wikipedia.org/wiki/Web_colors#Shorthand_hexadecimal_form
				s = new string(new char[] { s[0], s[0], s[1], s[1], s[2], s[2] });
			}

			int hexadecimal;
			// "#FF0000" parses to 0x00FF0000, and the OR gives 0xFFFF0000. Eight hex digits also
			// parse, as a possibly negative int, but the OR forces the top byte to 0xFF, so any
			// alpha in the string is overwritten. An empty string after '#' fails to parse.
			if (int.TryParse(s, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out hexadecimal))
			{
				color = unchecked((int)0xFF000000) | hexadecimal;
				return true;
			}
		}
		else if (s.StartsWith(HtmlCodec.rgb_paren, StringComparison.OrdinalIgnoreCase)
			&& s.EndsWith(')'))
		{
			// The first four characters and the closing ')' are cut off, and the rest is split on
			// commas. Exactly three parts must parse as integers, or the method falls through to
			// return false.
			string[] values = s.Substring(4, s.Length - 5).Split(',');

			int red;
			int green;
			int blue;

			if (values.Length == 3
				&& TokenParser.TryParseInt(values[0], out red)
				&& TokenParser.TryParseInt(values[1], out green)
				&& TokenParser.TryParseInt(values[2], out blue))
			{
				// The (byte) casts keep only the low eight bits of each component. Values 255, 0,
				// 10 give 0xFFFF000A.
				color = unchecked((int)0xFF000000) | ((byte)red << 16) | ((byte)green << 8) | ((byte)blue);
				return true;
			}
		}
		else if (s.StartsWith(HtmlCodec.rgba_paren, StringComparison.OrdinalIgnoreCase)
			&& s.EndsWith(')'))
		{
			// The first five characters and the closing ')' are cut off. Exactly four integer
			// parts are required, and alpha is read as an integer, not a fraction.
			string[] values = s.Substring(5, s.Length - 6).Split(',');

			int red;
			int green;
			int blue;
			int alpha;

			if (values.Length == 4
				&& TokenParser.TryParseInt(values[0], out red)
				&& TokenParser.TryParseInt(values[1], out green)
				&& TokenParser.TryParseInt(values[2], out blue)
				&& TokenParser.TryParseInt(values[3], out alpha))
			{
				// The packing differs from every other branch: red sits in the top byte and alpha
				// in the lowest. Values 255, 0, 0, 128 give 0xFF000080.
				color = ((byte)red << 24) | ((byte)green << 16) | ((byte)blue << 8) | ((byte)alpha);
				return true;
			}
		}
		else if (NamedColors.TryGetValue(s, out int namedColor))
		{
			// The table's 24-bit value gets alpha 0xFF, so "Red" gives 0xFFFF0000.
			color = namedColor | unchecked((int)0xFF000000);
			return true;
		}
		else if (s.Equals(HtmlCodec.Transparent, StringComparison.OrdinalIgnoreCase))
		{
			// The result is white with alpha 0, so it is distinguishable from the 0 returned on
			// failure.
			color = unchecked((int)0x00FFFFFF);
			return true;
		}

		// This point is reached by unknown names and by hex, rgb or rgba strings whose parts fail
		// to parse.
		color = default;
		return false;
	}

	#endregion Escaping & Unescaping
}
