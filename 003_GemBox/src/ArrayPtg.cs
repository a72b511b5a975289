/*
 * Holds an inline constant array for a formula token stream, stored row-major as a flat value list
 * with row and column counts. The array is written in two pieces: a short token (Write or Resolve)
 * and a separate data block of counts and values (WriteArrayData). Each piece has an Xls layout
 * and a wider extended layout, chosen by WorkbookFormat. Reading follows the same split: the
 * nested ArrayPtgReader consumes the token fields first, then its ReadArray consumes the data
 * block and returns the finished ArrayPtg with the same token class. Every access into the flat
 * values goes through ComputeIndex.
 */
using System;
using System.IO;
using System.Text;
using External.NPOI.SS.Formula.PTG;

internal sealed class ArrayPtg : Ptg, ExtraPtgBase, IFormulaResolver
{
	/// <summary>
	/// These three token fields are only carried through: the reader fills them from an Xls token
	/// and WriteBiff writes them back unchanged, while the public constructor sets them to zero.
	/// </summary>
	private int reserved0;
	private int reserved1;
	private int reserved2;
	private int columnCount;
	private int rowCount;
	/// <summary>
	/// ToFormulaString accepts only null, string, double, bool or StringFormattable elements and
	/// throws on any other type.
	/// </summary>
	private object[] values;

	/// <summary>
	/// Used by the reader, which passes rowCount times columnCount values; ComputeIndex checks
	/// positions against the counts, not against the array length.
	/// </summary>
	private ArrayPtg(int reserved0, int reserved1, int reserved2, int columnCount, int rowCount, object[] values)
	{
		this.reserved0 = reserved0;
		this.reserved1 = reserved1;
		this.reserved2 = reserved2;
		this.columnCount = columnCount;
		this.rowCount = rowCount;
		this.values = values;
	}

	/// <summary>
	/// The column count comes from the first row, so rows must not be empty and every row must be
	/// at least that long; extra items in longer rows are dropped. Example: {{1,2,3},{4,5,6}} gives
	/// 2 rows, 3 columns and values 1,2,3,4,5,6.
	/// </summary>
	public ArrayPtg(object[][] rows)
	{
		int columns = rows[0].Length;
		int rowTotal = rows.Length;
		this.columnCount = (short)columns;
		this.rowCount = (short)rowTotal;
		object[] items = new object[this.columnCount * this.rowCount];
		for (int row = 0; row < rowTotal; row++)
		{
			object[] rowValues = rows[row];
			for (int column = 0; column < columns; column++)
			{
				items[this.ComputeIndex(column, row)] = rowValues[column];
			}
		}
		this.values = items;
		this.reserved0 = 0;
		this.reserved1 = 0;
		this.reserved2 = 0;
	}

	/// <summary>
	/// Rebuilds the nested row-by-row form, the inverse of the jagged-array constructor.
	/// </summary>
	public object[][] ToJaggedArray()
	{
		if (this.values == null)
			throw new InvalidOperationException(StringTable.GetLabel(-535821911));

		object[][] result = new object[this.rowCount][];
		for (int row = 0; row < this.rowCount; row++)
		{
			result[row] = new object[this.columnCount];
			for (int column = 0; column < this.columnCount; column++)
			{
				result[row][column] = this.values[this.ComputeIndex(column, row)];
			}
		}
		return result;
	}

	public override bool IsBaseToken
	{
		get { return false; }
	}

	public override string ToString()
	{
		// Lists each element with its column and row, with columns in the outer loop, so it visits
		// elements column by column even though storage is row-major.
		var builder = new StringBuilder(StringTable.GetLabel(-535821879));
		builder.Append(StringTable.GetLabel(-535821829)).Append(this.GetColumnCount()).Append('\n');
		builder.Append(StringTable.GetLabel(-535821844)).Append(this.GetRowCount()).Append('\n');
		for (int column = 0; column < this.GetColumnCount(); column++)
		{
			for (int row = 0; row < this.GetRowCount(); row++)
			{
				object value = this.values.GetValue(this.ComputeIndex(column, row));
				builder.Append('[').Append(column).Append(StringTable.GetLabel(-535822054)).Append(row).Append(StringTable.GetLabel(-535564728)).Append(value).Append('\n');
			}
		}
		return builder.ToString();
	}

