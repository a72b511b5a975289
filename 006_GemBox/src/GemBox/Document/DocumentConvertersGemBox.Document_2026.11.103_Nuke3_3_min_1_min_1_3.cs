/*
 * Converts between the text tokens held in ResourceStrings (looked up by integer key) and the
 * document model's enums, measures, colors, paddings, locale tags and primitive values. The
 * parsers compare the input against the looked-up tokens in order, using ordinal string equality,
 * and fall back to a default value or to null when nothing matches. The formatters switch over the
 * enum and write a token back. Many pairs are not exact inverses: several input tokens can
 * collapse onto one enum value, and several enum values can share one output token, so a round
 * trip can change the value. Length text flows from ParseMeasure through ParseLengthValue and
 * TryParseLength to LengthUnitConverter. ParsePadding builds on ParseMeasure. The class keeps no
 * state, so calls can be made in any order.
 */
using System;
using System.Globalization;
using System.Linq;
using GemBox.Document.Tables;

namespace GemBox.Document
{
	/// <summary>
	/// Declared internal, so these extension methods are reachable only from inside this assembly.
	/// </summary>
	internal static class DocumentConverters
	{
		/// <summary>
		/// Returns the token keyed -1865338513 only when value equals the token keyed -1864960431.
		/// Any other input gives null, including null, because string equality does not throw on
		/// null.
		/// </summary>
		public static string ResolveNoneMode(this string value)
		{
			string text;
			if (value == ResourceStrings.GetString(-1864960431))
			{
				text = ResourceStrings.GetString(-1865338513);
			}
			else
			{
				text = null;
			}
			return text;
		}

		/// <summary>
		/// Maps the token keyed -1865222999 to the one keyed -1864960431, which is the only input
		/// ResolveNoneMode accepts. Calling this method and then ResolveNoneMode therefore carries
		/// the first token to the -1865338513 token. Anything else gives null. The accepted token
		/// is also NextListLevelMode's fallback output.
		/// </summary>
		public static string ReverseCheckState(this string value)
		{
			string text;
			if (value == ResourceStrings.GetString(-1865222999))
			{
				text = ResourceStrings.GetString(-1864960431);
			}
			else
			{
				text = null;
			}
			return text;
		}

		/// <summary>
		/// The Next*Mode methods share one shape. The token keyed -1865410672 maps to a
		/// mode-specific token, and every other input, null included, maps to a fallback token, so
		/// no branch returns null. The matching Previous*Mode method undoes only the first mapping.
		/// </summary>
		public static string NextTextFlowMode(this string value)
		{
			string text;
			if (value == ResourceStrings.GetString(-1865410672))
			{
				text = ResourceStrings.GetString(-1864960383);
			}
			else
			{
				text = ResourceStrings.GetString(-1865223131);
			}
			return text;
		}

		/// <summary>
		/// Reverses only the matched branch of NextTextFlowMode. Trace: the -1865410672 token
		/// becomes -1864960383 through Next and -1865410672 again through Previous. Any other input
		/// becomes the fallback -1865223131 through Next, and that gives null here.
		/// </summary>
		public static string PreviousTextFlowMode(this string value)
		{
			string text;
			if (value == ResourceStrings.GetString(-1864960383))
			{
				text = ResourceStrings.GetString(-1865410672);
			}
			else
			{
				text = null;
			}
			return text;
		}

		/// <summary>
		/// Same shape as NextTextFlowMode. Its fallback (-1864960259) is not accepted by
		/// PreviousTableCellMode, so that method reads it back as null.
		/// </summary>
		public static string NextTableCellMode(this string value)
		{
			string text;
			if (value == ResourceStrings.GetString(-1865410672))
			{
				text = ResourceStrings.GetString(-1864960376);
			}
			else
			{
				text = ResourceStrings.GetString(-1864960259);
			}
			return text;
		}

		public static string PreviousTableCellMode(this string value)
		{
			string text;
			if (value == ResourceStrings.GetString(-1864960376))
			{
				text = ResourceStrings.GetString(-1865410672);
			}
			else
			{
				text = null;
			}
			return text;
		}

		/// <summary>
		/// Has no Previous counterpart in this class. Its matched output (-1864960285) is one of
		/// the two tokens that NextCellVerticalMode turns back into the -1865410672 token. Its
		/// fallback is the token that ReverseCheckState accepts.
		/// </summary>
		public static string NextListLevelMode(this string value)
		{
			string text;
			if (value == ResourceStrings.GetString(-1865410672))
			{
				text = ResourceStrings.GetString(-1864960285);
			}
			else
			{
				text = ResourceStrings.GetString(-1865222999);
			}
			return text;
		}

		/// <summary>
		/// Two different inputs converge on the -1865410672 token, and anything else, null
		/// included, gives null. Trace: NextListLevelMode applied to the -1865410672 token yields
		/// -1864960285, and passing that here yields -1865410672 again.
		/// </summary>
		public static string NextCellVerticalMode(this string value)
		{
			string text;
			if (value == ResourceStrings.GetString(-1864960278))
			{
				text = ResourceStrings.GetString(-1865410672);
			}
			else if (value == ResourceStrings.GetString(-1864960285))
			{
				text = ResourceStrings.GetString(-1865410672);
			}
			else
			{
				text = null;
			}
			return text;
		}

		/// <summary>
		/// Follows the Next/Previous pairing. PreviousCellSpanMode reverses only the matched output
		/// -1865289289, and the fallback -1865225350 reads back as null.
		/// </summary>
		public static string NextCellSpanMode(this string value)
		{
			string text;
			if (value == ResourceStrings.GetString(-1865410672))
			{
				text = ResourceStrings.GetString(-1865289289);
			}
			else
			{
				text = ResourceStrings.GetString(-1865225350);
			}
			return text;
		}

		public static string PreviousCellSpanMode(this string value)
		{
			string text;
			if (value == ResourceStrings.GetString(-1865289289))
			{
				text = ResourceStrings.GetString(-1865410672);
			}
			else
			{
				text = null;
			}
			return text;
		}

		/// <summary>
		/// Pairs with PreviousFrameMode. The fallback output (-1865223982) is not accepted there,
		/// so it reads back as null.
		/// </summary>
		public static string NextFrameMode(this string value)
		{
			string text;
			if (value == ResourceStrings.GetString(-1865410672))
			{
				text = ResourceStrings.GetString(-1864960303);
			}
			else
			{
				text = ResourceStrings.GetString(-1865223982);
			}
			return text;
		}

		public static string PreviousFrameMode(this string value)
		{
			string text;
			if (value == ResourceStrings.GetString(-1864960303))
			{
				text = ResourceStrings.GetString(-1865410672);
			}
			else
			{
				text = null;
			}
			return text;
		}

		/// <summary>
		/// Pairs with PreviousSectionMode. Only the matched output -1864960296 survives the reverse
		/// step.
		/// </summary>
		public static string NextSectionMode(this string value)
		{
			string text;
			if (value == ResourceStrings.GetString(-1865410672))
			{
				text = ResourceStrings.GetString(-1864960296);
			}
			else
			{
				text = ResourceStrings.GetString(-1864960307);
			}
			return text;
		}

		public static string PreviousSectionMode(this string value)
		{
			string text;
			if (value == ResourceStrings.GetString(-1864960296))
			{
				text = ResourceStrings.GetString(-1865410672);
			}
			else
			{
				text = null;
			}
			return text;
		}

		/// <summary>
		/// Pairs with PreviousHeaderMode. Only the matched output -1865324780 survives the reverse
		/// step.
		/// </summary>
		public static string NextHeaderMode(this string value)
		{
			string text;
			if (value == ResourceStrings.GetString(-1865410672))
			{
				text = ResourceStrings.GetString(-1865324780);
			}
			else
			{
				text = ResourceStrings.GetString(-1865225688);
			}
			return text;
		}

		public static string PreviousHeaderMode(this string value)
		{
			string text;
			if (value == ResourceStrings.GetString(-1865324780))
			{
				text = ResourceStrings.GetString(-1865410672);
			}
			else
			{
				text = null;
			}
			return text;
		}

		/// <summary>
		/// Pairs with PreviousPageNumberMode. Only the matched output -1864960717 survives the
		/// reverse step, and the fallback -1864960712 reads back as null.
		/// </summary>
		public static string NextPageNumberMode(this string value)
		{
			string text;
			if (value == ResourceStrings.GetString(-1865410672))
			{
				text = ResourceStrings.GetString(-1864960717);
			}
			else
			{
				text = ResourceStrings.GetString(-1864960712);
			}
			return text;
		}

		public static string PreviousPageNumberMode(this string value)
		{
			string text;
			if (value == ResourceStrings.GetString(-1864960717))
			{
				text = ResourceStrings.GetString(-1865410672);
			}
			else
			{
				text = null;
			}
			return text;
		}

		/// <summary>
		/// Recognises ten tokens, two of which both mean None. Null and unrecognised text also give
		/// None, so the result cannot tell an explicit None from unknown text. FormatBorderStyle
		/// writes None back with the -1865193199 token, not the -1865410171 one.
		/// </summary>
		public static BorderStyle ParseBorderStyle(this string value)
		{
			BorderStyle borderStyle;
			if (value == ResourceStrings.GetString(-1865193199))
			{
				borderStyle = BorderStyle.None;
			}
			else if (value == ResourceStrings.GetString(-1865410171))
			{
				borderStyle = BorderStyle.None;
			}
			else if (value == ResourceStrings.GetString(-1865404892))
			{
				borderStyle = BorderStyle.Dotted;
			}
			else if (value == ResourceStrings.GetString(-1865404905))
			{
				borderStyle = BorderStyle.Dashed;
			}
			else if (value == ResourceStrings.GetString(-1865404965))
			{
				borderStyle = BorderStyle.Single;
			}
			else if (value == ResourceStrings.GetString(-1865404480))
			{
				borderStyle = BorderStyle.Double;
			}
			else if (value == ResourceStrings.GetString(-1865341454))
			{
				borderStyle = BorderStyle.Engrave3D;
			}
			else if (value == ResourceStrings.GetString(-1865341554))
			{
				borderStyle = BorderStyle.Emboss3D;
			}
			else if (value == ResourceStrings.GetString(-1865405041))
			{
				borderStyle = BorderStyle.Inset;
			}
			else if (value == ResourceStrings.GetString(-1865405028))
			{
				borderStyle = BorderStyle.Outset;
			}
			else
			{
				borderStyle = BorderStyle.None;
			}
			return borderStyle;
		}

