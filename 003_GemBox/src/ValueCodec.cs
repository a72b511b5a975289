/*
 * Reads and writes values tagged with numeric type codes. ReadValue decodes through TaggedValue2
 * and converts the result for each code in KnownTypeCodes; unreadable or unknown data is thrown as
 * a LongKeyedItem carrying the raw bytes. WriteValue writes the data for each code and pads the
 * output to a four-byte boundary. For unknown codes, it writes byte arrays raw and reports them
 * through LogError.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

internal sealed class ValueCodec : CodecBase
{
	protected static List<long> reportedErrors;

	private static bool loggingEnabled = false;

	public static int[] KnownTypeCodes = { 0, 2, 3, 20, 5, 64, 30, 31, 71, 11 };

	public ValueCodec() { }

	public static bool IsLogging()
	{
		return loggingEnabled;
	}

	public static void SetLogging( bool enabled )
	{
		loggingEnabled=enabled;
	}

	/// <summary>
	/// Errors are printed only while logging is on, and each error identifier is printed to
	/// standard error once. reportedErrors is created on first use and is static, so it is shared
	/// across all callers.
	/// </summary>
	public static void LogError( DecodeException error )
	{
		if( IsLogging() )
		{
			if( reportedErrors == null )
			{
				reportedErrors = new List<long>();
			}

			long id = error.GetIdentifier();
			if( !reportedErrors.Contains( id ) )
			{
				Console.Error.WriteLine( error.Message );
				reportedErrors.Add( id );
			}
		}
	}

	public bool IsKnownTypeCode( int typeCode )
	{
		for( int i=0; i<KnownTypeCodes.Length; i++ )
		{
			if( typeCode == KnownTypeCodes[i] )
				return true;
		}
		return false;
	}

	public static object ReadValue( byte[] data, int index,
		int length, long type, int fmla )
	{
		TaggedValue2 stream = new TaggedValue2( (int)type, null );

		int count;
		try
		{
			count = stream.ReadValue( data, index );
		}
		catch(InvalidOperationException)
		{
			// The copy is capped by the bytes left after index: with 100 bytes, index 90 and
			// length 40, only 10 bytes are kept.
			int sizeElement = Math.Min( length, data.Length - index );
			byte[] fallBackData = new byte[sizeElement];
			Array.Copy( data, index, fallBackData, 0, sizeElement );
			throw new LongKeyedItem( type, fallBackData );
		}

		switch( (int)type )
		{
			case 0:
			case 3:
			case 5:
			case 20:
				return stream.GetValue();
			case 2:
				return (short)stream.GetValue();
			case 64:
				LongValue2 time = (LongValue2)stream.GetValue();
				return StreamCodec2.ToDateTime( (int)time.GetLow(), (int)time.GetHigh() );
			case 30:
				return ((FixedStringField)stream.GetValue()).GetString2( fmla );
			case 31:
				return ((LengthPrefixedString)stream.GetValue()).GetName();
			case 71:
				return ((Signature2)stream.GetValue()).GetBytes();
			case 11:
				return ((ShortValue)stream.GetValue()).GetValue();
			default:
				// count, returned by TaggedValue2.ReadValue, sets how many raw bytes are copied.
				byte[] globalData = new byte[count];
				Array.Copy( data, index, globalData, 0, count );
				throw new LongKeyedItem( type, globalData );
		}
	}

	public static string GetTypeName( int code )
	{
		return TypeCodeNames.GetName( code );
	}

	public static int WriteValue( Stream stream, long type, object data, int offset )
	{
		int length = 0;

		switch( (int)type )
		{
			case 11:
				// Booleans take two bytes: all ones for true and zero for false.
				if( (bool)data )
				{
					stream.WriteByte( 0xFF );
					stream.WriteByte( 0xFF );
				}
				else
				{
					stream.WriteByte( 0x00 );
					stream.WriteByte( 0x00 );
				}
				length += 2;
				break;
			case 30:
				FixedStringField par = new FixedStringField((string)data, offset);
				length += par.WriteTo(stream);
				break;
			case 31:
				// The count written includes a terminator. Each char then goes low byte first, and
				// two zero bytes end the text, so "AB" writes 3 and then 41 00 42 00 00 00.
				int charCount = ( (string)data ).Length + 1;
				length += StreamWriterHelper.WriteUInt32Checked( stream, (uint)charCount );
				char[] chars = ( (string)data ).ToCharArray();
				for(int iChar=0; iChar<chars.Length; iChar++)
				{
					int firstByte=(chars[iChar]&0xff00)>>8;
					int secondByte=chars[iChar]&0x00ff;

					byte fB=(byte)firstByte;
					byte sB=(byte)secondByte;

					stream.WriteByte( sB );
					stream.WriteByte( fB );

					length += 2;
				}
				stream.WriteByte( 0);
				stream.WriteByte( 0 );
				length += 2;
				break;
			case 71:
				byte[] rawData = (byte[])data;
				stream.Write( rawData, 0, rawData.Length );
				length = rawData.Length;
				break;
			case 0:
				length += StreamWriterHelper.WriteUInt32Checked( stream, 0u );
				break;
			case 2:
				short val;
				try
				{
					val=System.Convert.ToInt16( data, System.Globalization.CultureInfo.InvariantCulture );
				}
				catch( OverflowException )
				{
					// Values outside the short range fall back to keeping the low 16 bits of a
					// boxed int, so 40000 becomes -25536.
					val=(short)(int)data;
				}
				length += StreamWriterHelper.WriteValue( stream, val );
				break;
			case 3:
				// Only a boxed int is accepted; any other type throws with the type name and the
				// value.
				if( !( data is int ) )
				{
					throw new Exception( StringTable.GetLabel( -535632821 ) + data.GetType().Name + StringTable.GetLabel( -535621664 ) + data.ToString() );
				}
				length += StreamWriterHelper.WriteValue( stream, (int)data );
				break;
			case 20:
				length += StreamWriterHelper.WriteValue( stream,
					System.Convert.ToInt64( data, System.Globalization.CultureInfo.CurrentCulture ) );
				break;
			case 5:
				length += StreamWriterHelper.WriteValue( stream, (double)data );
				break;
			case 64:
				long fileTime;
				// A null date writes a zero time. The 64-bit value is split into low and high
				// 32-bit halves.
				if( data != null )
				{
					fileTime = StreamCodec2.ToFileTime( (DateTime)data );
				}
				else
				{
					fileTime = 0;
				}
				int high=(int)((fileTime>>32) & 0xFFFFFFFF);
				int low=(int)(fileTime&0xFFFFFFFF);
				LongValue2 time64
					= new LongValue2(low, high);
				length += time64.WriteTo( stream );
				break;
			default:
				// Byte arrays of an unknown type are written as given and only logged; any other
				// data throws.
				if( data is byte[] )
				{
					byte[] rowData = (byte[])data;
					stream.Write( rowData, 0, rowData.Length );
					length = rowData.Length;

					LogError( new TaggedValue4( type, data ) );
				}
				else
				{
					throw new TaggedValue4( type, data );
				}
				break;
		}

		// Zero bytes pad the output to a multiple of four, and the returned length includes them:
		// 10 bytes become 12.
		while( !( ( length & 3 ) == 0 ) )
		{
			stream.WriteByte( 0 );
			++length;
		}
		return length;
	}
}
