/*
 * Quantizes colors with an octree and maps pixels back to byte palette indices. Colors are added
 * to the nested Octree, each one walking down from the root by one bit per channel per level.
 * BuildPalette merges the deepest reducible nodes until no more leaves remain than the requested
 * count, then writes one averaged color per leaf. GetPaletteIndex walks the same bit path to a
 * pixel's leaf and reads the palette entry at that leaf's index. The outer struct also holds the
 * palette memory and two disposable members.
 */
using System;
using System.Diagnostics;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal partial struct ColorOctree<TPixel> : IDisposable where TPixel : unmanaged, IPixel<TPixel>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly ImageCache Options => avso;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly ResampleSettings Context => avsp;

    public ReadOnlyMemory<TPixel> GetPixels()
    {
        fgz.axko<TPixel>(in avsk);
        return avsk;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public readonly byte GetPaletteIndex(TPixel pixel, out TPixel match)
    {
        // Pixels equal to default(TPixel), or any pixel when avsm is set, are resolved by
        // avsl.adqs instead of the octree lookup.
        if (avsm || pixel.Equals(default(TPixel)))
        {
            return (byte)avsl.adqs(pixel, out match);
        }

        // Unsafe.Add does no bounds check, so the index from avsi must lie inside avsk; the cast
        // to byte keeps only the low 8 bits of that index.
        ref TPixel palette = ref MemoryMarshal.GetReference(avsk.Span);
        byte index = (byte)avsi.GetIndex(pixel);
        match = Unsafe.Add(ref palette, index);
        return index;
    }

    public void Dispose()
    {
        // The avsn flag makes repeated Dispose calls do nothing.
        if (!avsn)
        {
            avsn = true;
            avsj?.Dispose();
            avsj = null;
            avsl?.Dispose();
            avsl = null;
        }
    }

    /// <summary>
    /// Leaves hold running channel sums and a pixel count. Every non-leaf node is chained into
    /// reducibleNodes by its level, so Reduce can find the deepest ones first.
    /// </summary>
    private sealed class Octree
    {
        private readonly int maxDepth;
        private readonly Node[] reducibleNodes;
        private readonly Node root;
        private ColorData lastColor;
        private Node lastLeaf;
        private int leafCount;

        public Octree(int maxDepth)
        {
            this.maxDepth = maxDepth;
            SetLeafCount(0);
            // Nine list heads cover levels 0 to 8.
            reducibleNodes = new Node[9];
            root = new Node(0, this.maxDepth, this);
            lastColor = default;
            lastLeaf = null;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public int GetLeafCount()
        {
            return leafCount;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void SetLeafCount(int value)
        {
            leafCount = value;
        }

        private Node[] ReducibleNodes
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get => reducibleNodes;
        }

        public void AddColor(ColorData color)
        {
            // Consecutive equal colors skip the tree walk by incrementing the leaf reached last
            // time. lastLeaf is null before the first add and after every Reduce, so in that case
            // the color still goes through root. Because lastColor starts as default, a first
            // color equal to default takes that branch.
            if (lastColor.Equals(color))
            {
                if (lastLeaf == null)
                {
                    lastColor = color;
                    root.Add(ref color, maxDepth, 0, this);
                    return;
                }

                lastLeaf.Increment(ref color);
                return;
            }

            lastColor = color;
            root.Add(ref color, maxDepth, 0, this);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void BuildPalette(Span<TPixel> palette, int colorCount, ref int index)
        {
            // Each Reduce lowers leafCount by the merged child count minus one, so the loop stops
            // once leafCount is at most colorCount. A tree that already has few enough leaves is
            // not reduced.
            while (GetLeafCount() > colorCount)
            {
                Reduce();
            }

            // index starts at the caller's value and advances by one per leaf, visiting children 0
            // to 7 at each level.
            root.BuildPalette(palette, ref index);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public int GetIndex(TPixel pixel)
        {
            // SkipInit leaves color uninitialized, so the conversion call must write every field
            // before the lookup reads it.
            Unsafe.SkipInit(out ColorData color);
            pixel.__n022af81b8dc2956fce751e4a(ref color);
            return root.GetPaletteIndex(ref color, 0);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void SetLastLeaf(Node leaf)
        {
            lastLeaf = leaf;
        }

        private void Reduce()
        {
            // Searches from the level just above the leaves toward the root for the deepest level
            // that still has a reducible node. If nothing deeper remains it falls back to level 0,
            // where the root was registered.
            int level = maxDepth - 1;
            while (level > 0 && ReducibleNodes[level] == null)
            {
                level--;
            }

            Node node = ReducibleNodes[level];
            // The node is unlinked from its level's list before merging, so it is not picked
            // again.
            ReducibleNodes[level] = node.NextReducible;
            SetLeafCount(GetLeafCount() - node.Reduce());
            // Clearing lastLeaf keeps AddColor from incrementing a leaf that may have just been
            // merged away.
            lastLeaf = null;
        }

        internal sealed class Node
        {
            private readonly Node[] children;
            private readonly Node nextReducible;
            private bool isLeaf;
            private int pixelCount;
            private int red;
            private int green;
            private int blue;
            private int paletteIndex;

            public Node(int level, int maxDepth, Octree octree)
            {
                // A node created at maxDepth is a leaf and counts toward the octree's leaves. Any
                // other node is pushed onto the front of its level's reducible list and gets eight
                // child slots.
                isLeaf = level == maxDepth;
                red = green = blue = 0;
                pixelCount = 0;

                if (isLeaf)
                {
                    octree.SetLeafCount(octree.GetLeafCount() + 1);
                    nextReducible = null;
                    children = null;
                    return;
                }

                nextReducible = octree.ReducibleNodes[level];
                octree.ReducibleNodes[level] = this;
                children = new Node[8];
            }

            public Node NextReducible
            {
                [MethodImpl(MethodImplOptions.AggressiveInlining)]
                get => nextReducible;
            }

            public void Add(ref ColorData color, int maxDepth, int level, Octree octree)
            {
                if (isLeaf)
                {
                    Increment(ref color);
                    octree.SetLastLeaf(this);
                    return;
                }

                int index = GetChildIndex(ref color, level);
                Node child = children[index];
                if (child == null)
                {
                    child = new Node(level + 1, maxDepth, octree);
                    children[index] = child;
                }

                child.Add(ref color, maxDepth, level + 1, octree);
            }

            /// <summary>
            /// Folds every existing child's sums and pixel count into this node, drops the children
            /// and makes the node a leaf. The return value is the net loss of leaves: with 3
            /// children, 3 leaves become 1, so 2 is returned and subtracted from leafCount.
            /// </summary>
            public int Reduce()
            {
                red = green = blue = 0;
                int childCount = 0;

                for (int i = 0; i < 8; i++)
                {
                    Node child = children[i];
                    if (child != null)
                    {
                        red += child.red;
                        green += child.green;
                        blue += child.blue;
                        pixelCount += child.pixelCount;
                        childCount++;
                        children[i] = null;
                    }
                }

                isLeaf = true;
                return childCount - 1;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void BuildPalette(Span<TPixel> palette, ref int index)
            {
                if (isLeaf)
                {
                    // The leaf color is the per-channel mean, clamped to 0..255 and given alpha
                    // 255. For example, sums of 600, 300 and 90 over 3 pixels give (200, 100, 30).
                    Vector3 average = Vector3.Clamp(new Vector3(red, green, blue) / pixelCount, Vector3.Zero, new Vector3(255f));
                    Unsafe.SkipInit(out TPixel pixel);
                    pixel.__n2a96523764a9711c99c3b744(new ColorData((byte)average.X, (byte)average.Y, (byte)average.Z, 255));
                    palette[index] = pixel;
                    // The assigned index is kept so GetPaletteIndex can return it for any color
                    // that reaches this leaf.
                    paletteIndex = index++;
                    return;
                }

                for (int i = 0; i < 8; i++)
                {
                    children[i]?.BuildPalette(palette, ref index);
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public int GetPaletteIndex(ref ColorData color, int level)
            {
                if (isLeaf)
                {
                    return paletteIndex;
                }

                Node child = children[GetChildIndex(ref color, level)];
                if (child != null)
                {
                    return child.GetPaletteIndex(ref color, level + 1);
                }

                // When the color's own branch is empty, the first other child that returns a
                // nonzero index is used. 0 also means not found here, so a subtree whose leaf
                // holds index 0 is passed over, and 0 is returned if nothing else matches.
                for (int i = 0; i < children.Length; i++)
                {
                    child = children[i];
                    if (child != null)
                    {
                        int index = child.GetPaletteIndex(ref color, level + 1);
                        if (index != 0)
                        {
                            return index;
                        }
                    }
                }

                return 0;
            }

            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            private static int GetChildIndex(ref ColorData color, int level)
            {
                // Takes bit (7 - level) of each channel and packs it as bbvx to bit 0, bbvy to bit
                // 1 and bbvz to bit 2. At level 0 with channels 200, 100 and 255 the top bits are
                // 1, 0 and 1, which selects child 5.
                int shift = 7 - level;
                byte mask = (byte)(1 << shift);
                return (color.bbvx & mask) >> shift
                    | (color.bbvy & mask) >> shift << 1
                    | (color.bbvz & mask) >> shift << 2;
            }

            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public void Increment(ref ColorData color)
            {
                pixelCount++;
                red += color.bbvx;
                green += color.bbvy;
                blue += color.bbvz;
            }
        }
    }
}