		/// <summary>
		/// Writes only the nine tokens ParseBorderStyle can read. Every style outside that set
		/// collapses onto one of them, and a format-then-parse round trip loses it. Example: Triple
		/// formats as the Double token and parses back as BorderStyle.Double, and Wave comes back
		/// as Single.
		/// </summary>
		public static string FormatBorderStyle(this BorderStyle value)
		{
			string text;
			switch (value)
			{
			case BorderStyle.None:
				text = ResourceStrings.GetString(-1865193199);
				break;
			case BorderStyle.Dotted:
				text = ResourceStrings.GetString(-1865404892);
				break;
			case BorderStyle.Dashed:
				text = ResourceStrings.GetString(-1865404905);
				break;
			case BorderStyle.Single:
				text = ResourceStrings.GetString(-1865404965);
				break;
			case BorderStyle.Double:
				text = ResourceStrings.GetString(-1865404480);
				break;
			case BorderStyle.Engrave3D:
				text = ResourceStrings.GetString(-1865341454);
				break;
			case BorderStyle.Emboss3D:
				text = ResourceStrings.GetString(-1865341554);
				break;
			case BorderStyle.Inset:
				text = ResourceStrings.GetString(-1865405041);
				break;
			case BorderStyle.Outset:
				text = ResourceStrings.GetString(-1865405028);
				break;
			// Triple, DotDash, DotDotDash, DoubleWave and all nine thick/thin gap styles reuse the
			// Double token.
			case BorderStyle.Triple:
				text = ResourceStrings.GetString(-1865404480);
				break;
			case BorderStyle.DotDash:
				text = ResourceStrings.GetString(-1865404480);
				break;
			case BorderStyle.DotDotDash:
				text = ResourceStrings.GetString(-1865404480);
				break;
			// Wave reuses the Single token.
			case BorderStyle.Wave:
				text = ResourceStrings.GetString(-1865404965);
				break;
			case BorderStyle.DoubleWave:
				text = ResourceStrings.GetString(-1865404480);
				break;
			// DashSmallGap and DashDotStroked both reuse the Dashed token.
			case BorderStyle.DashSmallGap:
				text = ResourceStrings.GetString(-1865404905);
				break;
			case BorderStyle.ThickThinLargeGap:
				text = ResourceStrings.GetString(-1865404480);
				break;
			case BorderStyle.ThickThinMediumGap:
				text = ResourceStrings.GetString(-1865404480);
				break;
			case BorderStyle.ThickThinSmallGap:
				text = ResourceStrings.GetString(-1865404480);
				break;
			case BorderStyle.ThinThickLargeGap:
				text = ResourceStrings.GetString(-1865404480);
				break;
			case BorderStyle.ThinThickMediumGap:
				text = ResourceStrings.GetString(-1865404480);
				break;
			case BorderStyle.ThinThickSmallGap:
				text = ResourceStrings.GetString(-1865404480);
				break;
			case BorderStyle.ThinThickThinLargeGap:
				text = ResourceStrings.GetString(-1865404480);
				break;
			case BorderStyle.ThinThickThinMediumGap:
				text = ResourceStrings.GetString(-1865404480);
				break;
			case BorderStyle.ThinThickThinSmallGap:
				text = ResourceStrings.GetString(-1865404480);
				break;
			case BorderStyle.DashDotStroked:
				text = ResourceStrings.GetString(-1865404905);
				break;
			// Any value without a case writes the Single token rather than None. This includes
			// integers cast to the enum outside its declared members.
			default:
				text = ResourceStrings.GetString(-1865404965);
				break;
			}
			return text;
		}

		/// <summary>
		/// Accepts the five tokens FormatNumberStyle writes. Anything else, null included, reads as
		/// Decimal, so styles such as DecimalZero or Chicago do not survive a round trip through
		/// text.
		/// </summary>
		public static NumberStyle ParseNumberStyle(this string value)
		{
			NumberStyle numberStyle;
			if (value == ResourceStrings.GetString(-1865220809))
			{
				numberStyle = NumberStyle.Decimal;
			}
			else if (value == ResourceStrings.GetString(-1865222754))
			{
				numberStyle = NumberStyle.LowerLetter;
			}
			else if (value == ResourceStrings.GetString(-1865222029))
			{
				numberStyle = NumberStyle.UpperLetter;
			}
			else if (value == ResourceStrings.GetString(-1865222922))
			{
				numberStyle = NumberStyle.LowerRoman;
			}
			else if (value == ResourceStrings.GetString(-1865224082))
			{
				numberStyle = NumberStyle.UpperRoman;
			}
			else
			{
				numberStyle = NumberStyle.Decimal;
			}
			return numberStyle;
		}

		/// <summary>
		/// A null style yields string.Empty rather than null, so callers concatenating the result
		/// need no null check.
		/// </summary>
		public static string FormatNumberStyle(this NumberStyle? value)
		{
			string text;
			if (value != null)
			{
				text = value.Value.FormatNumberStyle();
			}
			else
			{
				text = string.Empty;
			}
			return text;
		}

		/// <summary>
		/// Covers the same five styles ParseNumberStyle reads. Any other value, such as DecimalZero
		/// or Chicago, gives string.Empty, matching the nullable overload's result for null.
		/// </summary>
		public static string FormatNumberStyle(this NumberStyle value)
		{
			string text;
			switch (value)
			{
			case NumberStyle.Decimal:
				text = ResourceStrings.GetString(-1865220809);
				break;
			case NumberStyle.LowerLetter:
				text = ResourceStrings.GetString(-1865222754);
				break;
			case NumberStyle.UpperLetter:
				text = ResourceStrings.GetString(-1865222029);
				break;
			case NumberStyle.LowerRoman:
				text = ResourceStrings.GetString(-1865222922);
				break;
			case NumberStyle.UpperRoman:
				text = ResourceStrings.GetString(-1865224082);
				break;
			default:
				text = string.Empty;
				break;
			}
			return text;
		}

		/// <summary>
		/// Returns null unless value starts, under ordinal case-sensitive comparison, with the
		/// -1865374129 token and its inner text splits into exactly four measures. Value must not
		/// be null, because StartsWith is called on it directly.
		/// </summary>
		public static Padding? ParsePadding(this string value)
		{
			Padding? padding;
			if (!value.StartsWith(ResourceStrings.GetString(-1865374129), StringComparison.Ordinal))
			{
				padding = null;
			}
			else
			{
				// The inner text runs from index 5 up to, but not including, the last character. A
				// value of fewer than six characters reaching this line makes Substring throw
				// ArgumentOutOfRangeException.
				int num = 5;
				// The separator is a comma when StringExtensions.cviw returns true for the inner
				// text and ','; otherwise it is a space. Only one kind of separator is used for
				// the split.
				char separator = StringExtensions.cviw(value.Substring(num, value.Length - num - 1), ',') ? ',' : ' ';
				// Each part is trimmed and passed to ParseMeasure. That method returns points, or
				// a fraction for a percent unit, and throws InvalidOperationException on text it
				// cannot read, so a malformed part raises instead of yielding null. Two separators
				// in a row produce an empty part, which also reaches ParseMeasure.
				double[] values = (from part in value.Substring(num, value.Length - num - 1).Split(new char[]
				{
					separator
				})
				select part.Trim().ParseMeasure()).ToArray<double>();
				// Three or five parts give null rather than a partial padding.
				if (values.Length != 4)
				{
					padding = null;
				}
				else
				{
					// The input order is top, right, bottom, left, while the constructor takes
					// left first, which is why the indices are shuffled. Example: parts 1, 2, 3, 4
					// become left 4, top 1, right 2, bottom 3. FormatPadding writes the same
					// top-right-bottom-left order.
					padding = new Padding?(new Padding(values[3], values[0], values[1], values[2]));
				}
			}
			return padding;
		}

		/// <summary>
		/// A null padding gives null. Otherwise the non-nullable overload below does the work.
		/// </summary>
		public static string FormatPadding(this Padding? value)
		{
			string text;
			if (value != null)
			{
				text = value.GetValueOrDefault().FormatPadding();
			}
			else
			{
				text = null;
			}
			return text;
		}

		/// <summary>
		/// Treats each side as points, converts it to inches, formats it with FormatDouble and
		/// suffixes the inch token. The four sides are joined in top, right, bottom, left order
		/// between an opening token, three separator tokens and a closing token.
		/// </summary>
		public static string FormatPadding(this Padding value)
		{
			string text = value.Top.FormatInches(LengthUnit.Point);
			string text2 = value.Right.FormatInches(LengthUnit.Point);
			string text3 = value.Bottom.FormatInches(LengthUnit.Point);
			string text4 = value.Left.FormatInches(LengthUnit.Point);
			return ResourceStrings.GetString(-1865297431) + text + ResourceStrings.GetString(-1865244128) + text2 + ResourceStrings.GetString(-1865244128) + text3 + ResourceStrings.GetString(-1865244128) + text4 + ResourceStrings.GetString(-1865221033);
		}

