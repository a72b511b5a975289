/*
 * Parses a box layout from an IByteStream in the constructor and exposes the results. ParseBoxes
 * first walks the top-level boxes until it reaches the header box, then parses each child of that
 * box into its own object. The getters read those objects and fall back to fallbackLookup, or to
 * 0, when there is no palette. Indent and ToString render the parsed parts as indented nested
 * text.
 */
using System;
using System.Text;

internal sealed class Jp2Header
{
	private const int SignatureBox = 0x6A502020;
	private const int FileTypeBox = 0x66747970;
	private const int CodestreamBox = 0x6A703263;
	private const int HeaderBox = 0x6A703268;
	private const int ImageHeaderBox = 0x69686472;
	private const int ColorSpecificationBox = 0x636F6C72;
	private const int ChannelDefinitionBox = 0x63646566;
	private const int ComponentMappingBox = 0x636D6170;
	private const int PaletteBox = 0x70636C72;

	public ArgumentDictionary properties;
	public ComponentLookup fallbackLookup;
	private PackedBitTable palette;
	private RecordTable2 componentMapping;
	private IccColorProfile colorSpecification;
	private RecordTable channelDefinition;
	private DocumentHeader imageHeader;
	private IByteStream stream;

	public static readonly string NewLine = Environment.NewLine;

	public Jp2Header( IByteStream stream, ComponentLookup fallbackLookup, ArgumentDictionary properties )
	{
		this.properties = properties;
		this.stream = stream;
		this.fallbackLookup = fallbackLookup;
		ParseBoxes();
	}

	public byte[] GetIccProfile()
	{
		return colorSpecification.GetIccProfileData();
	}

	public ColorSpecMethod GetColorSpecMethod()
	{
		return colorSpecification.GetColorSpace();
	}

	public PackedBitTable GetPalette()
	{
		return palette;
	}

	/// <summary>
	/// The value is the palette's column count, or 0 with no palette; HasColorSpec likewise tests
	/// only for a palette.
	/// </summary>
	public int GetColorSpecSize()
	{
		if( palette != null )
			return palette.GetColumnCount();
		return 0;
	}

	public bool HasColorSpec()
	{
		return palette != null;
	}

	public static string Indent( string prefix, StringBuilder text )
	{
		return Indent( prefix, text.ToString() );
	}

	public static string Indent( string prefix, string text )
	{
		StringBuilder result = new StringBuilder( text );
		char lineBreak = NewLine[0];
		int position = result.Length;
		// Walking backwards means each insertion leaves the positions still to visit unchanged. A
		// prefix goes after each copy of NewLine's first character at index 1 or later, and one
		// more prefix leads the result. With prefix "> " and a one-character NewLine, the text a,
		// NewLine, b becomes "> a", NewLine, "> b".
		while( --position > 0 )
		{
			if( result[position] == lineBreak )
				result.Insert( position + 1, prefix );
		}
		return prefix + result.ToString();
	}

