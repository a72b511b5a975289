/*
 * Exposes a font table whose descriptor is produced lazily and cached. The table is rebuilt into a
 * pooled buffer, copied to a memory stream and parsed. The descriptor's entries are then offered
 * either as byte chunks of their labels or as integer values, depending on the ajoe() flag of the
 * descriptor's target.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

internal sealed class CachedMetadataReader : VersionedSegment
{
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private CachedValue<FieldDescriptor> descriptor;
	
	public CachedMetadataReader()
	{
	}
	
	internal static FontTable Create()
	{
		return new CachedMetadataReader();
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public override UInt32 GetTag()
	{
		return 1128678944u;
	}
	[System.Runtime.CompilerServices.SpecialName]
	protected override Boolean __ncce22eae29aa3320fb377785()
	{
		return true;
	}
	/// <summary>
	/// Reads the descriptor only while ixw() is false on the cached value, and stores the read
	/// result before returning it.
	/// </summary>
	private FieldDescriptor GetDescriptor()
	{
		if (!this.descriptor.ixw())
		{
			CachedValue<FieldDescriptor> value;
			this.descriptor = (value = (CachedValue<FieldDescriptor>)this.ReadDescriptor());
			return value.ixx();
		}
		return this.descriptor.ixx();
	}
	/// <summary>
	/// A non-fatal exception during building or parsing yields null instead of propagating; fatal
	/// ones are rethrown.
	/// </summary>
	private FieldDescriptor ReadDescriptor()
	{
		PooledByteBuffer buffer;
		try
		{
			ByteReader reader;
			using (MemoryStream stream = new MemoryStream())
			{
				buffer = PooledByteBuffer.GetInstance();
				try
				{
					// The pooled buffer is reset before BuildTable writes and rewound to 0 before
					// its bytes are copied to the stream; it is disposed before parsing starts.
					buffer.Reset();
					BuildTable(new PackedWriter(buffer), out var _);
					buffer.SetPosition(0);
					buffer.WriteToStream(stream, buffer.GetLength());
				}
				finally
				{
					if (buffer != null)
					{
						((IDisposable)buffer).Dispose();
					}
				}
				stream.Position = 0L;
				reader = new ByteReader(stream, true);
				try
				{
					// Four leading bytes are consumed but only the first is checked: any value
					// other than 1 gives null, otherwise MetadataReader parses the rest.
					Byte b = reader.lah();
					reader.lah();
					reader.lah();
					reader.lah();
					if (b != 1)
					{
						return null;
					}
					return new MetadataReader().qam(reader, 0L);
				}
				finally
				{
					((IDisposable)reader)?.Dispose();
				}
			}
		}
		catch (Exception ex)
		{
			if (ExceptionExtensions.IsFatal(ex))
			{
				throw;
			}
			return null;
		}
	}
	
	/// <summary>
	/// Null when no descriptor could be read.
	/// </summary>
	internal Int32? GetPayloadLength()
	{
		return this.GetDescriptor()?.GetItems().Length;
	}
	
	internal UInt16 GetCodeValue()
	{
		return 1000;
	}
	
	/// <summary>
	/// Used when the target's ajoe() is false. A first pass sums the label lengths so that all
	/// labels share one byte array. A second pass stores each char as its low byte and records one
	/// segment per item; items with null labels keep a default segment at their index. Example:
	/// labels "ab", null, "c" give a 3-byte array with segments (0,2), default, (2,1).
	/// </summary>
	internal Boolean TryGetChunks(out ArraySegment<Byte>[] ligatures)
	{
		FieldDescriptor descriptor = this.GetDescriptor();
		if (descriptor != null && !descriptor.GetTarget().bqjx.ajoe())
		{
			FontGlyphData[] array = descriptor.GetItems();
			Int32 num = 0;
			for (Int32 i = 0; i < array.Length; i++)
			{
				String label = array[i].Label;
				if (label != null)
				{
					num += label.Length;
				}
			}
			Byte[] array2 = new Byte[num];
			ligatures = new ArraySegment<Byte>[array.Length];
			Int32 j = 0;
			Int32 num2 = 0;
			for (; j < array.Length; j++)
			{
				String label2 = array[j].Label;
				if (label2 == null)
				{
					continue;
				}
				for (Int32 k = 0; k < label2.Length; k++)
				{
					array2[num2 + k] = (byte)label2[k];
				}
				ligatures[j] = new ArraySegment<Byte>(array2, num2, label2.Length);
				num2 += label2.Length;
			}
		}
		else
		{
			ligatures = Array.Empty<ArraySegment<byte>>();
		}
		return ligatures.Length != 0;
	}
	
	/// <summary>
	/// Counterpart for when ajoe() is true: each item's cached width, or -1 when it has none,
	/// becomes one entry. Returns false when there is no descriptor or no items.
	/// </summary>
	internal Boolean TryGetOffsets(out Int32[] glyphIds)
	{
		FieldDescriptor descriptor = this.GetDescriptor();
		if (descriptor != null && descriptor.GetTarget().bqjx.ajoe())
		{
			FontGlyphData[] ligatures = descriptor.GetItems();
			glyphIds = new Int32[ligatures.Length];
			for (Int32 i = 0; i < glyphIds.Length; i++)
			{
				glyphIds[i] = ligatures[i].GetCachedWidth() ?? (-1);
			}
		}
		else
		{
			glyphIds = new Int32[0];
		}
		return glyphIds.Length != 0;
	}
}