		/// <summary>
		/// Null stays null. Otherwise the non-nullable overload scales the value against size.
		/// </summary>
		public static Padding? ToAbsolutePadding(this RelativePadding? value, Size size)
		{
			Padding? padding;
			if (value == null)
			{
				padding = null;
			}
			else
			{
				padding = new Padding?(value.GetValueOrDefault().ToAbsolutePadding(size));
			}
			return padding;
		}

		/// <summary>
		/// Horizontal sides scale by width and vertical sides by height. Example: Left 0.1 and Top
		/// 0.25 with a 200 by 40 size give Left 20 and Top 10.
		/// </summary>
		public static Padding ToAbsolutePadding(this RelativeRectangle value, Size size)
		{
			return new Padding(value.Left * size.Width, value.Top * size.Height, value.Right * size.Width, value.Bottom * size.Height);
		}

		/// <summary>
		/// Same arithmetic as the RelativeRectangle overload, applied to a RelativePadding.
		/// </summary>
		public static Padding ToAbsolutePadding(this RelativePadding value, Size size)
		{
			return new Padding(value.Left * size.Width, value.Top * size.Height, value.Right * size.Width, value.Bottom * size.Height);
		}

		public static RelativePadding? ToRelativePadding(this Padding? value, Size size)
		{
			RelativePadding? relativePadding;
			if (value == null)
			{
				relativePadding = null;
			}
			else
			{
				relativePadding = new RelativePadding?(value.GetValueOrDefault().ToRelativePadding(size));
			}
			return relativePadding;
		}

		/// <summary>
		/// Divides each side by the matching dimension, which undoes ToAbsolutePadding. Example:
		/// Left 20 with width 200 gives 0.1. Because this is double arithmetic, a zero width or
		/// height yields infinity, or NaN when the side is also zero, rather than an exception.
		/// </summary>
		public static RelativePadding ToRelativePadding(this Padding value, Size size)
		{
			return new RelativePadding(value.Left / size.Width, value.Top / size.Height, value.Right / size.Width, value.Bottom / size.Height);
		}

		/// <summary>
		/// Same division as ToRelativePadding, producing a RelativeRectangle instead.
		/// </summary>
		public static RelativeRectangle ToRelativeRectangle(this Padding value, Size size)
		{
			return new RelativeRectangle(value.Left / size.Width, value.Top / size.Height, value.Right / size.Width, value.Bottom / size.Height);
		}

		/// <summary>
		/// Matches only the exact strings "1" to "9". Null, "0", "10" and padded text such as " 1"
		/// all fall to BodyText, because a string switch compares the whole text exactly.
		/// </summary>
		public static OutlineLevel ParseOutlineLevel(this string value)
		{
			OutlineLevel outlineLevel;
			switch (value)
			{
			case "1":
				outlineLevel = OutlineLevel.Level1;
				break;
			case "2":
				outlineLevel = OutlineLevel.Level2;
				break;
			case "3":
				outlineLevel = OutlineLevel.Level3;
				break;
			case "4":
				outlineLevel = OutlineLevel.Level4;
				break;
			case "5":
				outlineLevel = OutlineLevel.Level5;
				break;
			case "6":
				outlineLevel = OutlineLevel.Level6;
				break;
			case "7":
				outlineLevel = OutlineLevel.Level7;
				break;
			case "8":
				outlineLevel = OutlineLevel.Level8;
				break;
			case "9":
				outlineLevel = OutlineLevel.Level9;
				break;
			default:
				outlineLevel = OutlineLevel.BodyText;
				break;
			}
			return outlineLevel;
		}

		/// <summary>
		/// Writes resource tokens rather than the literal digits ParseOutlineLevel matches.
		/// Level1's token has the same key as NumberStyle.Decimal's. BodyText and any other value
		/// give null.
		/// </summary>
		public static string FormatOutlineLevel(this OutlineLevel value)
		{
			string text;
			switch (value)
			{
			case OutlineLevel.Level1:
				text = ResourceStrings.GetString(-1865220809);
				break;
			case OutlineLevel.Level2:
				text = ResourceStrings.GetString(-1865220836);
				break;
			case OutlineLevel.Level3:
				text = ResourceStrings.GetString(-1865220767);
				break;
			case OutlineLevel.Level4:
				text = ResourceStrings.GetString(-1865220682);
				break;
			case OutlineLevel.Level5:
				text = ResourceStrings.GetString(-1865220709);
				break;
			case OutlineLevel.Level6:
				text = ResourceStrings.GetString(-1865220640);
				break;
			case OutlineLevel.Level7:
				text = ResourceStrings.GetString(-1865221067);
				break;
			case OutlineLevel.Level8:
				text = ResourceStrings.GetString(-1865221094);
				break;
			case OutlineLevel.Level9:
				text = ResourceStrings.GetString(-1865221009);
				break;
			default:
				text = null;
				break;
			}
			return text;
		}

		/// <summary>
		/// Recognises only two tokens. Null or unknown text gives Nothing, which
		/// FormatListTrailingCharacter writes as null.
		/// </summary>
		public static ListTrailingCharacter ParseListTrailingCharacter(this string value)
		{
			ListTrailingCharacter listTrailingCharacter;
			if (value == ResourceStrings.GetString(-1864960721))
			{
				listTrailingCharacter = ListTrailingCharacter.Tab;
			}
			else if (value == ResourceStrings.GetString(-1865263588))
			{
				listTrailingCharacter = ListTrailingCharacter.Space;
			}
			else
			{
				listTrailingCharacter = ListTrailingCharacter.Nothing;
			}
			return listTrailingCharacter;
		}

		public static string FormatListTrailingCharacter(this ListTrailingCharacter value)
		{
			string text;
			switch (value)
			{
			case ListTrailingCharacter.Tab:
				text = ResourceStrings.GetString(-1864960721);
				break;
			case ListTrailingCharacter.Space:
				text = ResourceStrings.GetString(-1865263588);
				break;
			default:
				text = null;
				break;
			}
			return text;
		}

		/// <summary>
		/// Value chooses single or double. Only the -1865404480 and -1865404439 tokens are
		/// accepted, and any other value, null included, returns None before style is looked at.
		/// Style then picks the pattern, and two different style tokens both give Dashed.
		/// </summary>
		public static UnderlineType ParseUnderlineType(this string value, string style)
		{
			bool isDouble = value == ResourceStrings.GetString(-1865404480);
			if (!isDouble && value != ResourceStrings.GetString(-1865404439))
			{
				return UnderlineType.None;
			}
			UnderlineType underlineType;
			if (style == ResourceStrings.GetString(-1865193199))
			{
				underlineType = UnderlineType.None;
			}
			else if (style == ResourceStrings.GetString(-1864960751))
			{
				underlineType = UnderlineType.Dashed;
			}
			else if (style == ResourceStrings.GetString(-1865405065))
			{
				// A wavy style keeps the single/double choice made from value.
				underlineType = isDouble ? UnderlineType.DoubleWave : UnderlineType.Wave;
			}
			else if (style == ResourceStrings.GetString(-1864960762))
			{
				underlineType = UnderlineType.DotDash;
			}
			else if (style == ResourceStrings.GetString(-1864960649))
			{
				underlineType = UnderlineType.DotDotDash;
			}
			else if (style == ResourceStrings.GetString(-1865404892))
			{
				underlineType = UnderlineType.Dotted;
			}
			else if (style == ResourceStrings.GetString(-1864960668))
			{
				underlineType = UnderlineType.Dashed;
			}
			else
			{
				// An unrecognised or null style gives a plain line of the width chosen by value.
				// Trace for Double: FormatUnderlineCategory writes the -1865404480 token and
				// FormatUnderlineType writes the -1865404965 token. That token is not in the style
				// list, so this branch returns Double.
				underlineType = isDouble ? UnderlineType.Double : UnderlineType.Single;
			}
			return underlineType;
		}

		/// <summary>
		/// Double and Single share one token, and so do Wave and DoubleWave.
		/// FormatUnderlineCategory carries the single/double distinction separately, so both
		/// strings are needed to read a type back with ParseUnderlineType.
		/// </summary>
		public static string FormatUnderlineType(this UnderlineType value)
		{
			string text;
			switch (value)
			{
			case UnderlineType.None:
				text = ResourceStrings.GetString(-1865193199);
				break;
			case UnderlineType.Dashed:
				text = ResourceStrings.GetString(-1864960751);
				break;
			case UnderlineType.DotDash:
				text = ResourceStrings.GetString(-1864960762);
				break;
			case UnderlineType.DotDotDash:
				text = ResourceStrings.GetString(-1864960649);
				break;
			case UnderlineType.Dotted:
				text = ResourceStrings.GetString(-1865404892);
				break;
			case UnderlineType.Double:
				text = ResourceStrings.GetString(-1865404965);
				break;
			case UnderlineType.DoubleWave:
				text = ResourceStrings.GetString(-1865405065);
				break;
			case UnderlineType.Single:
				text = ResourceStrings.GetString(-1865404965);
				break;
			case UnderlineType.Wave:
				text = ResourceStrings.GetString(-1865405065);
				break;
			default:
				text = ResourceStrings.GetString(-1865193199);
				break;
			}
			return text;
		}

