/// <summary>
/// Keeps a list of metadata entries together with a raw byte block. In the block, each entry is a
/// marker byte 28, a record number byte, a kind byte, a two-byte big-endian length and that many
/// data bytes. Entries are parsed from the bytes once, and later edits change only the entries, so
/// Serialize must run to rebuild the bytes. Clone builds a new entry list from a per-entry call and
/// copies the bytes into a new array.
/// </summary>
internal sealed class NoteCollection : XmlPayloadBase<NoteCollection>
{
	private System.Collections.ObjectModel.Collection<NoteEntry> entries;

	private byte[] rawData;

	public NoteCollection()
		: this((byte[])null)
	{
	}

	/// <summary>
	/// Null bytes, or bytes that do not start with marker 28, yield an empty entry list.
	/// </summary>
	public NoteCollection(byte[] a)
	{
		SetRawData(a);
		EnsureParsed();
	}

	private NoteCollection(NoteCollection a)
	{
		Guard.NotNull<NoteCollection>(a, StringTable.GetLabel(-535578578));
		if (a.entries != null)
		{
			entries = new System.Collections.ObjectModel.Collection<NoteEntry>();
			foreach (NoteEntry item in a.GetEntries())
			{
				entries.Add(item.__n3375621b83427fff279119f0());
			}
		}
		if (a.GetRawData() != null)
		{
			SetRawData(new byte[a.GetRawData().Length]);
			System.MemoryExtensions.AsSpan<byte>(a.GetRawData()).CopyTo(System.MemoryExtensions.AsSpan<byte>(GetRawData()));
		}
	}

	public byte[] GetRawData()
	{
		return rawData;
	}

	private void SetRawData(byte[] a)
	{
		rawData = a;
	}

	public System.Collections.Generic.IEnumerable<NoteEntry> GetEntries()
	{
		EnsureParsed();
		return entries;
	}

	public NoteCollection Clone()
	{
		return new NoteCollection(this);
	}

	public System.Collections.Generic.List<NoteEntry> FindEntries(NoteKind a)
	{
		System.Collections.Generic.List<NoteEntry> list = new System.Collections.Generic.List<NoteEntry>();
		foreach (NoteEntry item in GetEntries())
		{
			if (item.aitz() == a)
			{
				list.Add(item);
			}
		}
		return list;
	}

	public bool RemoveEntries(NoteKind a)
	{
		EnsureParsed();
		bool result = false;
		// Walks backwards so that RemoveAt does not shift entries still to be visited; returns
		// true if at least one entry was removed.
		for (int num = entries.Count - 1; num >= 0; num--)
		{
			if (entries[num].aitz() == a)
			{
				entries.RemoveAt(num);
				result = true;
			}
		}
		return result;
	}

	public bool RemoveEntries(NoteKind a, string b)
	{
		EnsureParsed();
		bool result = false;
		for (int num = entries.Count - 1; num >= 0; num--)
		{
			if (entries[num].aitz() == a && entries[num].aiuc().Equals(b))
			{
				entries.RemoveAt(num);
				result = true;
			}
		}
		return result;
	}

	public void SetEncoding(System.Text.Encoding a)
	{
		Guard.NotNull<System.Text.Encoding>(a, StringTable.GetLabel(-535575545));
		foreach (NoteEntry item in GetEntries())
		{
			item.aity(a);
		}
	}

	public void SetEntry(NoteKind a, System.Text.Encoding b, string c, bool d)
	{
		Guard.NotNull<System.Text.Encoding>(b, StringTable.GetLabel(-535575545));
		Guard.NotNull<string>(c, StringTable.GetLabel(-535592758));
		// Custom kinds always append and may repeat; any other kind updates the first entry of
		// that kind in place and appends only when none exists.
		if (!IptcDatasetExtensions.IsCustom(a))
		{
			foreach (NoteEntry item in GetEntries())
			{
				if (item.aitz() == a)
				{
					item.aiub(d);
					item.aity(b);
					item.aiud(c);
					return;
				}
			}
		}
		entries.Add(new NoteEntry(a, b, c, d));
	}

	public void SetDate(NoteKind a, System.DateTimeOffset b)
	{
		if (!IptcDatasetExtensions.IsDateField(a) && !IptcDatasetExtensions.IsTimeField(a))
		{
			throw new System.ArgumentException(StringTable.GetLabel(-535575498));
		}
		// Date kinds and time kinds use different invariant-culture formats, and the time text has
		// one substring removed before it is stored as UTF-8.
		string text = (IptcDatasetExtensions.IsDateField(a) ? b.ToString(StringTable.GetLabel(-535575439), System.Globalization.CultureInfo.InvariantCulture) : b.ToString(StringTable.GetLabel(-535575488), System.Globalization.CultureInfo.InvariantCulture).Replace(StringTable.GetLabel(-535622782), string.Empty));
		SetEntry(a, System.Text.Encoding.UTF8, text, true);
	}

	public void SetEntry(NoteKind a, string b, bool c)
	{
		SetEntry(a, System.Text.Encoding.UTF8, b, c);
	}

	public void Serialize()
	{
		int num = 0;
		foreach (NoteEntry item in GetEntries())
		{
			// Each entry needs 5 header bytes plus its data; for example, entries with 3 and 0
			// data bytes need 8 + 5 = 13 bytes.
			num += item.aiue() + 5;
		}
		SetRawData(new byte[num]);
		int num2 = 0;
		foreach (NoteEntry item2 in GetEntries())
		{
			GetRawData()[num2++] = 28;
			GetRawData()[num2++] = 2;
			// The record number is always written as 2, and the kind is cut to one byte.
			GetRawData()[num2++] = (byte)item2.aitz();
			GetRawData()[num2++] = (byte)(item2.aiue() >> 8);
			GetRawData()[num2++] = (byte)item2.aiue();
			if (item2.aiue() > 0)
			{
				System.Buffer.BlockCopy(item2.aiug(), 0, GetRawData(), num2, item2.aiue());
				num2 += item2.aiue();
			}
		}
	}

	private void EnsureParsed()
	{
		if (entries != null)
		{
			return;
		}
		entries = new System.Collections.ObjectModel.Collection<NoteEntry>();
		if (GetRawData() == null || GetRawData().Length == 0 || GetRawData()[0] != 28)
		{
			return;
		}
		uint num;
		// The condition i < Length - 4 guarantees that all 5 header bytes exist; after the header,
		// i moves on by the stated length even when the entry is skipped.
		for (int i = 0; i < GetRawData().Length - 4; i += (int)num)
		{
			bool flag = GetRawData()[i++] == 28;
			byte b = GetRawData()[i++];
			bool flag2 = 1 <= b && b <= 9;
			NoteKind kind = (NoteKind)GetRawData()[i++];
			flag = flag && flag2;
			num = System.Buffers.Binary.BinaryPrimitives.ReadUInt16BigEndian(System.MemoryExtensions.AsSpan<byte>(GetRawData(), i, 2));
			i += 2;
			// A length above 32767 stops parsing, and entries read so far are kept.
			if (num > 32767)
			{
				break;
			}
			// Skips entries with a bad marker, a record number outside 1 to 9, zero length, or
			// data running past the end. Example: bytes 28 2 5 0 3 x y z give one kind-5 entry
			// with 3 data bytes, and i ends at 8.
			if (flag && num > 0 && i <= GetRawData().Length - (long)num)
			{
				byte[] array = new byte[num];
				System.Buffer.BlockCopy(GetRawData(), i, array, 0, (int)num);
				entries.Add(new NoteEntry(kind, array, false));
			}
		}
	}
}
