/*
 * Reads, holds and writes an area operand whose four bounds are signed row and column values, with
 * flags packed into two option bytes. Read fills the fields from a byte array at a given position.
 * ConvertToBytes writes them back into the array from the base class at indices 1 to 8. The
 * properties expose the bounds and toggle single flag bits, and ToString prints the bounds.
 * IsAreaToken is a static check on a token code and needs no instance.
 */
#region Using directives

using System;
using System.Globalization;

#endregion

namespace GemBox.Spreadsheet.Formulas.Tokens
{
	#region AreaNFormulaToken

	/// <summary>
	/// Represents the ptgAreaN token.
	/// </summary>
	/// <remarks>
	/// Operand class token. This token behaves similarly to a ptgArea token but takes relative offsets for its area rather than absolute definitions.
	/// This could only be present in name records, shared formulas, conditional formatting, data validation, and a few other rare cases.
	/// </remarks>
	internal class AreaNFormulaToken : FormulaToken
	{
		#region Protected fields

		/// <summary>
		/// Signed 16-bit row bounds, each read and written as two bytes.
		/// </summary>
		protected short firstRow;
		protected short lastRow;

		protected sbyte firstColumn;
		protected sbyte lastColumn;

		/// <summary>
		/// Flag bytes: bit 0x80 is tested by the row properties and bit 0x40 by the column
		/// properties, so 0xC0 sets both and 0x40 sets only the column flag.
		/// </summary>
		protected byte firstOptions;
		protected byte lastOptions;

		#endregion

		#region Protected constructor

		/// <summary>
		/// Lets subclasses choose their own size instead of the 9 fixed by the public constructor.
		/// </summary>
		protected AreaNFormulaToken(FormulaTokenCode formulaTokenCode, int additionalBytes)
				: base(formulaTokenCode, additionalBytes, FormulaTokenType.Operand)
		{
		}

		#endregion

		#region Public constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="AreaNFormulaToken"/> class.
		/// </summary>
		/// <param name="formulaTokenCode">The formula token code.</param>
		public AreaNFormulaToken(FormulaTokenCode formulaTokenCode)
			: base(formulaTokenCode, 9, FormulaTokenType.Operand)
		{
		}

		#endregion

		#region FirstRow

		public short FirstRow
		{
			get { return this.firstRow; }
		}

		public bool IsFirstRowRelative
		{
			get { return Utilities.IsBitSet(this.firstOptions, 0x80); }
			set { this.firstOptions = Utilities.SetBit(this.firstOptions, 0x80, value); }
		}

		#endregion

		#region LastRow

		public short LastRow
		{
			get { return this.lastRow; }
		}

		public bool IsLastRowRelative
		{
			get { return Utilities.IsBitSet(this.lastOptions, 0x80); }
			set { this.lastOptions = Utilities.SetBit(this.lastOptions, 0x80, value); }
		}

		#endregion

		#region FirstColumn

		public sbyte FirstColumn
		{
			get { return this.firstColumn; }
		}

		public bool IsFirstColumnRelative
		{
			get { return Utilities.IsBitSet(this.firstOptions, 0x40); }
			set { this.firstOptions = Utilities.SetBit(this.firstOptions, 0x40, value); }
		}

		#endregion

		#region LastColumn

		public sbyte LastColumn
		{
			get { return this.lastColumn; }
		}

		public bool IsLastColumnAbsolute
		{
			get { return Utilities.IsBitSet(this.lastOptions, 0x40); }
			set { this.lastOptions = Utilities.SetBit(this.lastOptions, 0x40, value); }
		}

		#endregion

		#region IsAreaToken method

		public static bool IsAreaToken(ushort code)
		{
			// Only the low byte of code is compared, so a value that has extra high bits but a
			// matching low byte still returns true.
			switch ((FormulaTokenCode)(byte)code)
			{
				case FormulaTokenCode.Area1:
				case FormulaTokenCode.Area2:
				case FormulaTokenCode.Area3:
					return true;
			}

			return false;
		}

		#endregion

		#region Read

		/// <summary>
		/// position is where the eight data bytes start: rows at +0 and +2, then each column
		/// followed by its option byte at +4 to +7. Nothing is checked, so fewer than eight bytes
		/// from position throws.
		/// </summary>
		public override void Read(byte[] bytes, int position)
		{
			this.firstRow = BitConverter.ToInt16(bytes, position);
			this.lastRow = BitConverter.ToInt16(bytes, position + 2);

			this.firstColumn = (sbyte) bytes[position + 4];
			this.firstOptions = bytes[position + 5];

			this.lastColumn = (sbyte) bytes[position + 6];
			this.lastOptions = bytes[position + 7];
		}

		#endregion

		#region ConvertToBytes

		public override byte[] ConvertToBytes()
		{
			// Fields land at indices 1 to 8, one past the Read offsets, so the base array must be
			// at least 9 bytes long; index 0 is left as the base filled it.
			var convertedBytes = base.ConvertToBytes();

			// BitConverter follows the host's byte order, as ToInt16 does in Read.
			BitConverter.GetBytes(this.FirstRow).CopyTo(convertedBytes, 1);
			BitConverter.GetBytes(this.lastRow).CopyTo(convertedBytes, 3);

			// Casting sbyte to byte keeps the bit pattern, so -1 is written as 0xFF and Read turns
			// it back into -1.
			convertedBytes[5] = (byte) this.FirstColumn;
			convertedBytes[6] = this.firstOptions;

			convertedBytes[7] = (byte) this.lastColumn;
			convertedBytes[8] = this.lastOptions;

			return convertedBytes;
		}

		#endregion

		#region ToString

		public override string ToString()
		{
			// Rows 1 to 3 and columns 2 to 4 print as "(Row, Column) From (1, 2) to (3, 4)";
			// option flags are not shown.
			return String.Format(CultureInfo.InvariantCulture, "(Row, Column) From ({0}, {1})", this.FirstRow, this.FirstColumn) +
				String.Format(CultureInfo.InvariantCulture, " to ({0}, {1})", this.LastRow, this.LastColumn);
		}

		#endregion
	}

	#endregion
}