		/// <summary>
		/// Writes the value token ParseUnderlineType expects: -1865404480 for Double and
		/// DoubleWave, -1865404439 for the other lined types, and the None token otherwise.
		/// ParseUnderlineType's first check rejects the None token and returns None directly.
		/// </summary>
		public static string FormatUnderlineCategory(this UnderlineType value)
		{
			string text;
			switch (value)
			{
			case UnderlineType.None:
				text = ResourceStrings.GetString(-1865193199);
				break;
			case UnderlineType.Dashed:
				text = ResourceStrings.GetString(-1865404439);
				break;
			case UnderlineType.DotDash:
				text = ResourceStrings.GetString(-1865404439);
				break;
			case UnderlineType.DotDotDash:
				text = ResourceStrings.GetString(-1865404439);
				break;
			case UnderlineType.Dotted:
				text = ResourceStrings.GetString(-1865404439);
				break;
			case UnderlineType.Double:
				text = ResourceStrings.GetString(-1865404480);
				break;
			case UnderlineType.DoubleWave:
				text = ResourceStrings.GetString(-1865404480);
				break;
			case UnderlineType.Single:
				text = ResourceStrings.GetString(-1865404439);
				break;
			case UnderlineType.Wave:
				text = ResourceStrings.GetString(-1865404439);
				break;
			default:
				text = ResourceStrings.GetString(-1865193199);
				break;
			}
			return text;
		}

		/// <summary>
		/// Turns a number into its label text through NumeralFormatter. A null style gives
		/// string.Empty. A style without a case throws NotSupportedException, and the style's name
		/// is placed in the message.
		/// </summary>
		public static string FormatNumbered(this int number, NumberStyle? style)
		{
			string text;
			if (style != null)
			{
				switch (style.GetValueOrDefault())
				{
				case NumberStyle.Decimal:
					text = NumeralFormatter.FormatInteger(number, null);
					break;
				case NumberStyle.DecimalZero:
					text = NumeralFormatter.FormatWithDefault(number, null);
					break;
				case NumberStyle.LowerLetter:
					text = NumeralFormatter.ToAlphabetic(number, false);
					break;
				case NumberStyle.UpperLetter:
					text = NumeralFormatter.ToAlphabetic(number, true);
					break;
				case NumberStyle.LowerRoman:
					text = NumeralFormatter.ToRoman(number);
					break;
				case NumberStyle.UpperRoman:
					// Upper Roman reuses ToRoman and upper-cases the result with the invariant
					// culture, so it does not depend on the thread culture.
					text = NumeralFormatter.ToRoman(number).ToUpperInvariant();
					break;
				case NumberStyle.Chicago:
					text = NumeralFormatter.ToSymbolic(number);
					break;
				default:
					throw new NotSupportedException(ResourceStrings.GetString(-1864960684) + style.ToString() + ResourceStrings.GetString(-1865343866));
				}
			}
			else
			{
				text = string.Empty;
			}
			return text;
		}

		/// <summary>
		/// Left and Right each accept two tokens, while Center and Justify accept one. Null or
		/// unknown text gives Left.
		/// </summary>
		public static HorizontalAlignment ParseHorizontalAlignment(this string value)
		{
			HorizontalAlignment horizontalAlignment;
			if (value == ResourceStrings.GetString(-1865156056) || value == ResourceStrings.GetString(-1865406415))
			{
				horizontalAlignment = HorizontalAlignment.Left;
			}
			else if (value == ResourceStrings.GetString(-1865398335) || value == ResourceStrings.GetString(-1865406365))
			{
				horizontalAlignment = HorizontalAlignment.Right;
			}
			else if (value == ResourceStrings.GetString(-1865404513))
			{
				horizontalAlignment = HorizontalAlignment.Center;
			}
			else if (value == ResourceStrings.GetString(-1865341467))
			{
				horizontalAlignment = HorizontalAlignment.Justify;
			}
			else
			{
				horizontalAlignment = HorizontalAlignment.Left;
			}
			return horizontalAlignment;
		}

		public static string FormatHorizontalAlignment(this HorizontalAlignment value)
		{
			string text;
			switch (value)
			{
			case HorizontalAlignment.Left:
				text = ResourceStrings.GetString(-1865406415);
				break;
			case HorizontalAlignment.Right:
				text = ResourceStrings.GetString(-1865406365);
				break;
			case HorizontalAlignment.Center:
				text = ResourceStrings.GetString(-1865404513);
				break;
			case HorizontalAlignment.Justify:
				text = ResourceStrings.GetString(-1865341467);
				break;
			// An undeclared value writes the first Left alias (-1865156056), while Left itself
			// writes the second. Both parse back as Left.
			default:
				text = ResourceStrings.GetString(-1865156056);
				break;
			}
			return text;
		}

		/// <summary>
		/// Folds thirteen tokens onto six anchors: three each for Page, LeftMargin and RightMargin,
		/// two for Column, and one each for Margin and Character. Two of the Page tokens
		/// (-1865283674 and -1864960580) mean OutsideMargin and InsideMargin in
		/// ParseVerticalPositionAnchor, so the same text anchors differently on each axis. Unknown
		/// text gives Character.
		/// </summary>
		public static HorizontalPositionAnchor ParseHorizontalPositionAnchor(this string value)
		{
			HorizontalPositionAnchor horizontalPositionAnchor;
			if (value == ResourceStrings.GetString(-1865398750))
			{
				horizontalPositionAnchor = HorizontalPositionAnchor.Character;
			}
			else if (value == ResourceStrings.GetString(-1865398442))
			{
				horizontalPositionAnchor = HorizontalPositionAnchor.Page;
			}
			else if (value == ResourceStrings.GetString(-1864960600))
			{
				horizontalPositionAnchor = HorizontalPositionAnchor.LeftMargin;
			}
			else if (value == ResourceStrings.GetString(-1864960640))
			{
				horizontalPositionAnchor = HorizontalPositionAnchor.Column;
			}
			else if (value == ResourceStrings.GetString(-1864960689))
			{
				horizontalPositionAnchor = HorizontalPositionAnchor.Margin;
			}
			else if (value == ResourceStrings.GetString(-1865283674))
			{
				horizontalPositionAnchor = HorizontalPositionAnchor.Page;
			}
			else if (value == ResourceStrings.GetString(-1864960580))
			{
				horizontalPositionAnchor = HorizontalPositionAnchor.Page;
			}
			else if (value == ResourceStrings.GetString(-1864960520))
			{
				horizontalPositionAnchor = HorizontalPositionAnchor.LeftMargin;
			}
			else if (value == ResourceStrings.GetString(-1864960545))
			{
				horizontalPositionAnchor = HorizontalPositionAnchor.LeftMargin;
			}
			else if (value == ResourceStrings.GetString(-1864960974))
			{
				horizontalPositionAnchor = HorizontalPositionAnchor.RightMargin;
			}
			else if (value == ResourceStrings.GetString(-1864960980))
			{
				horizontalPositionAnchor = HorizontalPositionAnchor.RightMargin;
			}
			else if (value == ResourceStrings.GetString(-1864961019))
			{
				horizontalPositionAnchor = HorizontalPositionAnchor.RightMargin;
			}
			else if (value == ResourceStrings.GetString(-1865266258))
			{
				horizontalPositionAnchor = HorizontalPositionAnchor.Column;
			}
			else
			{
				horizontalPositionAnchor = HorizontalPositionAnchor.Character;
			}
			return horizontalPositionAnchor;
		}

		/// <summary>
		/// Writes one alias per anchor. Column is written with -1865266258, the same token
		/// FormatVerticalPositionAnchor uses for Paragraph. An undeclared value writes the
		/// Character token.
		/// </summary>
		public static string FormatHorizontalPositionAnchor(this HorizontalPositionAnchor value)
		{
			string text;
			switch (value)
			{
			case HorizontalPositionAnchor.Character:
				text = ResourceStrings.GetString(-1865398750);
				break;
			case HorizontalPositionAnchor.Page:
				text = ResourceStrings.GetString(-1865398442);
				break;
			case HorizontalPositionAnchor.Margin:
				text = ResourceStrings.GetString(-1864960689);
				break;
			case HorizontalPositionAnchor.LeftMargin:
				text = ResourceStrings.GetString(-1864960600);
				break;
			case HorizontalPositionAnchor.RightMargin:
				text = ResourceStrings.GetString(-1864960974);
				break;
			case HorizontalPositionAnchor.Column:
				text = ResourceStrings.GetString(-1865266258);
				break;
			default:
				text = ResourceStrings.GetString(-1865398750);
				break;
			}
			return text;
		}

		/// <summary>
		/// Inside and Left each take two tokens, and Left, Right and Center reuse the tokens
		/// ParseHorizontalAlignment reads. Unknown text, null included, gives Absolute, which
		/// FormatHorizontalPositionType writes back as null.
		/// </summary>
		public static HorizontalPositionType ParseHorizontalPositionType(this string value)
		{
			HorizontalPositionType horizontalPositionType;
			if (value == ResourceStrings.GetString(-1865404513))
			{
				horizontalPositionType = HorizontalPositionType.Center;
			}
			else if (value == ResourceStrings.GetString(-1865409240))
			{
				horizontalPositionType = HorizontalPositionType.Inside;
			}
			else if (value == ResourceStrings.GetString(-1864960902))
			{
				horizontalPositionType = HorizontalPositionType.Inside;
			}
			else if (value == ResourceStrings.GetString(-1865406415))
			{
				horizontalPositionType = HorizontalPositionType.Left;
			}
			else if (value == ResourceStrings.GetString(-1864960920))
			{
				horizontalPositionType = HorizontalPositionType.Left;
			}
			else if (value == ResourceStrings.GetString(-1865409253))
			{
				horizontalPositionType = HorizontalPositionType.Outside;
			}
			else if (value == ResourceStrings.GetString(-1865406365))
			{
				horizontalPositionType = HorizontalPositionType.Right;
			}
			else
			{
				horizontalPositionType = HorizontalPositionType.Absolute;
			}
			return horizontalPositionType;
		}

