/*
 * Loads, in its constructor, a table of small integers from the stream at position bziw. The data
 * is a 16-bit row count, an 8-bit column count, one header byte per column, then row after row of
 * one- or two-byte cells. Each header gives a column's bit width and whether it is signed, and
 * each cell is masked to that width or sign-extended from it. GetValue takes the column first and
 * the row second.
 */
using System;
using System.Text;

internal sealed class PackedBitTable : Table3 {
	private int m_seg_count;
	private int m_seg_hdr_count;
	private short[] m_hdrs;
	private int[][] m_segs;

	public PackedBitTable(IByteStream a, int b)
		: base(a, b) {
		Load();
	}

	static PackedBitTable() {
		Table3.bzir = 1885564018;
	}

	public int GetRowCount() => m_seg_count;

	public int GetColumnCount() => m_seg_hdr_count;

	internal void Load() {
		byte[] bcs = new byte[4];
		Cursor.SetPosition(bziw);
		Cursor.WriteBytes(bcs, 0, 3);
		m_seg_count = BinaryHelper.bbsl(bcs, 0) & 0xFFFF;
		m_seg_hdr_count = bcs[2] & 0xFFFF;

		m_hdrs = new short[m_seg_hdr_count];
		bcs = new byte[m_seg_hdr_count];
		Cursor.WriteBytes(bcs, 0, m_seg_hdr_count);
		for (int i = 0; i < m_seg_hdr_count; i++)
			m_hdrs[i] = (short) (bcs[i] & 0xFFF);

		m_segs = new int[m_seg_count * m_seg_hdr_count][];
		bcs = new byte[2];
		for (int j = 0; j < m_seg_count; j++) {
			m_segs[j] = new int[m_seg_hdr_count];
			for (int i = 0; i < m_seg_hdr_count; i++) {
				int seg;
				int hdr_size = GetBitWidth(i);
				bool is_inf = IsSigned(i);
				// Widths above 16 need more than two bytes and throw, so a readable column is at
				// most 16 bits wide.
				switch (type_from_hdr(i)) {
				case 1:
					Cursor.WriteBytes(bcs, 0, 1);
					seg = bcs[0];
					break;
				case 2:
					Cursor.WriteBytes(bcs, 0, 2);
					seg = BinaryHelper.bbsl(bcs, 0);
					break;
				default:
					throw new fuy(StringTable.GetLabel(-535567757));
				}
				if (is_inf) {
					// Sign-extends when the top bit of the width is set: with width 12, raw 0x0FFF
					// gives -1, while raw 0x07FF stays 2047.
					if ((seg & (1 << (hdr_size - 1))) == 0) {
						int temp = (1 << hdr_size) - 1;
						m_segs[j][i] = temp & seg;
					}
					else {
						int temp = -1 << hdr_size;
						m_segs[j][i] = temp | seg;
					}
				}
				else {
					int temp = (1 << hdr_size) - 1;
					m_segs[j][i] = temp & seg;
				}
			}
		}
	}

	/// <summary>
	/// Bit 7 of a header is the sign flag, and the remaining bits hold the width minus one. Header
	/// 0x8B therefore means a signed 12-bit column stored in two bytes.
	/// </summary>
	public bool IsSigned(int a) => (m_hdrs[a] & (1 << 7)) != 0;

	public bool IsUnsigned(int a) => !IsSigned(a);

	public short GetBitWidth(int a) => (short) ((m_hdrs[a] & (~(1 << 7))) + 1);

	public int GetValue(int a, int b) => m_segs[b][a];


	public override string ToString() {
		StringBuilder b = new StringBuilder(StringTable.GetLabel(-535566918));
		b.Append(StringTable.GetLabel(-535566931));
		b.Append(Convert.ToString(m_seg_count));
		b.Append(StringTable.GetLabel(-535566882));
		b.Append(Convert.ToString(m_seg_hdr_count));
		b.Append(StringTable.GetLabel(-535566911));
		for (int i = 0; i < m_seg_hdr_count; i++) {
			b.Append(GetBitWidth(i));
			b.Append(IsSigned(i) ? StringTable.GetLabel(-535600630) : StringTable.GetLabel(-535600582));
			b.Append(i < m_seg_hdr_count - 1 ? StringTable.GetLabel(-535621664) : String.Empty);
		}
		b.Append(StringTable.GetLabel(-535566880));
		return b.ToString();
	}

	private int type_from_hdr(int a) {
		int size = GetBitWidth(a);
		// Rounds the width up to whole bytes, so widths 1 to 8 give 1, 9 to 16 give 2 and width 0
		// gives 0, the failing case.
		return size / 8 + (size % 8 > 0 ? 1 : 0);
	}
}
