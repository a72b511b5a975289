/*
 * Converts between text and escaped character codes with regular expressions built from
 * string-table patterns. UnescapeUnicode turns each escape match back into its character.
 * Capitalize runs the breaking or non-breaking pattern, and CapitalizeMatch replaces each match's
 * first character with its escaped code.
 */
using System.Globalization;
using System.Text.RegularExpressions;

internal static class UnicodeEscaper
{

	private static readonly Regex escapePattern =
		new Regex( StringTable.GetLabel( -535046038 ), RegexOptions.Compiled );

	private static readonly Regex breakingPattern = CreateEscapeRegex( StringTable.GetLabel( -535045230 ) );
	private static readonly Regex nonBreakingPattern = CreateEscapeRegex( StringTable.GetLabel( -535045207 ) );

	private static Regex CreateEscapeRegex( string unicodeString )
	{
		return new Regex( StringTable.GetLabel( -535045176 ) + unicodeString + StringTable.GetLabel( -535045130 ) + unicodeString + StringTable.GetLabel( -535623915 ), RegexOptions.Compiled );
	}

	public static string UnescapeUnicode( string value )
	{
		if( string.IsNullOrEmpty( value ) )
			return value;
		// ParseEscape reads characters 2 to 5 of a match as hex, so a match whose characters 2 to
		// 5 are 00e9 becomes the character with code 0xE9.
		return escapePattern.Replace( value, match => ParseEscape( match.Value ).ToString() );
	}

	public static string Capitalize( string value, bool nonBreaking )
	{
		if (string.IsNullOrEmpty(value))
			return value;
		Regex regEx = nonBreaking ? nonBreakingPattern : breakingPattern;
		return regEx.Replace( value, match => CapitalizeMatch( value, match ) );
	}

	public static string CapitalizeMatch( string values, Match match )
	{
		string value = match.Value;
		if( values.Length > 1 )
		{
			// A first character that forms a surrogate pair with its neighbour in the whole string
			// is left alone, so escaping never splits a pair by escaping only one half.
			if( ( match.Index + 1 < values.Length && char.IsHighSurrogate( value[0] ) && char.IsLowSurrogate( values[match.Index + 1] ) )
				|| ( match.Index > 0 && char.IsLowSurrogate( value[0] ) && char.IsHighSurrogate( values[match.Index - 1] ) ) )
			{
				return value;
			}
		}
		return EscapeChar( value[0] ) + ( value.Length > 1 ? value.Substring( 1 ) : string.Empty );
	}

	private static char ParseEscape( string value )
	{
		return (char)( int.Parse( value.Substring( 2, 4 ), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture ) );
	}

	private static string EscapeChar( char value )
	{
		return StringTable.GetLabel( -535069954 ) + ((ushort)value).ToString( StringTable.GetLabel( -535376485 ), CultureInfo.InvariantCulture ) + StringTable.GetLabel( -535676619 );
	}
}