	/// <summary>
	/// Returns row * columnCount + column after a range check, throwing ArgumentException that
	/// names the allowed maximum. Example: with 3 columns, column 2 of row 1 is index 5.
	/// </summary>
	public int ComputeIndex(int column, int row)
	{
		if (column < 0 || column >= this.columnCount)
			throw new ArgumentException(StringTable.GetLabel(-535822061) + column.ToString() + StringTable.GetLabel(-535693723) + (this.columnCount - 1).ToString() + StringTable.GetLabel(-535621368));
		if (row < 0 || row >= this.rowCount)
			throw new ArgumentException(StringTable.GetLabel(-535822021) + row.ToString() + StringTable.GetLabel(-535693723) + (this.rowCount - 1).ToString() + StringTable.GetLabel(-535621368));
		return row * this.columnCount + column;
	}

	public override void Write(BiffWriter output)
	{
		this.WriteBiff(output);
	}

	/// <summary>
	/// Writes only the token; the data block follows separately through WriteArrayData with the
	/// same format.
	/// </summary>
	public void Resolve(BiffWriter output, WorkbookFormat format)
	{
		if (format == WorkbookFormat.Xls)
		{
			this.WriteBiff(output);
			return;
		}
		this.WriteExtended(output);
	}

	/// <summary>
	/// Eight bytes: a header byte of 32 plus the token class, so the class changes that byte, then
	/// the reserved fields as 4, 2 and 1 bytes.
	/// </summary>
	private void WriteBiff(BiffWriter output)
	{
		output.WriteByte(32 + this.GetPtgClass());
		output.WriteInt(this.reserved0);
		output.WriteShort(this.reserved1);
		output.WriteByte(this.reserved2);
	}

	/// <summary>
	/// Fifteen bytes of a fixed header byte and zero fields; the reserved values are not kept.
	/// SkipExtended consumes the matching int, short and two ints.
	/// </summary>
	private void WriteExtended(BiffWriter output)
	{
		output.WriteByte(96);
		output.WriteInt(0);
		output.WriteShort(0);
		output.WriteInt(0);
		output.WriteInt(0);
	}

	/// <summary>
	/// Stores each count minus one, columns in one byte and rows in two, then the values; returns 3
	/// plus the values' size. Example: a 2-row, 3-column array writes 2, then 1.
	/// </summary>
	public int WriteArrayData(BiffWriter output)
	{
		output.WriteByte(this.columnCount - 1);
		output.WriteShort(this.rowCount - 1);
		BinaryIo.WriteValues(output, this.values);
		return 3 + BinaryIo.GetValuesSize(this.values);
	}

	public void WriteArrayData(BiffWriter output, WorkbookFormat format)
	{
		if (format == WorkbookFormat.Xls)
		{
			this.WriteArrayData(output);
			return;
		}
		// The extended block stores full counts as four-byte ints, rows first, with no minus-one
		// step.
		output.WriteInt(this.rowCount);
		output.WriteInt(this.columnCount);
		BinaryIo.WriteValuesExtended(output, this.values);
	}

	public int GetRowCount()
	{
		return this.rowCount;
	}

	public int GetColumnCount()
	{
		return this.columnCount;
	}

	public override int Size
	{
		// The constant 11 is the 8 token bytes from WriteBiff plus the 3 count bytes from
		// WriteArrayData.
		get { return this.ResolveIndex(WorkbookFormat.Xls); }
	}

	/// <summary>
	/// For non-Xls formats the size is measured by writing the token and data block into a scratch
	/// MemoryStream, so it matches what Resolve and WriteArrayData produce.
	/// </summary>
	public int ResolveIndex(WorkbookFormat format)
	{
		if (format == WorkbookFormat.Xls)
			return 11 + BinaryIo.GetValuesSize(this.values);

		using (var stream = new MemoryStream())
		using (var output = new BinaryOutputStream(stream))
		{
			this.Resolve(output, format);
			this.WriteArrayData(output, format);
			return (int)stream.Length;
		}
	}

	/// <summary>
	/// Puts ',' between columns and ';' between rows. Example: rows {true,false} and {null,true}
	/// give {TRUE,FALSE;,TRUE}.
	/// </summary>
	public override string ToFormulaString()
	{
		var builder = new StringBuilder();
		builder.Append('{');
		for (int row = 0; row < this.GetRowCount(); row++)
		{
			if (row > 0)
				builder.Append(';');
			for (int column = 0; column < this.GetColumnCount(); column++)
			{
				if (column > 0)
					builder.Append(',');
				object value = this.values.GetValue(this.ComputeIndex(column, row));
				builder.Append(FormatValue(value));
			}
		}
		builder.Append('}');
		return builder.ToString();
	}

