/*
 * Represents a formula token stored as an int followed by a short, seven bytes in all including
 * its type byte. Write emits 38 plus the token class, then the int and the short, and Clone copies
 * both fields. The nested MemAreaPtg reads the same layout but keeps only the short. It cannot be
 * written or described. Instead, its Parse method skips trailing area data and returns a
 * MemPtgGroup.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Text;
using External.NPOI.SS.Formula.PTG;

internal sealed class MemPtgGroup : OperandPtg, ExtraPtgBase
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int field_1_first_column_index;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int field_2_first_row_index;

	protected MemPtgGroup()
	{
	}

	/// <summary>
	/// Sets the int field to 0 and stores index in the short field.
	/// </summary>
	public MemPtgGroup(int index)
	{
		field_1_first_column_index = 0;
		field_2_first_row_index = index;
	}

	public MemPtgGroup(IBinaryReader reader)
	{
		field_1_first_column_index = reader.ReadInt();
		field_2_first_row_index = reader.ReadShort();
	}

	public int GetReserved()
	{
		return field_1_first_column_index;
	}

	public void SetReserved(int value)
	{
		field_1_first_column_index = value;
	}

	public int GetIndex()
	{
		return field_2_first_row_index;
	}

	public void SetIndex(int value)
	{
		field_2_first_row_index = value;
	}

	/// <summary>
	/// The write order after the type byte matches the reading constructor, int then short, so Size
	/// is 1 + 4 + 2 = 7.
	/// </summary>
	public override void Write(BiffWriter writer)
	{
		writer.WriteByte(38 + GetPtgClass());
		writer.WriteInt(field_1_first_column_index);
		writer.WriteShort(field_2_first_row_index);
	}

	/// <summary>
	/// Writes a zero whose width depends on the format: a 2-byte short for Xls and a 4-byte int
	/// otherwise.
	/// </summary>
	public void WriteFormat(BiffWriter writer, WorkbookFormat format)
	{
		switch (format)
		{
		case WorkbookFormat.Xls:
			writer.WriteShort(0);
			break;
		default:
			writer.WriteInt(0);
			break;
		}
	}

	public override object Clone()
	{
		MemPtgGroup copy = new MemPtgGroup();
		CopyFieldsTo(copy);
		return copy;
	}

	protected void CopyFieldsTo(MemPtgGroup target)
	{
		target.field_1_first_column_index = field_1_first_column_index;
		target.field_2_first_row_index = field_2_first_row_index;
	}

	[SpecialName]
	public override int Size()
	{
		return 7;
	}

	public override string Description()
	{
		return string.Empty;
	}

	[SpecialName]
	public override byte TypeCode()
	{
		return 32;
	}

	public override string ToString()
	{
		StringBuilder stringBuilder = new StringBuilder(64);
		stringBuilder.Append(GetType().Name).Append(StringTable.GetLabel(-535821763));
		stringBuilder.Append(field_2_first_row_index);
		stringBuilder.Append("]");
		return stringBuilder.ToString();
	}

	internal sealed class MemAreaPtg : Ptg, IPtgReader
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private short field_1_row_index;

		/// <summary>
		/// The leading int is read and discarded; only the short is kept.
		/// </summary>
		public MemAreaPtg(IBinaryReader reader)
		{
			reader.ReadInt();
			field_1_row_index = reader.ReadShort();
		}

		public short GetIndex()
		{
			return field_1_row_index;
		}

		public void SetIndex(short value)
		{
			field_1_row_index = value;
		}

		/// <summary>
		/// Throws directly, so the throw statements at its call sites are never reached.
		/// </summary>
		private static Exception InvalidOperandError()
		{
			throw new InvalidOperationException(StringTable.GetLabel(-535821437));
		}

		[SpecialName]
		public override byte TypeCode()
		{
			throw InvalidOperandError();
		}

		[SpecialName]
		public override int Size()
		{
			return 7;
		}

		[SpecialName]
		public override bool IsBaseToken()
		{
			return false;
		}

		public override string Description()
		{
			throw InvalidOperandError();
		}

		public override void Write(BiffWriter writer)
		{
			throw InvalidOperandError();
		}

		/// <summary>
		/// Skips the trailing block so the reader lands just after it. For Xls this is a ushort
		/// count followed by that many 8-byte values; otherwise it is an int count followed by two
		/// 8-byte values per entry. For example, an Xls count of 3 skips 2 + 24 bytes. The returned
		/// token keeps this token's index and class.
		/// </summary>
		public Ptg Parse(IBinaryReader reader, WorkbookFormat format)
		{
			if (format == WorkbookFormat.Xls)
			{
				int count = reader.ReadUShort();
				for (int i = 0; i < count; i++)
				{
					reader.ReadLong();
				}
			}
			else
			{
				int areaCount = reader.ReadInt();
				for (int j = 0; j < areaCount; j++)
				{
					reader.ReadLong();
					reader.ReadLong();
				}
			}
			MemPtgGroup result = new MemPtgGroup(GetIndex());
			result.SetPtgClass(GetPtgClass());
			return result;
		}
	}
}
