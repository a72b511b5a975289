/*
 * ColorQuantizer builds a palette with an octree and then maps colors to palette entries. Insert
 * routes each sample down the tree by one bit per channel per level. Leaves at maxDepth sum the
 * channel values and count the samples that reach them. Emit first merges nodes until the leaf
 * count is at most colorCount, then writes one averaged color per leaf and records that leaf's
 * palette index. FindIndex follows the same bit path to a leaf and returns its index. The root
 * also caches the most recent leaf so that a run of identical samples skips the descent.
 */
using System;
using System.Diagnostics;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>
/// Octree color quantizer.
/// </summary>
internal partial struct ColorQuantizer<T0> : IDisposable where T0 : unmanaged, IPixel<T0> {
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public readonly FontMetrics3 Owner => auwg;

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public readonly Point2 Options => auwh;

  /// <summary>
  /// eqx.aswe is called on the palette memory before it is handed out.
  /// </summary>
  public ReadOnlyMemory<T0> AsMemory() {
    eqx.aswe(in auwc);
    return auwc;
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public readonly byte TryGetIndex(T0 color, out T0 match) {
    if (auwe || color.Equals(default)) {
      return (byte)auwd.afns(color, out match);
    }

    ref var first = ref MemoryMarshal.GetReference(auwc.Span);
    // The octree index is used without a bounds check to read the matching palette entry.
    var index = (byte)auwa.FindIndex(color);
    match = Unsafe.Add(ref first, index);
    return index;
  }

  /// <summary>
  /// auwf makes repeated calls no-ops. Both members are nulled after disposal so they cannot be
  /// used again.
  /// </summary>
  public void Dispose() {
    if (!auwf) {
      auwf = true;
      auwb?.Dispose();
      auwb = null;
      auwd?.Dispose();
      auwd = null;
    }
  }

  private sealed partial class OctreeRoot {
    /// <summary>
    /// The level lists must exist before the root node is built, because the node constructor
    /// registers itself in them. The array has slots for levels 0 through 8.
    /// </summary>
    public OctreeRoot(int maxDepth) {
      auwj = maxDepth;
      SetDepth(0);
      auwn = new ColorQuantizer<T0>.OctreeRoot.OctreeNode[9];
      auwi = new ColorQuantizer<T0>.OctreeRoot.OctreeNode(0, auwj, this);
      auwl = default;
      auwk = null;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public int GetDepth() {
      return auwm;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void SetDepth(int depth) {
      auwm = depth;
    }

    private ColorQuantizer<T0>.OctreeRoot.OctreeNode[] ReducibleNodes {
      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      get => auwn;
    }

    /// <summary>
    /// A sample that differs from the previous one always descends the tree. A repeat goes straight
    /// into the cached leaf when one is set, and descends again after a Reduce has cleared the
    /// cache.
    /// </summary>
    public void Insert(Sample sample) {
      if (!auwl.Equals(sample)) {
        auwl = sample;
        auwi.Add(ref sample, auwj, 0, this);
        return;
      }

      if (auwk is not null) {
        auwk.Accumulate(ref sample);
        return;
      }

      auwl = sample;
      auwi.Add(ref sample, auwj, 0, this);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Emit(Span<T0> palette, int colorCount, ref int index) {
      // Merging continues until the leaf count is no larger than colorCount. Only then are the
      // leaves written to the palette.
      while (GetDepth() > colorCount) {
        Reduce();
      }

      auwi.Emit(palette, ref index);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public int FindIndex(T0 color) {
      Unsafe.SkipInit(out Sample sample);
      color.__n640363e51c867d14558a4641(ref sample);
      return auwi.FindIndex(ref sample, 0);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void SetOverride(ColorQuantizer<T0>.OctreeRoot.OctreeNode node) {
      auwk = node;
    }

    /// <summary>
    /// The reduction takes the deepest level that has a reducible node, stopping at level 0. It
    /// pops that node from its list and lowers the leaf count by MergeChildren's result.
    /// </summary>
    private void Reduce() {
      var level = auwj - 1;
      for (; (level > 0) && (ReducibleNodes[level] is null); level--) {
      }

      var reducible = ReducibleNodes[level];
      ReducibleNodes[level] = reducible.Next;
      SetDepth(GetDepth() - reducible.MergeChildren());
      // The cached leaf may have just been merged away, so it is cleared to keep later repeats
      // from accumulating into a node that is no longer in the tree.
      auwk = null;
    }

    internal sealed partial class OctreeNode {
      /// <summary>
      /// Interior nodes are pushed onto the front of their level's list, which gives Reduce the
      /// most recently created node at that level first.
      /// </summary>
      public OctreeNode(int level, int maxDepth, ColorQuantizer<T0>.OctreeRoot root) {
        auwx = level == maxDepth;

        auwz = auxa = auxb = 0;
        auwy = 0;

        if (auwx) {
          root.SetDepth(root.GetDepth() + 1);
          auxd = null;
          auww = null;
        } else {
          auxd = root.ReducibleNodes[level];
          root.ReducibleNodes[level] = this;
          auww = new ColorQuantizer<T0>.OctreeRoot.OctreeNode[8];
        }
      }

      public ColorQuantizer<T0>.OctreeRoot.OctreeNode Next {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        get => auxd;
      }

      public void Add(ref Sample sample, int maxDepth, int level, ColorQuantizer<T0>.OctreeRoot root) {
        if (auwx) {
          Accumulate(ref sample);
          root.SetOverride(this);
          return;
        }

        var childIndex = GetChildIndex(ref sample, level);
        var child = auww[childIndex];
        if (child is null) {
          child = new ColorQuantizer<T0>.OctreeRoot.OctreeNode(level + 1, maxDepth, root);
          auww[childIndex] = child;
        }

        child.Add(ref sample, maxDepth, level + 1, root);
      }

      /// <summary>
      /// The children's sums and counts move into this node, the child slots are emptied, and the
      /// node becomes a leaf. The return value is the net change in leaves: for example, merging 3
      /// children removes 3 leaves and adds 1, so it returns 2.
      /// </summary>
      public int MergeChildren() {
        auwz = auxa = auxb = 0;
        var childCount = 0;

        for (var i = 0; i < 8; i++) {
          var child = auww[i];
          if (child is not null) {
            auwz += child.auwz;
            auxa += child.auxa;
            auxb += child.auxb;
            auwy += child.auwy;
            childCount++;
            auww[i] = null;
          }
        }

        auwx = true;
        return childCount - 1;
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public void Emit(Span<T0> palette, ref int index) {
        if (auwx) {
          // Each channel's average is its sum divided by the sample count, clamped to 0–255. For
          // example, samples (10,20,30) and (20,40,50) give sums (30,60,80) and an average of
          // (15,30,40). Alpha is always set to 255.
          var average = Vector3.Clamp(new Vector3(auwz, auxa, auxb) / auwy, Vector3.Zero,
            new Vector3(255));
          Unsafe.SkipInit(out T0 pixel);
          pixel.__n474b20f9a7c75a761820da0a(new Sample((byte)average.X, (byte)average.Y, (byte)average.Z, 255));
          palette[index] = pixel;
          // The palette slot is stored in the leaf so that FindIndex can return it later.
          auxc = index++;
          return;
        }

        for (var i = 0; i < 8; i++) {
          auww[i]?.Emit(palette, ref index);
        }
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public int FindIndex(ref Sample sample, int level) {
        if (auwx) {
          return auxc;
        }

        var childIndex = GetChildIndex(ref sample, level);
        var child = auww[childIndex];
        var result = 0;
        if (child is not null) {
          result = child.FindIndex(ref sample, level + 1);
        } else {
          // When the exact branch is missing, the children are searched in order and the first
          // nonzero index is returned. A result of 0 counts as not found, so it also falls back to
          // 0.
          for (var i = 0; i < auww.Length; i++) {
            child = auww[i];
            if (child is not null) {
              var found = child.FindIndex(ref sample, level + 1);
              if (found is not 0) {
                return found;
              }
            }
          }
        }

        return result;
      }

      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      private static int GetChildIndex(ref Sample sample, int level) {
        // One bit per channel, taken from position 7 - level, forms the 3-bit child index: bwtg
        // gives bit 0, bwth bit 1, bwti bit 2. For example, at level 0 the sample (200,100,255)
        // has top bits 1, 0, 1, giving index 5.
        var shift = 7 - level;
        var mask = (byte)(1 << shift);
        return ((sample.bwtg & mask) >> shift) | ((sample.bwth & mask) >> shift << 1) |
               ((sample.bwti & mask) >> shift << 2);
      }

      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      public void Accumulate(ref Sample sample) {
        auwy++;
        auwz += sample.bwtg;
        auxa += sample.bwth;
        auxb += sample.bwti;
      }
    }
  }
}
