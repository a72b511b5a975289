/*
 * Holds a width and height read as two consecutive values, plus text that ReadText reads in a
 * later step using the record's encoding. That encoding is big-endian UTF-16 unless another is
 * given, and the text stays empty until ReadText runs.
 */
using System.Text;
internal sealed partial class StringRecord {

	private readonly ushort width;

	private readonly ushort height;

	private string text;

	private readonly Encoding encoding;

	public StringRecord(ushort width, ushort height, Encoding encoding) {
		this.width = width;
		this.height = height;
		this.encoding = encoding;
		SetText(string.Empty);
	}

	public ushort GetWidth() {
		return width;
	}

	public ushort GetHeight() {
		return height;
	}

	public string GetText() {
		return text;
	}

	private void SetText(string value) {
		text = value;
		return;
	}

	public Encoding GetEncoding() {
		return encoding;
	}

	public static StringRecord Read(BinaryStreamReader reader) {
		return StringRecord.Read(reader, System.Text.Encoding.BigEndianUnicode);
	}

	public static StringRecord Read(BinaryStreamReader reader, Encoding encoding) {
		// C# evaluates arguments left to right, so the first value read is the width and the
		// second the height.
		return new StringRecord(reader.bkqc(), reader.bkqc(), encoding);
	}

	public void ReadText(BinaryStreamReader reader) {
		// Reads with the width as the length argument and removes every occurrence of a
		// string-table string.
		SetText(reader.bkqn(GetWidth(), GetEncoding()).Replace(StringTable.bvwc(-1060737844), string.Empty));
	}
}
