/*
 * Exposes a byte range inside the container's innermost stream source as a value that can be
 * copied into a ValueWriter.
 */
using System.IO;

internal class EmbeddedStreamSegment : ValueResolver
{
	private readonly StreamSource2 source;

	private readonly uint offset;

	internal readonly uint Size;

	internal EmbeddedStreamSegment(ibl container, uint address, uint skip)
	{
		source = container.GetInnermost();
		// The entry matching address supplies the range's start and length; skip moves the start
		// forward and shrinks the length by the same amount.
		AnchorKey key = container.bruy[kdt.cfko<AnchorKey, uint>(container.bruy, address, out int index) ? index : (-1)];
		offset = key.tertiary + skip;
		Size = key.buzx - skip;
	}

	internal static EmbeddedStreamSegment Create(ibl container, uint address)
	{
		return new EmbeddedStreamSegment(container, address, 0u);
	}

	/// <summary>
	/// Opens a new stream on every call, positioned at the range start; ResolveValue disposes the
	/// one it opens.
	/// </summary>
	internal Stream OpenStream()
	{
		Stream obj = source.OpenStream();
		obj.Position = offset;
		return obj;
	}

	internal sealed override uint ResolveValue(ValueWriter writer, out uint? dataBlockLen)
	{
		// The writer's second value grows by Size before the Size bytes are copied.
		writer.SetSecondValue(writer.GetSecondValue() + Size);
		using (Stream stream = OpenStream())
		{
			writer.WriteStream(stream, FontTableTags.ToInt(Size));
		}
		dataBlockLen = null;
		return Size;
	}
}