		public static string FormatHorizontalPositionType(this HorizontalPositionType value)
		{
			string text;
			switch (value)
			{
			case HorizontalPositionType.Center:
				text = ResourceStrings.GetString(-1865404513);
				break;
			case HorizontalPositionType.Inside:
				text = ResourceStrings.GetString(-1865409240);
				break;
			case HorizontalPositionType.Left:
				text = ResourceStrings.GetString(-1865406415);
				break;
			case HorizontalPositionType.Outside:
				text = ResourceStrings.GetString(-1865409253);
				break;
			case HorizontalPositionType.Right:
				text = ResourceStrings.GetString(-1865406365);
				break;
			default:
				text = null;
				break;
			}
			return text;
		}

		/// <summary>
		/// Only the Landscape token is checked. Everything else reads as Portrait, including the
		/// token FormatOrientation writes for Portrait.
		/// </summary>
		public static Orientation ParseOrientation(this string value)
		{
			Orientation orientation;
			if (value == ResourceStrings.GetString(-1865341878))
			{
				orientation = Orientation.Landscape;
			}
			else
			{
				orientation = Orientation.Portrait;
			}
			return orientation;
		}

		public static string FormatOrientation(this Orientation value)
		{
			string text;
			if (value == Orientation.Landscape)
			{
				text = ResourceStrings.GetString(-1865341878);
			}
			else
			{
				text = ResourceStrings.GetString(-1865341863);
			}
			return text;
		}

		/// <summary>
		/// Performs an ordinal substring search through string.Contains and throws on a null value.
		/// The token searched for is also one of the four LeftToRight text-flow tokens in
		/// ParseTableCellTextDirection.
		/// </summary>
		public static bool ContainsTabToken(this string value)
		{
			return value.Contains(ResourceStrings.GetString(-1864960936));
		}

		/// <summary>
		/// Rotation is checked first and overrides value: the -1865221961 rotation token gives
		/// BottomToTop whatever the text flow. Otherwise four text-flow tokens give LeftToRight and
		/// two give TopToBottom. Unknown text also gives LeftToRight.
		/// </summary>
		public static TableCellTextDirection ParseTableCellTextDirection(this string value, string rotation)
		{
			TableCellTextDirection tableCellTextDirection;
			if (rotation == ResourceStrings.GetString(-1865221961))
			{
				tableCellTextDirection = TableCellTextDirection.BottomToTop;
			}
			else if (value == ResourceStrings.GetString(-1864960945) || value == ResourceStrings.GetString(-1864960845) || value == ResourceStrings.GetString(-1864960857) || value == ResourceStrings.GetString(-1864960936))
			{
				tableCellTextDirection = TableCellTextDirection.LeftToRight;
			}
			else if (value == ResourceStrings.GetString(-1864960850) || value == ResourceStrings.GetString(-1864960875))
			{
				tableCellTextDirection = TableCellTextDirection.TopToBottom;
			}
			else
			{
				tableCellTextDirection = TableCellTextDirection.LeftToRight;
			}
			return tableCellTextDirection;
		}

		/// <summary>
		/// Inverse of ParseTableCellTextDirection. Each declared direction sets exactly one output
		/// and nulls the other, using the first LeftToRight token and the second TopToBottom token
		/// the parser lists. An undeclared value sets both outputs to null, which parses back as
		/// LeftToRight.
		/// </summary>
		public static void SplitTableCellTextDirection(this TableCellTextDirection value, out string textFlow, out string rotation)
		{
			switch (value)
			{
			case TableCellTextDirection.LeftToRight:
				textFlow = ResourceStrings.GetString(-1864960945);
				rotation = null;
				return;
			case TableCellTextDirection.TopToBottom:
				textFlow = ResourceStrings.GetString(-1864960875);
				rotation = null;
				return;
			case TableCellTextDirection.BottomToTop:
				textFlow = null;
				rotation = ResourceStrings.GetString(-1865221961);
				return;
			default:
				textFlow = null;
				rotation = null;
				break;
			}
		}

		/// <summary>
		/// Unknown text yields null rather than a default enum value, unlike most parsers in this
		/// class.
		/// </summary>
		public static VerticalAlignment? ParseVerticalAlignment(this string value)
		{
			VerticalAlignment? verticalAlignment;
			if (value == ResourceStrings.GetString(-1865404617))
			{
				verticalAlignment = new VerticalAlignment?(VerticalAlignment.Bottom);
			}
			else if (value == ResourceStrings.GetString(-1865411326))
			{
				verticalAlignment = new VerticalAlignment?(VerticalAlignment.Center);
			}
			else if (value == ResourceStrings.GetString(-1865406271))
			{
				verticalAlignment = new VerticalAlignment?(VerticalAlignment.Top);
			}
			else
			{
				verticalAlignment = null;
			}
			return verticalAlignment;
		}

		/// <summary>
		/// An undeclared value writes the -1864960871 token. ParseVerticalAlignment does not accept
		/// that token, so it reads back as null.
		/// </summary>
		public static string FormatVerticalAlignment(this VerticalAlignment value)
		{
			string text;
			switch (value)
			{
			case VerticalAlignment.Bottom:
				text = ResourceStrings.GetString(-1865404617);
				break;
			case VerticalAlignment.Center:
				text = ResourceStrings.GetString(-1865411326);
				break;
			case VerticalAlignment.Top:
				text = ResourceStrings.GetString(-1865406271);
				break;
			default:
				text = ResourceStrings.GetString(-1864960871);
				break;
			}
			return text;
		}

		/// <summary>
		/// Line accepts two tokens, and unknown text gives Paragraph. Paragraph's written token
		/// (-1865266258) is not in this list, so it also comes back as Paragraph, through the
		/// fallback.
		/// </summary>
		public static VerticalPositionAnchor ParseVerticalPositionAnchor(this string value)
		{
			VerticalPositionAnchor verticalPositionAnchor;
			if (value == ResourceStrings.GetString(-1865398442))
			{
				verticalPositionAnchor = VerticalPositionAnchor.Page;
			}
			else if (value == ResourceStrings.GetString(-1865406322))
			{
				verticalPositionAnchor = VerticalPositionAnchor.Line;
			}
			else if (value == ResourceStrings.GetString(-1865283674))
			{
				verticalPositionAnchor = VerticalPositionAnchor.OutsideMargin;
			}
			else if (value == ResourceStrings.GetString(-1864960580))
			{
				verticalPositionAnchor = VerticalPositionAnchor.InsideMargin;
			}
			else if (value == ResourceStrings.GetString(-1864960689))
			{
				verticalPositionAnchor = VerticalPositionAnchor.Margin;
			}
			else if (value == ResourceStrings.GetString(-1865295331))
			{
				verticalPositionAnchor = VerticalPositionAnchor.Line;
			}
			else
			{
				verticalPositionAnchor = VerticalPositionAnchor.Paragraph;
			}
			return verticalPositionAnchor;
		}

		public static string FormatVerticalPositionAnchor(this VerticalPositionAnchor value)
		{
			string text;
			switch (value)
			{
			case VerticalPositionAnchor.OutsideMargin:
				text = ResourceStrings.GetString(-1865283674);
				break;
			case VerticalPositionAnchor.InsideMargin:
				text = ResourceStrings.GetString(-1864960580);
				break;
			case VerticalPositionAnchor.Line:
				text = ResourceStrings.GetString(-1865406322);
				break;
			case VerticalPositionAnchor.Page:
				text = ResourceStrings.GetString(-1865398442);
				break;
			case VerticalPositionAnchor.Margin:
				text = ResourceStrings.GetString(-1864960689);
				break;
			case VerticalPositionAnchor.Paragraph:
				text = ResourceStrings.GetString(-1865266258);
				break;
			default:
				text = ResourceStrings.GetString(-1865266258);
				break;
			}
			return text;
		}

		/// <summary>
		/// Top and Bottom take two tokens each, and their second tokens are the ones
		/// ParseVerticalAlignment reads. Null or unknown text gives Absolute, which
		/// FormatVerticalPositionType writes as null.
		/// </summary>
		public static VerticalPositionType ParseVerticalPositionType(this string value)
		{
			VerticalPositionType verticalPositionType;
			if (value == ResourceStrings.GetString(-1864960887) || value == ResourceStrings.GetString(-1865404617))
			{
				verticalPositionType = VerticalPositionType.Bottom;
			}
			else if (value == ResourceStrings.GetString(-1865411326))
			{
				verticalPositionType = VerticalPositionType.Center;
			}
			else if (value == ResourceStrings.GetString(-1864960771) || value == ResourceStrings.GetString(-1865406271))
			{
				verticalPositionType = VerticalPositionType.Top;
			}
			else
			{
				verticalPositionType = VerticalPositionType.Absolute;
			}
			return verticalPositionType;
		}

		public static string FormatVerticalPositionType(this VerticalPositionType value)
		{
			string text;
			switch (value)
			{
			case VerticalPositionType.Bottom:
				text = ResourceStrings.GetString(-1865404617);
				break;
			case VerticalPositionType.Center:
				text = ResourceStrings.GetString(-1865411326);
				break;
			case VerticalPositionType.Top:
				text = ResourceStrings.GetString(-1865406271);
				break;
			default:
				text = null;
				break;
			}
			return text;
		}

		/// <summary>
		/// Reuses the horizontal-alignment tokens for Left, Right and Center, and Bar shares its
		/// token with HorizontalPositionAnchor.Character. Unknown text gives None, which formats
		/// back as null.
		/// </summary>
		public static TabStopAlignment ParseTabStopAlignment(this string value)
		{
			TabStopAlignment tabStopAlignment;
			if (value == ResourceStrings.GetString(-1865406415))
			{
				tabStopAlignment = TabStopAlignment.Left;
			}
			else if (value == ResourceStrings.GetString(-1865406365))
			{
				tabStopAlignment = TabStopAlignment.Right;
			}
			else if (value == ResourceStrings.GetString(-1865404513))
			{
				tabStopAlignment = TabStopAlignment.Center;
			}
			else if (value == ResourceStrings.GetString(-1865398750))
			{
				tabStopAlignment = TabStopAlignment.Bar;
			}
			else
			{
				tabStopAlignment = TabStopAlignment.None;
			}
			return tabStopAlignment;
		}

