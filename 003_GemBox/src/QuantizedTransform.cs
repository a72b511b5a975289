/*
 * Transform step for images with one or three components, built on BaseTransformPattern. The
 * constructor logs and rejects any other component count. Apply and Transform both pass a row
 * through counters.Apply, then remap integer results and pass float results on unchanged.
 */
using System;
using System.Text;

internal sealed class QuantizedTransform : BaseTransformPattern
{
	protected internal QuantizedTransform(IBitSet sampleColorModel, Jp2Header header) :
		base(sampleColorModel, header)
	{
		ValidateComponentCount();
	}

	public static IBitSet Create( IBitSet value, Jp2Header header )
	{
		return new QuantizedTransform( value, header );
	}

	private void ValidateComponentCount()
	{
		if( componentCount!= 1 && componentCount!= 3 )
		{
			string change = StringTable.GetLabel( -535566630 ) + componentCount.ToString() + StringTable.GetLabel( -535566817 );
			DiagnosticLog.GetInstance().Write( 3, change );
			throw new ImageFormatException(change);
		}
	}

	public override LayoutResult Transform( LayoutResult row, int column )
	{
		int oldValue;
		IntGrid values;
		int rank = row.Rank();

		// whose is 2 raised to the column's count limit, and warp is three eighths of it.
		double whose=Math.Pow( 2, counters.GetCountLimit( column ) );
		double warp=0.375*whose;
		if( rank == 3 )
		{
			values=(IntGrid)counters.Apply( row, column );
			// Each value v becomes (v + whose/2 - warp) * 2 - whose/2, with the halves truncated
			// to int. For a limit of 8, whose is 256 and warp is 96, so 100 becomes (100 + 128 -
			// 96) * 2 - 128 = 136.
			for(int i=0; i<values.Values.Length; ++i)
			{
				oldValue = values.Values[i];
				oldValue += (int)(whose / 2);
				oldValue -= (int)warp;
				oldValue*=2;
				oldValue-=(int)(whose/2);
				values.Values[i]=oldValue;
			}
			row = values;
		}
		else if( rank == 4 )
		{
			// Rank 4 results are logged and returned as counters.Apply produces them, and rows of
			// any other rank are returned untouched.
			DiagnosticLog.GetInstance().Write( 2, StringTable.GetLabel( -535566842 ) );
			row = (FloatGrid)counters.Apply( row, column );
		}
		return row;
	}

	public override LayoutResult Apply( LayoutResult row, int column )
	{
		return Transform( row, column );
	}

	public override string ToString()
	{
		int i;
		StringBuilder sbBitsPerPixel = new StringBuilder( StringTable.GetLabel( -535566518 ) ).Append( Convert.ToString(componentCount) );
		StringBuilder sbComponents = new StringBuilder();
		for(i=0; i<componentCount; i++)
		{
			sbComponents.Append(StringTable.GetLabel( -535569822 ))
				.Append(StringTable.GetLabel( -535566768 )).Append(Convert.ToString(i)).Append(StringTable.GetLabel( -535566783 ))
				.Append(counters.GetCountScale(i))
				.Append(StringTable.GetLabel( -535621664 ))
				.Append(counters.GetCountOffset(i))
				.Append(')')
				.Append(LINE_SEPARATOR);
		}
		StringBuilder sbMainStr = new StringBuilder( StringTable.GetLabel( -535566741 ) );
		sbMainStr.Append( sbBitsPerPixel ).Append( LINE_SEPARATOR );
		sbMainStr.Append( sbComponents ).Append( StringTable.GetLabel( -535569822 ) );
		return sbMainStr.Append(']').ToString();
	}
}
