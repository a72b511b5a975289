/*
 * Wraps a byte segment so the debugger shows it as a byte array, with its length on the summary
 * line and one expandable entry per byte.
 */
namespace GemBox.Binary
{
	using System.Diagnostics;

	[DebuggerDisplay("Length = {Length}", Name = "Bytes", Type = "Byte[]")]
	internal sealed class DebuggerByteArray
	{
		internal DebuggerByteArray(ByteArraySegment value) => this.value = value;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public int Length => value.Count();

		/// <summary>
		/// RootHidden lists the bytes directly under the object instead of under an Items node.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
		public DebuggerByte[] Items
		{
			get
			{
				var array = new DebuggerByte[value.Count()];
				for (int i = 0; i < array.Length; i++)
					array[i] = new DebuggerByte(value.Array[value.Offset + i]);
				return array;
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly ByteArraySegment value;
	}
}