	/// <summary>
	/// A string is wrapped in a delimiter label, and each copy of that label inside it is replaced
	/// by another label. Doubles go through DoubleFormatter and booleans become upper case.
	/// </summary>
	private static string FormatValue(object value)
	{
		if (value == null)
			return string.Empty;
		if (value is string)
			return StringTable.GetLabel(-535720286) + ((string)value).Replace(StringTable.GetLabel(-535720286), StringTable.GetLabel(-535822045)) + StringTable.GetLabel(-535720286);
		if (value is double)
			return DoubleFormatter.FormatDouble((double)value);
		if (value is bool)
			return ((bool)value).ToString().ToUpper();
		if (value is StringFormattable)
			return ((StringFormattable)value).GetText();
		throw new ArgumentException(StringTable.GetLabel(-535821988) + value.GetType().Name + StringTable.GetLabel(-535621368));
	}

	public override byte Sid
	{
		get { return 64; }
	}

	/// <summary>
	/// Acts as a placeholder between reading the token and reading the data block: it keeps the
	/// reserved fields and the class until ReadArray builds a real ArrayPtg. Writing it or asking
	/// for formula text throws.
	/// </summary>
	internal sealed class ArrayPtgReader : Ptg, IPtgReader
	{
		private int reserved0;
		private int reserved1;
		private int reserved2;

		public ArrayPtgReader(IBinaryReader input)
		{
			this.ReadBiff(input);
		}

		/// <summary>
		/// For non-Xls formats the token fields are skipped, so the ArrayPtg built later gets zero
		/// reserved fields.
		/// </summary>
		public ArrayPtgReader(IBinaryReader input, WorkbookFormat format)
		{
			if (format == WorkbookFormat.Xls)
			{
				this.ReadBiff(input);
				return;
			}
			this.SkipExtended(input);
		}

		private void ReadBiff(IBinaryReader input)
		{
			this.reserved0 = input.ReadInt();
			this.reserved1 = input.ReadUShort();
			this.reserved2 = input.ReadUByte();
		}

		private void SkipExtended(IBinaryReader input)
		{
			input.ReadInt();
			input.ReadShort();
			input.ReadInt();
			input.ReadInt();
		}

		private static Exception ThrowUnsupported()
		{
			throw new InvalidOperationException(StringTable.GetLabel(-535691656));
		}

		public override byte Sid
		{
			get { throw ThrowUnsupported(); }
		}

		public override int Size
		{
			// Eight bytes, matching the Xls token that WriteBiff writes.
			get { return 8; }
		}

		public override bool IsBaseToken
		{
			get { return false; }
		}

		public override string ToFormulaString()
		{
			throw ThrowUnsupported();
		}

		public override void Write(BiffWriter output)
		{
			throw ThrowUnsupported();
		}

		/// <summary>
		/// The stored counts are one less than the real ones. Example: bytes 2 then 1 give 3
		/// columns, 2 rows and 6 values.
		/// </summary>
		public ArrayPtg ReadArray(IBinaryReader input)
		{
			int columns = input.ReadUByte();
			int rows = input.ReadUShort();
			columns++;
			rows++;
			int total = rows * columns;
			object[] values = BinaryIo.ReadValues(input, total);
			var result = new ArrayPtg(this.reserved0, this.reserved1, this.reserved2, columns, rows, values);
			// The class is copied so the rebuilt token writes the same header byte.
			result.SetPtgClass(this.GetPtgClass());
			return result;
		}

		public Ptg ReadArray(IBinaryReader input, WorkbookFormat format)
		{
			if (format == WorkbookFormat.Xls)
				return this.ReadArray(input);

			int rows = input.ReadInt();
			int columns = input.ReadInt();
			// Rejects negative counts and products that overflow int. Example: 65536 rows by 65536
			// columns fails because int.MaxValue / 65536 is 32767. A zero row count skips the
			// division and yields an empty array.
			if (rows < 0 || columns < 0 || (rows != 0 && columns > int.MaxValue / rows))
				throw new InvalidDataException();
			object[] values = BinaryIo.ReadValuesExtended(input, columns * rows);
			var result = new ArrayPtg(this.reserved0, this.reserved1, this.reserved2, columns, rows, values);
			result.SetPtgClass(this.GetPtgClass());
			return result;
		}
	}
}