		public static string FormatTabStopAlignment(this TabStopAlignment value)
		{
			string text;
			switch (value)
			{
			case TabStopAlignment.Left:
				text = ResourceStrings.GetString(-1865406415);
				break;
			case TabStopAlignment.Right:
				text = ResourceStrings.GetString(-1865406365);
				break;
			case TabStopAlignment.Center:
				text = ResourceStrings.GetString(-1865404513);
				break;
			case TabStopAlignment.Bar:
				text = ResourceStrings.GetString(-1865398750);
				break;
			default:
				text = null;
				break;
			}
			return text;
		}

		/// <summary>
		/// Maps line-style tokens onto three leaders. The two dashed tokens and the dot-dash and
		/// dot-dot-dash tokens from ParseUnderlineType's style list become Hyphen. The wave token
		/// and the Single border token become Underscore, and the dotted token becomes Dot. Null or
		/// unknown text gives None.
		/// </summary>
		public static TabStopLeader ParseTabStopLeader(this string value)
		{
			TabStopLeader tabStopLeader;
			if (value == ResourceStrings.GetString(-1865193199))
			{
				tabStopLeader = TabStopLeader.None;
			}
			else if (value == ResourceStrings.GetString(-1864960751))
			{
				tabStopLeader = TabStopLeader.Hyphen;
			}
			else if (value == ResourceStrings.GetString(-1865405065))
			{
				tabStopLeader = TabStopLeader.Underscore;
			}
			else if (value == ResourceStrings.GetString(-1865404892))
			{
				tabStopLeader = TabStopLeader.Dot;
			}
			else if (value == ResourceStrings.GetString(-1864960762))
			{
				tabStopLeader = TabStopLeader.Hyphen;
			}
			else if (value == ResourceStrings.GetString(-1864960649))
			{
				tabStopLeader = TabStopLeader.Hyphen;
			}
			else if (value == ResourceStrings.GetString(-1864960668))
			{
				tabStopLeader = TabStopLeader.Hyphen;
			}
			else if (value == ResourceStrings.GetString(-1865404965))
			{
				tabStopLeader = TabStopLeader.Underscore;
			}
			else
			{
				tabStopLeader = TabStopLeader.None;
			}
			return tabStopLeader;
		}

		/// <summary>
		/// Writes one token per leader: Hyphen as the first dashed token and Underscore as the
		/// Single token. ParseTabStopLeader reads both back unchanged.
		/// </summary>
		public static string FormatTabStopLeader(this TabStopLeader value)
		{
			string text;
			switch (value)
			{
			case TabStopLeader.None:
				text = ResourceStrings.GetString(-1865193199);
				break;
			case TabStopLeader.Hyphen:
				text = ResourceStrings.GetString(-1864960751);
				break;
			case TabStopLeader.Dot:
				text = ResourceStrings.GetString(-1865404892);
				break;
			case TabStopLeader.Underscore:
				text = ResourceStrings.GetString(-1865404965);
				break;
			default:
				text = ResourceStrings.GetString(-1865193199);
				break;
			}
			return text;
		}

		/// <summary>
		/// A one-character code is matched on the char itself, and case matters, so 'a' and 'A'
		/// give different tokens. Other single characters give null. Longer text is compared with
		/// five further tokens. Null skips the first branch and fails every comparison, so it
		/// returns null.
		/// </summary>
		public static string ConvertNumberingFormatCode(this string value)
		{
			string text;
			if (value != null && value.Length == 1)
			{
				switch (value[0])
				{
				case '1':
					text = ResourceStrings.GetString(-1864963257);
					break;
				case 'A':
					text = ResourceStrings.GetString(-1865414317);
					break;
				case 'I':
					text = ResourceStrings.GetString(-1865414277);
					break;
				case 'a':
					text = ResourceStrings.GetString(-1865414334);
					break;
				case 'i':
					text = ResourceStrings.GetString(-1865414289);
					break;
				default:
					text = null;
					break;
				}
			}
			else if (value == ResourceStrings.GetString(-1864960786))
			{
				text = ResourceStrings.GetString(-1864963224);
			}
			else if (value == ResourceStrings.GetString(-1864960817))
			{
				text = ResourceStrings.GetString(-1864963254);
			}
			else if (value == ResourceStrings.GetString(-1864963268))
			{
				text = ResourceStrings.GetString(-1864963152);
			}
			else if (value == ResourceStrings.GetString(-1864963309))
			{
				text = ResourceStrings.GetString(-1864963166);
			}
			else if (value == ResourceStrings.GetString(-1864963213))
			{
				text = ResourceStrings.GetString(-1864963180);
			}
			else
			{
				text = null;
			}
			return text;
		}

		/// <summary>
		/// Reverses ConvertNumberingFormatCode. The five multi-character outputs map back to their
		/// inputs, and the '1' code's token maps to the NumberStyle.Decimal token, which
		/// ParseNumberStyle reads. Comparison uses the invariant upper-cased text, so the original
		/// text is needed for the letter and Roman cases. Null input throws from ToUpperInvariant.
		/// </summary>
		public static string ConvertNumberingFormatToStyle(this string value)
		{
			string upperInvariant = value.ToUpperInvariant();
			string text;
			if (upperInvariant == ResourceStrings.GetString(-1864963224))
			{
				text = ResourceStrings.GetString(-1864960786);
			}
			else if (upperInvariant == ResourceStrings.GetString(-1865414317))
			{
				// When upper-casing made the input match the 'A' code's token, the original text
				// decides. Exactly the 'a' code's token gives the LowerLetter style token, and
				// anything else gives the UpperLetter one.
				text = ((value == ResourceStrings.GetString(-1865414334)) ? ResourceStrings.GetString(-1865222754) : ResourceStrings.GetString(-1865222029));
			}
			else if (upperInvariant == ResourceStrings.GetString(-1864963152))
			{
				text = ResourceStrings.GetString(-1864963268);
			}
			else if (upperInvariant == ResourceStrings.GetString(-1864963166))
			{
				text = ResourceStrings.GetString(-1864963309);
			}
			else if (upperInvariant == ResourceStrings.GetString(-1864963257))
			{
				text = ResourceStrings.GetString(-1865220809);
			}
			else if (upperInvariant == ResourceStrings.GetString(-1864963254))
			{
				text = ResourceStrings.GetString(-1864960817);
			}
			else if (upperInvariant == ResourceStrings.GetString(-1865414277))
			{
				// Makes the same case decision for Roman numerals, using the 'i' and 'I' code
				// tokens and the LowerRoman and UpperRoman style tokens.
				text = ((value == ResourceStrings.GetString(-1865414289)) ? ResourceStrings.GetString(-1865222922) : ResourceStrings.GetString(-1865224082));
			}
			else if (upperInvariant == ResourceStrings.GetString(-1864963180))
			{
				text = ResourceStrings.GetString(-1864963213);
			}
			else
			{
				text = null;
			}
			return text;
		}

		/// <summary>
		/// Removes one character from each end when value has at least two characters and both ends
		/// are a single or double quote. The two ends need not be the same kind of quote. Example:
		/// 'x' gives x, and a bare pair of quotes gives the empty string. Null and one-character
		/// text come back unchanged.
		/// </summary>
		public static string StripQuotes(this string value)
		{
			bool isQuoted = value != null && value.Length > 1 && ((value[0] == '\'' || value[0] == '"') && (value[value.Length - 1] == '\'' || value[value.Length - 1] == '"'));
			string text;
			if (isQuoted)
			{
				text = value.Substring(1, value.Length - 2);
			}
			else
			{
				text = value;
			}
			return text;
		}

		/// <summary>
		/// Tries the named tokens in order and returns fixed colors for them. The first token
		/// returns null, which is distinct from defaultColor: it is the token FormatColor writes
		/// for Color.cjob.
		/// </summary>
		public static Color? ParseColor(this string value, Color? defaultColor)
		{
			if (value == ResourceStrings.GetString(-1864963195))
			{
				return null;
			}
			if (value == ResourceStrings.GetString(-1865293250))
			{
				return new Color?(Color.Cyan);
			}
			if (value == ResourceStrings.GetString(-1865293641))
			{
				return new Color?(Color.Black);
			}
			if (value == ResourceStrings.GetString(-1865293277))
			{
				return new Color?(Color.Blue);
			}
			if (value == ResourceStrings.GetString(-1865291641))
			{
				return new Color?(Color.Magenta);
			}
			if (value == ResourceStrings.GetString(-1865293310))
			{
				return new Color?(Color.Gray);
			}
			if (value == ResourceStrings.GetString(-1865293677))
			{
				return new Color?(Color.DarkGreen);
			}
			if (value == ResourceStrings.GetString(-1865293193))
			{
				return new Color?(Color.Green);
			}
			if (value == ResourceStrings.GetString(-1865293181))
			{
				return new Color?(Color.DarkRed);
			}
			if (value == ResourceStrings.GetString(-1865293188))
			{
				return new Color?(Color.DarkBlue);
			}
			if (value == ResourceStrings.GetString(-1865293597))
			{
				return new Color?(Color.DarkYellow);
			}
			if (value == ResourceStrings.GetString(-1865293066))
			{
				return new Color?(Color.Orange);
			}
			if (value == ResourceStrings.GetString(-1865293089))
			{
				return new Color?(Color.Purple);
			}
			if (value == ResourceStrings.GetString(-1865292003))
			{
				return new Color?(Color.Red);
			}
			if (value == ResourceStrings.GetString(-1865293515))
			{
				return new Color?(Color.LightGray);
			}
			if (value == ResourceStrings.GetString(-1865293131))
			{
				return new Color?(Color.DarkCyan);
			}
			if (value == ResourceStrings.GetString(-1865293605))
			{
				return new Color?(Color.White);
			}
			if (value == ResourceStrings.GetString(-1865293538))
			{
				return new Color?(Color.Yellow);
			}
			if (value == ResourceStrings.GetString(-1865289893))
			{
				// The last named token builds a Color from the byte 0 and Color.Black. FormatColor
				// writes this same token for any color whose cjod() is 0.
				return new Color?(new Color((byte)0, Color.Black));
			}
			// Any value not matched above is read as hex after dropping its first character. A
			// malformed, null or empty value returns the defaultColor argument.
			int rgb;
			if (string.IsNullOrEmpty(value) || !int.TryParse(value.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out rgb))
			{
				return defaultColor;
			}
			// Example: a seven-character value whose last six characters are FF0000 parses as
			// 16711680 and becomes new Color(16711680). HexNumber allows no sign and no 0x prefix,
			// so such text after the first character fails and returns defaultColor.
			return new Color?(new Color(rgb));
		}

