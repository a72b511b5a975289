/*
 * Base of all binary records. Subclasses supply TypeId and the content writing, and ToString wraps
 * the ContentToString output in bracketed type-name tags.
 */
using System.IO;
using System.Text;

namespace GemBox.Spreadsheet.Xlsb.Records
{
	internal abstract class Record
	{
		public abstract int TypeId { get; }

		public override string ToString()
		{
			var sb = new StringBuilder();
			ToString(sb);
			return sb.ToString();
		}

		public void ToString(StringBuilder sb)
		{
			string typeName = GetType().Name;
			sb.AppendLine($"[{typeName}]");

			ContentToString(sb);

			sb.AppendLine($"[/{typeName}]");
		}

		protected virtual void ContentToString(StringBuilder sb)
		{
		}

		public void Serialize(BWriter writer, bool includeHeader)
		{
			if (!includeHeader)
			{
				SerializeContent(writer);

				return;
			}

			// With a header, the content is first written to a memory buffer so that its length is
			// known. Then the type and the length go out as 7-bit encoded integers, followed by
			// the bytes.
			writer.Write7BitEncodedInt(TypeId);

			using (var memoryStream = new MemoryStream())
			{
				SerializeContent(new BWriter(new BinaryWriter(memoryStream)));

				memoryStream.Position = 0;
				writer.Write7BitEncodedInt((int) memoryStream.Length);
				writer.Write(memoryStream.ToArray());
			}
		}

		protected virtual void SerializeContent(BWriter writer)
		{
		}
	}
}
