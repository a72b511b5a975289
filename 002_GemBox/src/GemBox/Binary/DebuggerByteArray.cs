/*
 * Gives the debugger a byte-array view of a ByteSegment, showing its length and expanding its
 * bytes as DebuggerByte items.
 */
namespace GemBox.Binary
{
	using System.Diagnostics;

	[DebuggerDisplay("Length = {Length}", Name = "Bytes", Type = "Byte[]")]
	internal sealed class DebuggerByteArray
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly ByteSegment value;

		internal DebuggerByteArray(ByteSegment value)
		{
			this.value = value;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public int Length
		{
			get { return value.jgb(); }
		}

		[DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
		public DebuggerByte[] Items
		{
			get
			{
				// Rebuilt on every access: jgb() elements, each read from jfz at index jfx + i.
				var result = new DebuggerByte[value.jgb()];

				for (int i = 0; i < result.Length; i++)
					result[i] = new DebuggerByte(value.jfz[value.jfx + i]);

				return result;
			}
		}
	}
}