		/// <summary>
		/// Has three outcomes. Color.cjob writes the token ParseColor maps to null. A color whose
		/// cjod() is 0 writes the token ParseColor maps back to the zero-byte black. Anything else
		/// writes a prefix token followed by the packed RGB number, formatted with a resource
		/// format string.
		/// </summary>
		public static string FormatColor(this Color value)
		{
			string text;
			if (value == Color.cjob)
			{
				text = ResourceStrings.GetString(-1864963195);
			}
			else if (value.cjod() == 0)
			{
				text = ResourceStrings.GetString(-1865289893);
			}
			else
			{
				// Only R, G and B enter the packed number. Example: R 255, G 128, B 0 gives
				// 255<<16 | 128<<8 | 0 = 16711680 + 32768 = 16744448 before formatting.
				text = ResourceStrings.GetString(-1865220759) + (value.R << 16 | value.G << 8 | value.B).ToString(ResourceStrings.GetString(-1864963084), CultureInfo.InvariantCulture);
			}
			return text;
		}

		/// <summary>
		/// Recognises six unit tokens, and anything else, null included, returns null.
		/// ParseLengthWithUnit turns that null into an exception, and TryParseLengthUnit turns it
		/// into false. The Point token here is also the default unit ParseLengthValue reports.
		/// </summary>
		public static LengthUnit? ParseLengthUnit(this string value)
		{
			if (value == ResourceStrings.GetString(-1865412208))
			{
				return new LengthUnit?(LengthUnit.Point);
			}
			if (value == ResourceStrings.GetString(-1865289307))
			{
				return new LengthUnit?(LengthUnit.Pixel);
			}
			if (value == ResourceStrings.GetString(-1865289325))
			{
				return new LengthUnit?(LengthUnit.Inch);
			}
			if (value == ResourceStrings.GetString(-1865412660))
			{
				return new LengthUnit?(LengthUnit.Centimeter);
			}
			if (value == ResourceStrings.GetString(-1865289289))
			{
				return new LengthUnit?(LengthUnit.Millimeter);
			}
			if (value == ResourceStrings.GetString(-1865289343))
			{
				return new LengthUnit?(LengthUnit.Pica);
			}
			return null;
		}

		/// <summary>
		/// Inverse of ParseLengthUnit for the six units. Other values give null, which FormatLength
		/// then appends as nothing.
		/// </summary>
		public static string FormatLengthUnit(this LengthUnit value)
		{
			string text;
			switch (value)
			{
			case LengthUnit.Point:
				text = ResourceStrings.GetString(-1865412208);
				break;
			case LengthUnit.Pixel:
				text = ResourceStrings.GetString(-1865289307);
				break;
			case LengthUnit.Inch:
				text = ResourceStrings.GetString(-1865289325);
				break;
			case LengthUnit.Centimeter:
				text = ResourceStrings.GetString(-1865412660);
				break;
			case LengthUnit.Millimeter:
				text = ResourceStrings.GetString(-1865289289);
				break;
			case LengthUnit.Pica:
				text = ResourceStrings.GetString(-1865289343);
				break;
			default:
				text = null;
				break;
			}
			return text;
		}

		/// <summary>
		/// Unknown text and null give Endnote, the same result as the Endnote token.
		/// </summary>
		public static NoteType ParseNoteType(this string value)
		{
			NoteType noteType;
			if (value == ResourceStrings.GetString(-1865398935))
			{
				noteType = NoteType.Endnote;
			}
			else if (value == ResourceStrings.GetString(-1865399201))
			{
				noteType = NoteType.Footnote;
			}
			else
			{
				noteType = NoteType.Endnote;
			}
			return noteType;
		}

		/// <summary>
		/// Footnote writes the footnote token. Endnote and every other value write the endnote
		/// token, which ParseNoteType reads back as Endnote.
		/// </summary>
		public static string FormatNoteType(this NoteType value)
		{
			string text;
			if (value != NoteType.Footnote)
			{
				if (value != NoteType.Endnote)
				{
					text = ResourceStrings.GetString(-1865398935);
				}
				else
				{
					text = ResourceStrings.GetString(-1865398935);
				}
			}
			else
			{
				text = ResourceStrings.GetString(-1865399201);
			}
			return text;
		}

		/// <summary>
		/// Puts the text in the wrapper's first slot with null in the second. The Inline overload
		/// below fills the opposite slot, so the two overloads never fill the same one.
		/// </summary>
		public static ElementWrapper ToContentWrapper(this string value)
		{
			return new ElementWrapper(value, null);
		}

		public static ElementWrapper ToContentWrapper(this Inline value)
		{
			return new ElementWrapper(null, value);
		}

		public static BlockState ToBlockContainer(this Block value)
		{
			return new BlockState(value);
		}

		/// <summary>
		/// Wraps the inline in a new Paragraph of the inline's own document and adds the inline to
		/// that paragraph's Inlines before building the BlockState. Value must not be null, because
		/// its Document is read first.
		/// </summary>
		public static BlockState ToBlockContainer(this Inline value)
		{
			Paragraph paragraph = new Paragraph(value.Document);
			paragraph.Inlines.Add(value);
			return new BlockState(paragraph);
		}

		/// <summary>
		/// Reports which outer edges of its table a cell lies on. Top is set when row.cnaj() is 0
		/// and Bottom when it equals Rows.Count - 1; Left and Right compare cell.cmti() with the
		/// row's Cells.Count in the same way. Example: in a one-row, one-cell table where both
		/// calls return 0, all four flags are set. The cell needs a parent row, and the row a
		/// parent table.
		/// </summary>
		public static BorderSides GetCellBorders(this TableCell cell)
		{
			TableRow row = cell.Parent;
			Table table = row.Parent;
			BorderSides borderSides = 0;
			if (row.cnaj() == 0)
			{
				borderSides |= BorderSides.Top;
			}
			if (row.cnaj() == table.Rows.Count - 1)
			{
				borderSides |= BorderSides.Bottom;
			}
			if (cell.cmti() == 0)
			{
				borderSides |= BorderSides.Left;
			}
			if (cell.cmti() == row.Cells.Count - 1)
			{
				borderSides |= BorderSides.Right;
			}
			return borderSides;
		}

		/// <summary>
		/// Splits the text into a number and unit text through ParseLengthValue, then requires the
		/// unit text to be one of ParseLengthUnit's six tokens. Anything else throws
		/// InvalidOperationException, including the percent token that ParseMeasure accepts.
		/// </summary>
		public static double ParseLengthWithUnit(this string value, out LengthUnit unit)
		{
			string text;
			double num = value.ParseLengthValue(out text);
			LengthUnit? lengthUnit = text.ParseLengthUnit();
			if (lengthUnit == null)
			{
				throw new InvalidOperationException();
			}
			unit = lengthUnit.Value;
			return num;
		}

		/// <summary>
		/// Unit starts as the point token, so each keyword branch reports points. Five keyword
		/// tokens give fixed numbers: two of them give 0 (one is BorderStyle.None's token), then 1,
		/// 2 and 3. Anything else goes to TryParseLength, whose own unit output replaces the
		/// default, and a failure there throws InvalidOperationException rather than returning 0.
		/// </summary>
		public static double ParseLengthValue(this string value, out string unit)
		{
			unit = ResourceStrings.GetString(-1865412208);
			double result;
			if (value == ResourceStrings.GetString(-1865341620))
			{
				result = 0.0;
			}
			else if (value == ResourceStrings.GetString(-1865193199))
			{
				result = 0.0;
			}
			else if (value == ResourceStrings.GetString(-1865341543))
			{
				result = 1.0;
			}
			else if (value == ResourceStrings.GetString(-1865410636))
			{
				result = 2.0;
			}
			else if (value == ResourceStrings.GetString(-1865404452))
			{
				result = 3.0;
			}
			else
			{
				if (!value.TryParseLength(out result, out unit))
				{
					throw new InvalidOperationException();
				}
			}
			return result;
		}

		/// <summary>
		/// Writes the number followed by the unit token, with no space between them.
		/// FormatLengthUnit gives null for an undeclared unit, and concatenation drops that null,
		/// leaving the bare number.
		/// </summary>
		public static string FormatLength(this double value, LengthUnit unit)
		{
			return value.FormatDouble() + unit.FormatLengthUnit();
		}

