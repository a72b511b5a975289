/// <summary>
/// Decodes a bit-packed integer table from a buffered stream as soon as it is constructed. Load
/// moves the stream to cadc and reads a row count and a column count, then one flag byte per
/// column, then every row's cells in column order. Each flag packs a bit width (low seven bits plus
/// one) and a signed bit (0x80). The width decides whether a cell takes one or two bytes and how it
/// is masked or sign-extended. GetValue then returns the decoded ints by column and row.
/// </summary>
internal sealed class CompressedTable : ChunkHeader4
{
	private int rowCount;

	private int columnCount;

	private short[] columnFlags;

	private int[][] rows;

	static CompressedTable()
	{
		ChunkHeader4.cacx = 1885564018;
	}

	public int GetRowCount()
	{
		return rowCount;
	}

	public int GetColumnCount()
	{
		return columnCount;
	}

	internal void Load()
	{
		byte[] array = new byte[4];
		cacz.SetOffset(cadc);
		cacz.Write(array, 0, 3);
		// The row count is the first two bytes taken as unsigned (0 to 65535), and the third byte
		// is the column count (0 to 255).
		rowCount = RecordBase2.ReadInt16(array, 0) & 0xFFFF;
		columnCount = array[2] & 0xFFFF;
		columnFlags = new short[columnCount];
		array = new byte[columnCount];
		cacz.Write(array, 0, columnCount);
		for (int i = 0; i < columnCount; i++)
		{
			columnFlags[i] = (short)(array[i] & 0xFFF);
		}
		rows = new int[rowCount][];
		array = new byte[2];
		for (int j = 0; j < rowCount; j++)
		{
			rows[j] = new int[columnCount];
			for (int k = 0; k < columnCount; k++)
			{
				int num = GetBitWidth(k);
				bool flag = IsSigned(k);
				int num3;
				// Widths up to 8 bits take one byte and widths from 9 to 16 take two; any wider
				// width throws DecodeException.
				switch (GetByteWidth(k))
				{
				case 1:
					cacz.Write(array, 0, 1);
					num3 = array[0];
					break;
				case 2:
					cacz.Write(array, 0, 2);
					num3 = RecordBase2.ReadInt16(array, 0);
					break;
				default:
					throw new DecodeException(ResourceStrings.GetString(-1865165534));
				}
				int num5;
				if (flag)
				{
					// Sign extension example: for width 5 and raw value 28, bit 4 is set, so -32 |
					// 28 gives -4; a raw value of 12 would instead mask to 12.
					if ((num3 & (1 << num - 1)) == 0)
					{
						num5 = (1 << num) - 1;
						rows[j][k] = num5 & num3;
					}
					else
					{
						num5 = -1 << num;
						rows[j][k] = num5 | num3;
					}
				}
				else
				{
					num5 = (1 << num) - 1;
					rows[j][k] = num5 & num3;
				}
			}
		}
	}

	public bool IsSigned(int column)
	{
		return (columnFlags[column] & 0x80) != 0;
	}

	public bool IsUnsigned(int column)
	{
		return !IsSigned(column);
	}

	public short GetBitWidth(int column)
	{
		return (short)((columnFlags[column] & 0x7F) + 1);
	}

	public int GetValue(int column, int row)
	{
		return rows[row][column];
	}

	public override string ToString()
	{
		System.Text.StringBuilder val = new System.Text.StringBuilder(ResourceStrings.GetString(-1865165445)).Append(ResourceStrings.GetString(-1865165464)).Append(System.Convert.ToString(rowCount)).Append(ResourceStrings.GetString(-1865165497)).Append(System.Convert.ToString(columnCount))
			.Append(ResourceStrings.GetString(-1865165388));
		for (int i = 0; i < columnCount; i++)
		{
			val.Append(GetBitWidth(i)).Append(IsSigned(i) ? ResourceStrings.GetString(-1865222272) : ResourceStrings.GetString(-1865222198)).Append((i < columnCount - 1) ? ResourceStrings.GetString(-1865244128) : string.Empty);
		}
		return val.Append(ResourceStrings.GetString(-1865165419)).ToString();
	}

	private int GetByteWidth(int column)
	{
		int num = GetBitWidth(column);
		return num / 8 + (num % 8 != 0 ? 1 : 0);
	}

	public CompressedTable(IBufferedStream stream, int offset)
		: base(stream, offset)
	{
		Load();
	}
}
