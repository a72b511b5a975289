/*
 * Pairs a prefix record with a text body of key=value lines. Reading deserializes the prefix,
 * decodes the rest of the stream with StreamCodec and parses the resulting text into a Body.
 * Writing does the reverse: it serializes the prefix, renders the Body to text, encodes it and
 * appends the bytes. Both directions use the encoding of the reader or writer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

internal sealed partial class Envelope : CompositeBase<Envelope> {
	private BlobRecord prefix;
	private Body body;

	public Envelope() : this(0u) {
	}

	/// <summary>
	/// The body is left null, so ToText and WriteContent need SetBody or SetBodyText to be called
	/// first.
	/// </summary>
	public Envelope(uint value) {
		SetPrefix(new BlobRecord(value));
	}

	public BlobRecord GetPrefix() {
		return prefix;
	}

	public void SetPrefix(BlobRecord value) {
		prefix = value;
	}

	public string ToText() {
		return GetBody().ToString();
	}

	public void SetBodyText(string text) {
		SetBody(Body.Parse(text));
	}

	public Body GetBody() {
		return body;
	}

	public void SetBody(Body value) {
		body = value;
	}

	public static Envelope CreateEmpty() {
		Envelope envelope = new Envelope(0u);
		// Replaces the prefix that the constructor built from 0u with BlobRecord.Create().
		envelope.SetPrefix(BlobRecord.Create());
		envelope.SetBody(Body.CreateDefault());
		return envelope;
	}

	public override void ReadContent(DataReader reader) {
		GetPrefix().Deserialize(reader);
		// The codec reads from the base stream right after the prefix, so the prefix must be
		// deserialized first.
		using (MemoryStream decoded = StreamCodec.Decode(reader.BaseStream)) {
			SetBodyText(new DataReader(decoded, reader.GetEncoding()).ReadString((uint)decoded.Length, null));
		}
	}

	public override void WriteContent(DataWriter writer) {
		GetPrefix().Serialize(writer);
		using (MemoryStream source = new MemoryStream(writer.GetEncoding().GetBytes(ToText()))) {
			using (MemoryStream encoded = StreamCodec.Encode(source)) {
				// Only the bytes from the encoded stream's current position up to its Length are
				// written. GetBuffer avoids a copy, but its array can be longer than Length.
				writer.Write(encoded.GetBuffer(), (int)encoded.Position, (int)(encoded.Length - encoded.Position));
			}
		}
	}

	public sealed partial class Body {
		private readonly List<KeyValuePair<string, string>> entries;

		private Body() {
			entries = new List<KeyValuePair<string, string>>();
		}

		public override string ToString() {
			StringBuilder text = new StringBuilder("Title=\"");
			text.Append(this.GetTitle()).Append('"').AppendLine();
			text.Append("Subtitle=\"").Append(this.GetSubtitle()).Append('"').AppendLine();
			text.Append("Version=").Append(this.GetVersion()).AppendLine();
			text.Append("Kind=").Append(GetKind()).AppendLine();
			text.Append("Encoding=").Append(GetEncodingName()).AppendLine();
			text.Append("Created=").Append(GetCreated()).AppendLine();
			text.Append("Modified=").Append(GetModified()).AppendLine();
			text.Append("Size=").Append(GetSize()).AppendLine();
			// Properties follow the eight fixed lines, each written as "Property key=value". Title
			// and Subtitle are the only quoted values.
			foreach (KeyValuePair<string, string> pair in Properties) {
				text.Append("Property ").Append(pair.Key).Append("=").Append(pair.Value).AppendLine();
			}
			if (Trailer != null) {
				text.AppendLine(Trailer);
			}
			return text.ToString();
		}
	}
}
