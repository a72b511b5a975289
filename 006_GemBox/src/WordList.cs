using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

/// <summary>
///   <para>Parsed content of a character code to glyph ID map data stream.</para>
/// </summary>
internal class WordList : LookupBase2
{
	public WordList(IList<ushort> a)
	{
		this.words = a;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly IList<ushort> words;

	public static readonly WordList IdentityMap = new WordList.EmptyWordList();

	public static readonly Utf8Sequence IdentityName = Utf8Sequence.Intern("Identity-H");

	/// <summary>
	/// A name object always gives the identity map; a stream is decoded as 16-bit values; any other
	/// type gives null.
	/// </summary>
	public static WordList FromObject(Operand a)
	{
		if (a == null)
			return null;

		var b = a as DecodeContext2;
		switch (a.GetObjectType())
		{
		case PdfObjectType.Name:
			return WordList.IdentityMap;

		case PdfObjectType.Stream:
			// The count read from the stream object is passed on only as a capacity hint.
			using (var c = b.cwct(FileAccessMode.Read, DataKind.Decoded, StreamOptions.Default))
				return WordList.ReadWords(c, b.cwcm());

		default:
			return null;
		}
	}

	public virtual ushort this[int a]
	{
		get
		{
			// Codes past the end of the list map to glyph 0, not an exception; a negative code
			// still throws.
			if (a >= this.words.Count)
				return 0;

			return this.words[a];
		}
	}

	#region Overrides

	/// <summary>
	///   <para>Tries to get glyph ID value respective to the given character code.</para>
	/// </summary>
	public override bool TryGetGlyphId(int a, out int b)
	{
		if (a < this.words.Count)
		{
			b = this.words[a];
			return true;
		}

		b = 0;
		return false;
	}

	#endregion

	/// <summary>
	///   <para>Parses content of a stream as big-endian 16-bit glyph ID values.</para>
	/// </summary>
	internal static WordList ReadWords(Stream a, int? b)
	{
		var c = b.HasValue ? new List<ushort>(b.Value) : new List<ushort>();
		int d;
		// Values are big-endian pairs, e.g. bytes 01 02 give 0x0102. For an odd length the missing
		// low byte reads as -1, and OR-ing it in makes the last value 0xFFFF.
		while ((d = a.ReadByte()) >= 0)
		{
			var e = a.ReadByte();
			c.Add((ushort)((d << 8) | e));
		}

		return new WordList(c.ToArray());
	}

	/// <summary>
	///   <para>Emits content of this data stream.</para>
	/// </summary>
	internal void WriteWords(Stream a)
	{
		for (int b = 0; b < this.words.Count; b++)
		{
			ushort e = this.words[b];
			int c = e >> 8;
			int d = e & 0xFF;
			a.WriteByte((byte)c);
			a.WriteByte((byte)d);
		}
	}

	/// <summary>
	///   <para>Acquires a map of glyph ID values to content's indices.</para>
	/// </summary>
	internal Dictionary<int, int> BuildIndexMap()
	{
		var a = new Dictionary<int, int>();
		for (int b = 0; b < this.words.Count; b++)
		{
			ushort c = this.words[b];
			// Glyph 0 is left out, and when a glyph repeats, the last index wins.
			if (c > 0)
				a[c] = b;
		}

		return a;
	}

	#region EmptyWordList class

	/// <summary>
	///   <para>Identity mapping.</para>
	/// </summary>
	private sealed class EmptyWordList : WordList
	{
		public EmptyWordList() : base(Array.Empty<ushort>())
		{
		}

		/// <summary>
		/// Every code maps to itself, even though the list underneath is empty.
		/// </summary>
		public override ushort this[int a] => (ushort)a;

		#region Overrides

		/// <summary>
		///   <para>Gets glyph ID value respective to the given character code.</para>
		/// </summary>
		public override bool TryGetGlyphId(int a, out int b)
		{
			b = a;
			return true;
		}

		#endregion
	}

	#endregion
}
