/*
 * Reduces colors to a small palette with an octree that branches on one bit of each RGB channel
 * per level. Inner nodes at each depth are chained into per-depth lists, and reducing merges the
 * deepest such node until the leaf count fits the target. The palette is then written from the
 * leaf averages in depth-first order, with each leaf remembering its palette index. Quantize walks
 * the tree to that index, but in fallback mode, or for a color equal to default(T), it asks a
 * nearest-color matcher instead.
 */
using System;
using System.Buffers;
using System.Diagnostics;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal struct OctreeQuantizer<T> : IDisposable
	where T : unmanaged, IPixel<T>
{
	private NodeTree tree;
	private IMemoryOwner<T> paletteOwner;
	private Memory<T> paletteBuffer;
	private NearestColorMatcher<T> fallback;
	/// <summary>
	/// When set, every Quantize call is answered by the nearest-color matcher instead of the tree.
	/// </summary>
	private bool useFallback;
	private bool disposed;
	private RenderContext2 palette;
	private ColorMap mapping;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly RenderContext2 Palette => palette;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly ColorMap Mapping => mapping;

	public ReadOnlyMemory<T> GetBuffer()
	{
		MemoryGuard.EnsureValid(in paletteBuffer);
		return paletteBuffer;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public readonly byte Quantize(T color, out T match)
	{
		if (useFallback || color.Equals(default(T)))
			return (byte)fallback.FindNearest(color, out match);

		ref T paletteRef = ref MemoryMarshal.GetReference(paletteBuffer.Span);
		// The index is truncated to a byte and read through Unsafe.Add without a bounds check, so
		// palette indices must stay below 256 and inside the buffer.
		byte index = (byte)tree.GetIndex(color);
		match = Unsafe.Add(ref paletteRef, index);
		return index;
	}

	public void Dispose()
	{
		// The flag makes repeated Dispose calls no-ops.
		if (!disposed)
		{
			disposed = true;
			paletteOwner?.Dispose();
			paletteOwner = null;
			fallback?.Dispose();
			fallback = null;
		}
	}

	private sealed class NodeTree
	{
		private readonly int bitsPerChannel;
		private readonly OctreeNode root;
		/// <summary>
		/// Indexed by depth, each slot heads a linked list of inner nodes at that depth, chained
		/// through their Next field.
		/// </summary>
		private readonly OctreeNode[] children;
		private OctreeNode leaf;
		/// <summary>
		/// Together with leaf, this lets a run of identical colors skip the tree walk and add
		/// straight into the last leaf.
		/// </summary>
		private CompressedValue lastColor;
		private int count;

		public NodeTree(int bitsPerChannel)
		{
			this.bitsPerChannel = bitsPerChannel;
			SetLeafCount(0);
			children = new OctreeNode[9];
			root = new OctreeNode(0, this.bitsPerChannel, this);
			lastColor = default;
			leaf = null;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public int GetLeafCount()
			=> count;

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void SetLeafCount(int value)
			=> count = value;

		private OctreeNode[] Children
		{
			[MethodImpl(MethodImplOptions.AggressiveInlining)]
			get => children;
		}

		public void AddColor(CompressedValue color)
		{
			// leaf is null after a Reduce, because the cached leaf may have been merged into its
			// parent.
			if (lastColor.Equals(color) && leaf is not null)
			{
				leaf.Accumulate(ref color);
				return;
			}

			lastColor = color;
			root.Insert(ref color, bitsPerChannel, 0, this);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void ReduceTo(Span<T> palette, int colorCount, ref int index)
		{
			while (GetLeafCount() > colorCount)
				Reduce();

			root.WritePalette(palette, ref index);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public int GetIndex(T color)
		{
			CompressedValue rgb;
			Unsafe.SkipInit(out rgb);
			color.ToCompressedValue(ref rgb);
			return root.FindIndex(ref rgb, 0);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void SetCache(OctreeNode node)
			=> leaf = node;

		private void Reduce()
		{
			// The search starts at the deepest inner level and moves up. For example, with 8 bits,
			// leaves sit at depth 8 and depths 7 down to 0 hold inner nodes; the loop never goes
			// below the root's slot 0.
			int index = bitsPerChannel - 1;
			while (index > 0 && Children[index] == null)
				index--;

			OctreeNode node = Children[index];
			Children[index] = node.Next;
			// Merging n leaf children into one leaf lowers the count by n - 1, so merging 3
			// children lowers it by 2.
			SetLeafCount(GetLeafCount() - node.MergeChildren());
			leaf = null;
		}

		internal sealed class OctreeNode
		{
			private readonly OctreeNode? nextReducible;
			private readonly OctreeNode?[] children;
			private bool leaf;
			private int red;
			private int green;
			private int blue;
			private int pixelCount;
			private int paletteIndex;

			public OctreeNode(int bits, int maxBits, NodeTree quant)
			{
				// A node at maximum depth is a leaf and counts itself; any other node pushes
				// itself onto the front of its depth's reducible list.
				leaf = bits == maxBits;
				red = green = blue = 0;
				pixelCount = 0;

				if (leaf)
				{
					quant.SetLeafCount(quant.GetLeafCount() + 1);
					nextReducible = null;
					children = null;
					return;
				}

				nextReducible = quant.Children[bits];
				quant.Children[bits] = this;
				children = new OctreeNode[8];
			}

			public OctreeNode? Next
			{
				[MethodImpl(MethodImplOptions.AggressiveInlining)]
				get => nextReducible;
			}

			public void Insert(ref CompressedValue rgbCandidate, int maxBits, int bits, NodeTree quant)
			{
				if (leaf)
				{
					Accumulate(ref rgbCandidate);
					// Records this leaf so the next identical color goes straight to it.
					quant.SetCache(this);
				}
				else
				{
					int cindex = GetColorIndexAtByte(in rgbCandidate, bits);
					OctreeNode? node = children[cindex];
					if (node is null)
					{
						node = new(bits + 1, maxBits, quant);
						children[cindex] = node;
					}

					node.Insert(ref rgbCandidate, maxBits, bits + 1, quant);
				}
			}

			public int MergeChildren()
			{
				// The sums are rebuilt from the children, which become unreachable once their
				// slots are nulled.
				red = green = blue = 0;
				int nleafs = 0;

				for (int cindex = 0; cindex < 8; cindex++)
				{
					OctreeNode? child = children[cindex];
					if (child is not null)
					{
						red += child.red;
						green += child.green;
						blue += child.blue;
						pixelCount += child.pixelCount;
						nleafs++;
						children[cindex] = null;
					}
				}

				leaf = true;

				return nleafs - 1;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void WritePalette(Span<T> palette, ref int index)
			{
				if (leaf)
				{
					// Sums divided by pixel count give the mean; for example, red 600 over 3
					// pixels gives 200.
					Vector3 vector = Vector3.Clamp(
						new Vector3(red, green, blue) / pixelCount,
						Vector3.Zero, new(255));

					CompressedValue rgb = new((byte)vector.X, (byte)vector.Y, (byte)vector.Z, 255);

					T pixel;
					Unsafe.SkipInit(out pixel);
					pixel.FromCompressedValue(rgb);

					palette[index] = pixel;
					// The index is taken and then advanced, so leaves are numbered in depth-first
					// order, child 0 through 7.
					paletteIndex = index++;
				}
				else
				{
					for (int cindex = 0; cindex < 8; cindex++)
					{
						OctreeNode? child = children[cindex];
						child?.WritePalette(palette, ref index);
					}
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public int FindIndex(ref CompressedValue rgb, int bits)
			{
				if (leaf)
					return paletteIndex;

				int cindex = GetColorIndexAtByte(in rgb, bits);
				OctreeNode? node = children[cindex];

				if (node is not null)
					return node.FindIndex(ref rgb, bits + 1);

				// If the color's branch was never created, the other children are searched in
				// order. A child result of 0 is treated as no match, and 0 is returned when
				// nothing else is found.
				int index = 0;

				for (int i = 0; i < children.Length; i++)
				{
					node = children[i];
					if (node is not null)
					{
						int result = node.FindIndex(ref rgb, bits + 1);
						if (result != 0)
							return result;
					}
				}

				return index;
			}

			[MethodImpl(MethodImplOptions.AggressiveInlining)]
			private static int GetColorIndexAtByte(in CompressedValue rgb, int bits)
			{
				// Takes bit (7 - bits) of each channel; for example, at bits 0 with R 0x80, G 0x00
				// and B 0x80, the result is 1 | 0 | 4 = 5.
				int mask = 0b_1000_0000 >> bits;

				return
					((rgb.R & mask) >> (7 - bits)) |
					((rgb.G & mask) >> (7 - bits)) << 1 |
					((rgb.B & mask) >> (7 - bits)) << 2;
			}

			[MethodImpl(MethodImplOptions.AggressiveInlining)]
			public void Accumulate(ref CompressedValue rgb)
			{
				pixelCount++;
				red += rgb.R;
				green += rgb.G;
				blue += rgb.B;
			}
		}
	}
}