		/// <summary>
		/// Point widths use FormatLength. Percentage writes the number with the percent token that
		/// ParseMeasure recognises. Auto and undeclared units give null.
		/// </summary>
		public static string FormatTableWidth(this double value, TableWidthUnit unit)
		{
			string text;
			switch (unit)
			{
			case TableWidthUnit.Point:
				text = value.FormatLength(LengthUnit.Point);
				break;
			case TableWidthUnit.Percentage:
				text = value.FormatDouble() + ResourceStrings.GetString(-1865220733);
				break;
			case TableWidthUnit.Auto:
				text = null;
				break;
			default:
				text = null;
				break;
			}
			return text;
		}

		public static double ToInches(this double value, LengthUnit unit)
		{
			return LengthUnitConverter.Convert(value, unit, LengthUnit.Inch);
		}

		/// <summary>
		/// Converts from unit to inches, then appends the inch token, which ParseLengthUnit maps to
		/// LengthUnit.Inch.
		/// </summary>
		public static string FormatInches(this double value, LengthUnit unit)
		{
			return value.ToInches(unit).FormatDouble() + ResourceStrings.GetString(-1865289325);
		}

		/// <summary>
		/// Scales a fraction to a percentage before unit conversion, mirroring ParseMeasure's
		/// division by 100. Example: 0.25 with LengthUnit.Point becomes 25.
		/// </summary>
		public static double PercentToPoints(this double value, LengthUnit unit)
		{
			return LengthUnitConverter.Convert(value * 100.0, unit, LengthUnit.Point);
		}

		/// <summary>
		/// Appends the percent token, so ParseMeasure divides the number back by 100 when the text
		/// is read.
		/// </summary>
		public static string FormatPercent(this double value, LengthUnit unit)
		{
			return value.PercentToPoints(unit).FormatDouble() + ResourceStrings.GetString(-1865220733);
		}

		/// <summary>
		/// Returns points for real units but a bare fraction for percentages, and the result does
		/// not say which. Example: a value read as 50 with the percent token gives 0.5, while the
		/// same 50 with a length unit goes through ToPoints.
		/// </summary>
		public static double ParseMeasure(this string value)
		{
			string unitText;
			double num = value.ParseLengthValue(out unitText);
			double result;
			if (unitText == ResourceStrings.GetString(-1865220733))
			{
				result = num / 100.0;
			}
			else
			{
				LengthUnit lengthUnit;
				// The unit text comes from ParseLengthValue, so it is either the default point
				// token or whatever TryParseLength reported. An unrecognised unit throws.
				if (!TryParseLengthUnit(unitText, out lengthUnit))
				{
					throw new InvalidOperationException();
				}
				result = num.ToPoints(lengthUnit);
			}
			return result;
		}

		public static double ToPoints(this double value, LengthUnit unit)
		{
			return LengthUnitConverter.Convert(value, unit, LengthUnit.Point);
		}

		public static string FormatPoints(this double value, LengthUnit unit)
		{
			return value.ToPoints(unit).FormatDouble() + ResourceStrings.GetString(-1865412208);
		}

		/// <summary>
		/// On failure unit is default(LengthUnit), so the bool result, not unit, tells whether
		/// parsing succeeded.
		/// </summary>
		private static bool TryParseLengthUnit(string value, out LengthUnit unit)
		{
			LengthUnit? lengthUnit = value.ParseLengthUnit();
			unit = lengthUnit.GetValueOrDefault();
			return lengthUnit != null;
		}

		/// <summary>
		/// Forwards to ArgParser.rjt. ParseLengthValue throws InvalidOperationException whenever
		/// this returns false.
		/// </summary>
		public static bool TryParseLength(this string value, out double length, out string unit)
		{
			return ArgParser.rjt(value, out length, out unit);
		}

		/// <summary>
		/// Returns the first half of a two-part locale tag, or null when SplitLocaleTag rejects the
		/// value.
		/// </summary>
		public static string GetLanguageCode(this string value)
		{
			string[] parts = value.SplitLocaleTag();
			string text;
			if (parts == null)
			{
				text = null;
			}
			else
			{
				text = parts[0];
			}
			return text;
		}

		/// <summary>
		/// Returns the second half under the same rules. A non-null parts array from SplitLocaleTag
		/// always has two entries, so index 1 is in range.
		/// </summary>
		public static string GetRegionCode(this string value)
		{
			string[] parts = value.SplitLocaleTag();
			string text;
			if (parts == null)
			{
				text = null;
			}
			else
			{
				text = parts[1];
			}
			return text;
		}

		/// <summary>
		/// A null language gives null even when a region is given, and a null region returns the
		/// language alone. Example: a language passed with no region comes back unchanged.
		/// SplitLocaleTag rejects that single-part text, so GetLanguageCode of the result is null.
		/// </summary>
		public static string JoinLocaleTag(this string language, string region)
		{
			string text;
			if (language == null)
			{
				text = null;
			}
			else if (region == null)
			{
				text = language;
			}
			else
			{
				text = language + ResourceStrings.GetString(-1865220544) + region;
			}
			return text;
		}

		/// <summary>
		/// Null gives null, and any other text goes to LanguageMapper.crah.
		/// </summary>
		public static CultureInfo ToCultureInfo(this string value)
		{
			CultureInfo cultureInfo;
			if (value == null)
			{
				cultureInfo = null;
			}
			else
			{
				cultureInfo = LanguageMapper.crah(value);
			}
			return cultureInfo;
		}

		/// <summary>
		/// Accepts only text with exactly one hyphen and two characters on each side. Example:
		/// "ab-CD" gives ["ab", "CD"], while "abc-DE", "ab" and "ab-CD-EF" give null. The
		/// characters themselves are not checked, so "12-34" also passes.
		/// </summary>
		private static string[] SplitLocaleTag(this string value)
		{
			string[] array;
			if (value == null)
			{
				array = null;
			}
			else
			{
				string[] parts = value.Split(new char[]
				{
					'-'
				});
				if (parts.Length != 2)
				{
					array = null;
				}
				else if (parts[0].Length != 2 || parts[1].Length != 2)
				{
					array = null;
				}
				else
				{
					array = parts;
				}
			}
			return array;
		}

		/// <summary>
		/// bool.TryParse ignores case and surrounding whitespace. On failure it sets parsed to
		/// false, so unparseable text and null both give false.
		/// </summary>
		public static bool ParseBool(this string value)
		{
			bool result;
			if (value == null)
			{
				result = false;
			}
			else
			{
				bool parsed;
				bool.TryParse(value, out parsed);
				result = parsed;
			}
			return result;
		}

		/// <summary>
		/// Null and unparseable text both give null, so the result cannot tell a missing value from
		/// a malformed one.
		/// </summary>
		public static bool? ParseNullableBool(this string value)
		{
			bool? result;
			if (value == null)
			{
				result = null;
			}
			else
			{
				bool parsed;
				result = (bool.TryParse(value, out parsed) ? new bool?(parsed) : null);
			}
			return result;
		}

		/// <summary>
		/// Uses NumberStyles.Any with the invariant culture. The decimal separator is '.', and
		/// thousands separators, exponents, currency symbols and parentheses are accepted. Null or
		/// unparseable text gives null.
		/// </summary>
		public static double? ParseNullableDouble(this string value)
		{
			double? result;
			if (value == null)
			{
				result = null;
			}
			else
			{
				double num;
				result = (double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out num) ? new double?(num) : null);
			}
			return result;
		}

		/// <summary>
		/// DefaultValue is used only for null. For non-null text, TryParse's out value is returned
		/// even on failure, and that value is 0. Example: "abc" with default 5 returns 0, while
		/// null returns 5.
		/// </summary>
		public static double ParseDoubleOrDefault(this string value, double defaultValue)
		{
			double result;
			if (value == null)
			{
				result = defaultValue;
			}
			else
			{
				double num;
				double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out num);
				result = num;
			}
			return result;
		}

		/// <summary>
		/// int.TryParse without a culture argument reads with the current culture and
		/// NumberStyles.Integer, unlike the double parsers above, which use the invariant culture.
		/// Overflow or bad text gives null.
		/// </summary>
		public static int? ParseNullableInt(this string value)
		{
			int? result;
			if (value == null)
			{
				result = null;
			}
			else
			{
				int num;
				result = (int.TryParse(value, out num) ? new int?(num) : null);
			}
			return result;
		}

		/// <summary>
		/// Falls back to defaultValue for null and for text that fails to parse, including numbers
		/// beyond the int range.
		/// </summary>
		public static int ParseIntOrDefault(this string value, int defaultValue)
		{
			int result;
			if (value == null)
			{
				result = defaultValue;
			}
			else
			{
				int num;
				result = (!int.TryParse(value, out num) ? defaultValue : num);
			}
			return result;
		}

		public static string FormatBoolean(this bool value)
		{
			string result;
			if (value)
			{
				result = ResourceStrings.GetString(-1865187463);
			}
			else
			{
				result = ResourceStrings.GetString(-1865187501);
			}
			return result;
		}

		public static string FormatInt32(this int value)
		{
			return value.ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Formats with a resource format string and the invariant culture, so the output does not
		/// vary with the thread culture. The length, percent and padding writers above format their
		/// numbers here.
		/// </summary>
		public static string FormatDouble(this double value)
		{
			return value.ToString(ResourceStrings.GetString(-1864963077), CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Math.Round defaults to rounding half to even. Examples: 2.5 gives 2, 3.5 gives 4, and
		/// -2.5 gives -2.
		/// </summary>
		public static int ToInt32Rounded(this double value)
		{
			return (int)Math.Round(value);
		}

		/// <summary>
		/// Null stays null. Other values round half to even through ToInt32Rounded.
		/// </summary>
		public static int? ToNullableInt32(this double? value)
		{
			int? result;
			if (value == null)
			{
				result = null;
			}
			else
			{
				result = new int?(value.GetValueOrDefault().ToInt32Rounded());
			}
			return result;
		}
	}
}
