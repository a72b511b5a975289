/*
 * Serves the ASCIIHexDecode filter. Reading wraps the source in a lazy decoder that turns pairs of
 * hex digits into bytes. Writing wraps the target in a buffered encoder that emits two hex
 * characters per byte and then the '>' end marker. Any other mode returns null.
 */
using System.IO;

sealed class AsciiHexFilter : StreamFilter {
	internal AsciiHexFilter(FilterSettings2 settings, int limit) : base(settings, limit) {}

	public override FilterKind FilterType => FilterKind.ASCIIHexDecode;

	internal override System.IO.Stream Apply(FileAccessMode mode, System.IO.Stream stream, ExpressionBase data) {
		switch (mode) {
			case FileAccessMode.Read:
				return new StreamFilter.LazyDecodeStream(stream, new AsciiHexDecoder());
			case FileAccessMode.Write:
				return new StreamFilter.BufferedWriteStream(stream, new AsciiHexEncoder());
			default:
				return null;
		}
	}

	internal override bool SupportsDirection(FileAccessMode mode) => true;

	private sealed class AsciiHexDecoder : StreamFilter.IStreamDecoder {
		internal static readonly byte[] EndMarker = { (byte)'>' };

		/// <summary>
		/// Characters for which CharClass.brqt is true are skipped. Digits collect in a until a
		/// pair is complete, and each pair becomes one byte. The loop stops once the marker has
		/// been matched.
		/// </summary>
		public void Decode(System.IO.Stream source, System.IO.Stream destination) {
			int sc, c, r;

			byte[] a = new byte[2];
			sc = 0;
			c = 0;
			int b;
			byte nb;
			nb = (byte)(b = source.ReadByte());

			for (; b != -1; b = source.ReadByte(), nb = (byte)b) {
				if (c == EndMarker.Length)
					break;
				if (CharClass.brqt(nb))
					continue;

				if (nb == EndMarker[c]) {
					c++;

					// When the marker arrives with one digit pending, that digit is padded with
					// '0', so "A>" decodes like "A0".
					if (c != EndMarker.Length || sc == 0)
						continue;

					for (r = sc; r < a.Length; r++)
						a[r] = (byte)'0';

					WriteHexPair(a, destination);
					sc = 0;
				}
				else {
					// Once the marker has started, any further non-skipped character is an error.
					if (c > 0)
						throw new foy(StringTable.GetLabel(-535439248), 33);

					a[sc++] = nb;
					if (sc != a.Length)
						continue;

					WriteHexPair(a, destination);
					sc = 0;
				}
			}
		}

		static void WriteHexPair(byte[] data, System.IO.Stream destination) {
			int v;
			if (!CharClass.brqp(data[0], out v))
				throw new foy(StringTable.GetLabel(-535439248), 32);

			int v0;
			if (!CharClass.brqp(data[1], out v0))
				throw new foy(StringTable.GetLabel(-535439248), 32);

			// The first digit is the high nibble: values 10 and 1 give 161.
			destination.WriteByte((byte)(v * 0x10 + v0));
		}
	}

	private sealed class AsciiHexEncoder : StreamFilter.IStreamEncoder {
		public void Encode(System.IO.Stream source, System.IO.Stream destination) {
			int b;

			while ((b = source.ReadByte()) != -1) {
				var nb = (byte)b;
				destination.WriteByte(CharClass.brqq(nb >> 4, true));
				destination.WriteByte(CharClass.brqq(nb & 0xf, true));
			}

			// The marker is always appended, even for empty input.
			destination.Write(AsciiHexDecoder.EndMarker, 0, AsciiHexDecoder.EndMarker.Length);
		}
	}
}
