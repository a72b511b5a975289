/*
 * Decodes an LZ-style stream through a 4096-byte ring window that subclasses seed with FillWindow,
 * which also returns the starting write position. Each flag byte governs up to eight items, lowest
 * bit first. A bit that differs from msbFirst means one literal byte; otherwise a two-byte
 * back-reference follows, and its position passes through MapDistance. Literals and copied bytes
 * go both to the output and into the window, so later references can reach them.
 */
using System.IO;

#region Disable warnings

#pragma warning disable 1591 // Comment for missing XML comment.
#pragma warning disable 8618 // Comment for uninitialized property
#pragma warning disable 8632 // Comment for possible extra annotation

#endregion
internal abstract class LzDecoder
{
	bool isReversedEncodingMethod;
	int shiftBitsCount;
	bool isShiftContinued;

	protected LzDecoder( bool msbFirst, int shiftBitsCount, bool isShiftContinued )
	{
		isReversedEncodingMethod = msbFirst;
		this.shiftBitsCount = shiftBitsCount;
		this.isShiftContinued = isShiftContinued;
	}

	public byte[] Decompress( Stream input )
	{
		MemoryStream output = new MemoryStream();
		try
		{ Decompress( input, output ); return output.ToArray(); }
		finally { output.Dispose(); }

	}
	public void Decompress( Stream input, Stream output )
	{
		int bitMask;
		byte[] byteArray = new byte[ /*4096*/ 0x1000 ];
		// Points to where the next dictionary entry will be.
		int cptr = FillWindow( byteArray );
		int index, j, savedCptr;
		// Lengths run from shiftBitsCount to 15 + shiftBitsCount, so this buffer always holds one
		// reference.
		byte[] decodedBytes = new byte[ 16 + shiftBitsCount ];
		int number, firstInt, secondInt;
		int b;
		while ( ( b = input.ReadByte() ) != -1 )
		{
			// Determines which bit is checked in the source byte.
			for ( bitMask = 1; bitMask < 256; bitMask <<= 1 )
			{
				// Literal mode, so add to the dictionary
				if ( ( ( b & bitMask ) > 0 ) != isReversedEncodingMethod )
				{

					if ( ( index = input.ReadByte() ) != -1 )
					{
						byteArray[ cptr & /*4095*/ 0xFFF ] = ToSignedByte( index );
						cptr++;
						output.WriteByte( ToSignedByte( index ) );
					}
				}
				// Recall mode
				else
				{

					firstInt = input.ReadByte();
					secondInt = input.ReadByte();
					if ( firstInt == -1 || secondInt == -1 )
						break;
					// The length is the low nibble plus shiftBitsCount, and the position takes 12
					// bits. For example, bytes 0x12 and 0x34 give 0x123 when isShiftContinued is
					// set and 0x312 otherwise.
					number = ( secondInt & /*15*/ 0xF ) + shiftBitsCount;
					if ( isShiftContinued == true )
					{
						savedCptr = ( firstInt << 4 ) + ( secondInt >> 4 );
					}
					else
					{
						savedCptr = firstInt + ( ( secondInt & /*240*/ 0xF0 ) << ( /*4*/ 0x0004 ) );
					}

					savedCptr = MapDistance( savedCptr );
					// Copying one byte at a time lets a reference overlap the bytes it is
					// producing and repeat them.
					for ( j = 0; j < number; j++ )
					{
						decodedBytes[ j ] = byteArray[ ( savedCptr + j ) & /*4095*/ 0xFFF ];
						byteArray[ ( cptr + j ) & /*4095*/ 0xFFF ] = decodedBytes[ j ];
					}

					output.Write( decodedBytes, 0, number );
					cptr += number;
				}

			}
		}
	}
	protected abstract int FillWindow( byte[] byteArray );

	protected abstract int MapDistance( int referencingOld_Cptr );


	public static byte ToSignedByte( int number )
	{
		
			if ( number < /*128*/ 0x80 )
				return (byte)number;
			return (byte)( number - ( /*256*/ 0x100 ) );
		
	}
	public static int ToUnsignedInt( byte sbyte_ )
	{
	
			if ( sbyte_ < 0 )
				return sbyte_ + ( /*256*/ 0x100 );
			return sbyte_;
		
	}
}