	protected internal void ParseBoxes()
	{
		int boxType;
		long boxLength = 0;
		int offset = 0;
		byte[] buffer = new byte[16];
		int boxIndex = 0;
		while( true )
		{
			// Each box starts with a 32-bit length at byte 0 and its type at byte 4. A length of 1
			// means the real length is the 64-bit value at byte 8, so 16 bytes are taken at each
			// offset.
			stream.SetPosition( offset );
			stream.WriteBytes( buffer, 0, 16 );
			boxLength = BinaryHelper.ReadInt32( buffer, 0 );
			if( boxLength == 1 )
				boxLength = BinaryHelper.ReadInt64( buffer, 8 );
			boxType = BinaryHelper.ReadInt32( buffer, 4 );

			// The first box must be SignatureBox and the second FileTypeBox, and reaching
			// CodestreamBox before HeaderBox is an error. The loop ends at HeaderBox, leaving that
			// box's bytes in buffer for the step below.
			if( boxIndex == 0 && boxType != SignatureBox )
				throw new ImageFormatException( StringTable.GetLabel( -535567038 ) );
			if( boxIndex == 1 && boxType != FileTypeBox )
				throw new ImageFormatException( StringTable.GetLabel( -535567207 ) );
			if( boxType == CodestreamBox )
				throw new ImageFormatException( StringTable.GetLabel( -535567172 ) );
			if( boxType == HeaderBox )
				break;

			boxIndex++;
			offset = (int)( offset + boxLength );
		}

		// Example: a header box at offset 32 with length 45 gives end 77, and its children start
		// at 40, or at 48 when the box used the 64-bit length form.
		long end = offset + boxLength;
		if( BinaryHelper.ReadInt32( buffer, 0 ) == 1 )
			offset += 8;
		offset += 8;

		// Children may not use the 64-bit length form. Types not listed in the switch are skipped,
		// and a repeated type replaces the earlier object.
		for( ; offset < end; offset = (int)( offset + boxLength ) )
		{
			stream.SetPosition( offset );
			stream.WriteBytes( buffer, 0, 16 );
			boxLength = BinaryHelper.ReadInt32( buffer, 0 );
			if( boxLength == 1 )
				throw new ImageFormatException( StringTable.GetLabel( -535567152 ) );
			boxType = BinaryHelper.ReadInt32( buffer, 4 );

			switch( boxType )
			{
				case ImageHeaderBox:
					imageHeader = new DocumentHeader( stream, offset );
					break;
				case ColorSpecificationBox:
					colorSpecification = new IccColorProfile( stream, offset );
					break;
				case ChannelDefinitionBox:
					channelDefinition = new RecordTable( stream, offset );
					break;
				case ComponentMappingBox:
					componentMapping = new RecordTable2( stream, offset );
					break;
				case PaletteBox:
					palette = new PackedBitTable( stream, offset );
					break;
			}
		}

		// An image header box is required, and a palette and a component mapping must appear
		// together or not at all.
		if( imageHeader == null )
			throw new ImageFormatException( StringTable.GetLabel( -535567126 ) );
		if( palette == null && componentMapping != null || palette != null && componentMapping == null )
			throw new ImageFormatException( StringTable.GetLabel( -535567349 ) );
	}

	public int MapChannel( int channel )
	{
		if( channelDefinition == null )
			return channel;
		// Channel numbers are passed one higher to ResolveRoot; without a channel definition, each
		// channel maps to itself.
		return channelDefinition.ResolveRoot( channel + 1 );
	}

	public ColorSpace GetHeader()
	{
		return colorSpecification.GetRenderingIntent();
	}

	public int GetColorSpecValue( int index )
	{
		if( palette != null )
			return palette.GetBitWidth( index );
		return 0;
	}

	public int GetPaletteValue( int row, int column )
	{
		if( palette != null )
			return palette.GetValue( row, column );
		return 0;
	}

	public bool HasChannel( int channel )
	{
		if( palette == null )
			return fallbackLookup.IsSigned( channel );
		return palette.IsSigned( channel );
	}

	public override string ToString()
	{
		// Missing parts are left out: each present child goes on its own line, indented with the
		// same prefix, and the text closes with ']'.
		StringBuilder result = new StringBuilder( StringTable.GetLabel( -535567275 ) )
			.Append( colorSpecification?.GetColorSpaceName() )
			.Append( HasColorSpec() ? StringTable.GetLabel( -535567237 ) : StringTable.GetLabel( -535622646 ) )
			.Append( colorSpecification != null && GetColorSpecMethod() == ColorSpecMethod.ENUMERATED ? colorSpecification.GetRenderingIntentName() : string.Empty );

		if( imageHeader != null )
			result.Append( NewLine ).Append( Indent( StringTable.GetLabel( -535567261 ), imageHeader.ToString() ) );
		if( channelDefinition != null )
			result.Append( NewLine ).Append( Indent( StringTable.GetLabel( -535567261 ), channelDefinition.ToString() ) );
		if( colorSpecification != null )
			result.Append( NewLine ).Append( Indent( StringTable.GetLabel( -535567261 ), colorSpecification.ToString() ) );
		if( palette != null )
			result.Append( NewLine ).Append( Indent( StringTable.GetLabel( -535567261 ), palette.ToString() ) );
		if( componentMapping != null )
			result.Append( NewLine ).Append( Indent( StringTable.GetLabel( -535567261 ), componentMapping.ToString() ) );

		return result.Append( ']' ).ToString();
	}

	public bool IsSRgbProfile()
	{
		string value;
		// The stored value is upper-cased before the comparison, and a missing key gives false.
		return properties.TryGetValue( StringTable.GetLabel( -535566434 ), out value ) && value.ToUpper().Equals( StringTable.GetLabel( -535566459 ) );
	}

	public enum ColorSpace
	{
		sRGB = 0,
		GreyScale = 1,
		sYCC = 2,
		esRGB = 3,
		Illegal = 4,
		Unknown = 5,
	}

	public enum ColorSpecMethod
	{
		ICC_PROFILED = 0,
		ENUMERATED = 1,
	}
}
