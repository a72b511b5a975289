/*
 * Turns a span of 32-bit pixels into a list of literal, cache-index and copy tokens and keeps the
 * cheapest variant. EncodeBest runs each candidate strategy picked by a bit mask (runs against the
 * previous pixel or row, hash-chain matching, box-chain matching), lets CalculateBestCacheSize
 * choose a color cache size, rewrites literals through ApplyColorCache and compares histogram
 * costs. The winner may be refined by a trace-back pass, and ConvertDistances then turns its copy
 * distances into symbols. Tokens stay in pixel order, because several methods walk the token list
 * and the pixels together with one running pixel index.
 */
using System;
using System.Collections.Generic;

#nullable disable
internal static partial class DeflateEncoder
{
  /// <summary>
  /// bestRefs and workRefs are swapped, not copied, so callers must use the returned list;
  /// cacheBits enters as the largest cache size to try and leaves as the size picked for that list.
  /// </summary>
  public static acn EncodeBest(int width, int height, ReadOnlySpan<uint> pixels, int quality, int lz77TypesToTry, ref int cacheBits, MemoryPool memory, kda hashChain, acn bestRefs, acn workRefs)
  {
    int bestType = 0;
    kda boxChain = (kda) null;
    double bestCost = -1.0;
    adw costs = new adw();
    ValueStatistics statistics = new ValueStatistics();
    int cacheBitsInitial = cacheBits;
    // type walks the bits 1, 2, 4, ... and clears each one once tried, so the loop ends when the
    // mask is empty; a mask of 5 tries type 1, skips 2 and tries 4.
    int type = 1;
    while (lz77TypesToTry > 0)
    {
      int currentCacheBits = cacheBitsInitial;
      if ((lz77TypesToTry & type) != 0)
      {
        switch ((kl) type)
        {
          case kl.Lz77Rle:
            DeflateEncoder.BackwardReferencesRle(width, height, pixels, 0, workRefs);
            break;
          case kl.Lz77Standard:
            DeflateEncoder.BackwardReferencesLz77(width, height, pixels, 0, hashChain, workRefs);
            break;
          case kl.Lz77Box:
            boxChain = new kda(memory, width * height);
            DeflateEncoder.BackwardReferencesLz77Box(width, height, pixels, 0, hashChain, boxChain, workRefs);
            break;
        }
        // Candidates are built without a cache, so the cache size is picked afterwards and applied
        // to the tokens before they are costed.
        currentCacheBits = DeflateEncoder.CalculateBestCacheSize(pixels, quality, workRefs, currentCacheBits);
        if (currentCacheBits > 0)
          DeflateEncoder.ApplyColorCache(pixels, currentCacheBits, workRefs);
        ahm histogram = new ahm(workRefs, currentCacheBits);
        double cost = histogram.twt(costs, statistics);
        // The first candidate wins outright; later ones must be strictly cheaper, so a tie keeps
        // the lower type.
        if (bestType == 0 || cost < bestCost)
        {
          acn swap = workRefs;
          workRefs = bestRefs;
          bestRefs = swap;
          bestCost = cost;
          cacheBits = currentCacheBits;
          bestType = type;
        }
      }
      lz77TypesToTry &= ~type;
      type <<= 1;
    }
    // Only types 1 and 4 have a chain to reuse; the trace-back result in workRefs replaces the
    // winner only if strictly cheaper, and the pass is skipped below quality 25.
    if (bestType == 1 || bestType == 4)
    {
      if (quality >= 25)
      {
        kda chain = bestType == 1 ? hashChain : boxChain;
        DeflateEncoder.BackwardReferencesTraceBackwards(width, height, memory, pixels, cacheBits, chain, bestRefs, workRefs);
        ahm histogram = new ahm(workRefs, cacheBits);
        if (histogram.twt(costs, statistics) < bestCost)
          bestRefs = workRefs;
      }
    }
    DeflateEncoder.ConvertDistances(width, bestRefs);
    boxChain?.Dispose();
    return bestRefs;
  }

  /// <summary>
  /// Costs every cache size from 0 to maxBits in one pass over the tokens and returns the cheapest;
  /// cacheBitsMax may be at most 10, the last array index, and quality 25 or lower returns 0
  /// without counting.
  /// </summary>
  private static int CalculateBestCacheSize(ReadOnlySpan<uint> pixels, int quality, acn refs, int cacheBitsMax)
  {
    int maxBits = quality <= 25 ? 0 : cacheBitsMax;
    if (maxBits == 0)
      return 0;
    int pixelIndex = 0;
    fwi[] caches = new fwi[11];
    ahm[] histograms = new ahm[11];
    for (int index = 0; index <= 10; ++index)
    {
      histograms[index] = new ahm(index);
      caches[index] = new fwi();
      caches[index].bexr(index);
    }
    for (int i = 0; i < refs.ssa().Count; ++i)
    {
      cn token = refs.ssa()[i];
      if (token.mbo())
      {
        uint color = pixels[pixelIndex++];
        uint alpha = (color >> 24) & byte.MaxValue;
        uint red = (color >> 16) & byte.MaxValue;
        uint green = (color >> 8) & byte.MaxValue;
        uint blue = color & (uint) byte.MaxValue;
        // One hash serves all sizes: each right shift keeps the top bits for the next smaller
        // cache, so with maxBits 3 a key of 5 becomes 2 for two bits, then 1 for one bit.
        int key = fwi.bexx(color, 32 - maxBits);
        ++histograms[0].twj()[(int) blue];
        ++histograms[0].twl()[(int) green];
        ++histograms[0].twi()[(int) red];
        ++histograms[0].twk()[(int) alpha];
        for (int bits = maxBits; bits >= 1; --bits)
        {
          // A hit counts the cache symbol at 280 + key; a miss stores the color and counts its
          // four channels, as histogram 0 does for every literal.
          if (caches[bits].bext(key) == color)
          {
            ++histograms[bits].twl()[280 + key];
          }
          else
          {
            caches[bits].bexw((uint) key, color);
            ++histograms[bits].twj()[(int) blue];
            ++histograms[bits].twl()[(int) green];
            ++histograms[bits].twi()[(int) red];
            ++histograms[bits].twk()[(int) alpha];
          }
          key >>= 1;
        }
      }
      else
      {
        // Tokens from EncodeBest carry no cache indices, so this token is a copy: its length code
        // goes into every histogram and its pixels into every cache.
        int length = token.mbd();
        // The bit-flipped value can never equal the first pixel, so that pixel is always inserted;
        // later ones are inserted only when they differ from the one before.
        uint previous = pixels[pixelIndex] ^ uint.MaxValue;
        int extraBits = 0;
        int extraBitsValue = 0;
        int code = BitIndexer.avkx(length, ref extraBits, ref extraBitsValue);
        for (int bits = 0; bits <= maxBits; ++bits)
          ++histograms[bits].twl()[256 + code];
        int remaining;
        do
        {
          if (pixels[pixelIndex] != previous)
          {
            int key = fwi.bexx(pixels[pixelIndex], 32 - maxBits);
            for (int bits = maxBits; bits >= 1; --bits)
            {
              caches[bits].bexl()[key] = pixels[pixelIndex];
              key >>= 1;
            }
            previous = pixels[pixelIndex];
          }
          ++pixelIndex;
          remaining = length - 1;
          length = remaining;
        }
        while (remaining != 0);
      }
    }
    adw costs = new adw();
    ValueStatistics statistics = new ValueStatistics();
    // bits == 0 always replaces this start value; strict < then keeps the smaller size on equal
    // cost.
    double bestCost = 1.0000000150474662E+30;
    for (int bits = 0; bits <= maxBits; ++bits)
    {
      double cost = histograms[bits].twt(costs, statistics);
      if (bits == 0 || cost < bestCost)
      {
        bestCost = cost;
        cacheBitsMax = bits;
      }
    }
    return cacheBitsMax;
  }

  /// <summary>
  /// Packs the step lengths, read backward from the last pixel, into the tail of distances in
  /// forward order and returns their count: size 5 with distances[4] = 3, [1] = 1, [0] = 1 leaves
  /// 1, 1, 3 in slots 2 to 4 and returns 3. Each visited entry must be at least 1 or the loop never
  /// ends.
  /// </summary>
  private static int TraceBackwards(Span<ushort> distances, int size)
  {
    int count = 0;
    int position = size;
    for (int index = size - 1; index >= 0; index -= (int) distances[index])
    {
      ushort distance = distances[index];
      --position;
      ++count;
      distances[position] = distance;
    }
    return count;
  }

  /// <summary>
  /// Turns step lengths into tokens: 1 becomes a cache index or a literal, any other length a copy
  /// with the hash chain's offset at that position; the cache sees every emitted pixel in order.
  /// </summary>
  private static void FollowChosenPath(ReadOnlySpan<uint> pixels, int cacheBits, Span<ushort> path, int pathSize, kda hashChain, acn refs)
  {
    bool useCache = cacheBits > 0;
    fwi cache = new fwi();
    int position = 0;
    if (useCache)
      cache.bexr(cacheBits);
    refs.ssa().Clear();
    for (int index = 0; index < pathSize; ++index)
    {
      int length = (int) path[index];
      if (length != 1)
      {
        int offset = hashChain.cihh(position);
        refs.ssb(cn.mbj((uint) offset, (ushort) length));
        if (useCache)
        {
          for (int i = 0; i < length; ++i)
            cache.bexs(pixels[position + i]);
        }
        position += length;
      }
      else
      {
        cn token;
        int key = useCache ? cache.bexu(pixels[position]) : -1;
        if (key >= 0)
        {
          token = cn.mbh(key);
        }
        else
        {
          if (useCache)
            cache.bexs(pixels[position]);
          token = cn.mbi(pixels[position]);
        }
        refs.ssb(token);
        ++position;
      }
    }
  }

  /// <summary>
  /// Cost of reaching index with a one-pixel step is previousCost plus the cached-color cost times
  /// 0.68 or the literal cost times 0.82; it is stored with step 1 only if lower than the current
  /// entry, while a miss updates the cache either way.
  /// </summary>
  private static void AddSingleLiteralWithCost(ReadOnlySpan<uint> pixels, fwi cache, HuffmanTables costModel, int index, bool useCache, float previousCost, Span<float> costs, Span<ushort> distances)
  {
    double cost = (double) previousCost;
    uint color = pixels[index];
    int key = useCache ? cache.bexu(color) : -1;
    if (key >= 0)
    {
      cost += (double) costModel.GetIndexedValue((uint) key) * 0.68;
    }
    else
    {
      double multiplier = 0.82;
      if (useCache)
        cache.bexs(color);
      cost += (double) costModel.Lookup(color) * multiplier;
    }
    if ((double) costs[index] <= cost)
      return;
    costs[index] = (float) cost;
    distances[index] = (ushort) 1;
  }

  /// <summary>
  /// Greedy matching with look-ahead: a match of 4 or more may be shortened so the next token
  /// starts where a later match reaches farthest.
  /// </summary>
  private static void BackwardReferencesLz77(int width, int height, ReadOnlySpan<uint> pixels, int cacheBits, kda hashChain, acn refs)
  {
    int lastChecked = -1;
    bool useCache = cacheBits > 0;
    int pixelCount = width * height;
    fwi cache = new fwi();
    if (useCache)
      cache.bexr(cacheBits);
    refs.ssa().Clear();
    int position = 0;
    while (position < pixelCount)
    {
      int offset = hashChain.cihh(position);
      int length = hashChain.cihg(position);
      if (length >= 4)
      {
        int initialLength = length;
        int maxReach = 0;
        // Example: at position 0 with a match of 5, index 1 (no match) reaches 2 and gives length
        // 1, index 2 with a match of 10 reaches 12 and gives length 2; unless a later index passes
        // 12, two pixels are copied and the long match starts at 2.
        int end = position + initialLength >= pixelCount ? pixelCount - 1 : position + initialLength;
        lastChecked = position > lastChecked ? position : lastChecked;
        for (int index = lastChecked + 1; index <= end; ++index)
        {
          int candidateLength = hashChain.cihg(index);
          int reach = index + (candidateLength >= 4 ? candidateLength : 1);
          if (reach > maxReach)
          {
            length = index - position;
            maxReach = reach;
            if (maxReach >= pixelCount)
              break;
          }
        }
      }
      else
      {
        length = 1;
      }
      if (length == 1)
      {
        DeflateEncoder.AddSingleLiteral(pixels[position], useCache, cache, refs);
      }
      else
      {
        refs.ssb(cn.mbj((uint) offset, (ushort) length));
        if (useCache)
        {
          for (int index = position; index < position + length; ++index)
            cache.bexs(pixels[index]);
        }
      }
      position += length;
    }
  }

  /// <summary>
  /// After a literal first pixel, a run against the previous pixel competes with a run against the
  /// pixel one row up; the longer wins if it is at least 4, the previous pixel wins ties, and
  /// otherwise one literal is emitted.
  /// </summary>
  private static void BackwardReferencesRle(int width, int height, ReadOnlySpan<uint> pixels, int cacheBits, acn refs)
  {
    int pixelCount = width * height;
    bool useCache = cacheBits > 0;
    fwi cache = new fwi();
    if (useCache)
      cache.bexr(cacheBits);
    refs.ssa().Clear();
    DeflateEncoder.AddSingleLiteral(pixels[0], useCache, cache, refs);
    int position = 1;
    while (position < pixelCount)
    {
      int maxLength = BitIndexer.avkv(pixelCount - position);
      int rleLength = BitIndexer.avkt(pixels.Slice(position), pixels.Slice(position - 1), 0, maxLength);
      int previousRowLength = position < width ? 0 : BitIndexer.avkt(pixels.Slice(position), pixels.Slice(position - width), 0, maxLength);
      if (rleLength >= previousRowLength && rleLength >= 4)
      {
        refs.ssb(cn.mbj(1U, (ushort) rleLength));
        position += rleLength;
      }
      else if (previousRowLength >= 4)
      {
        refs.ssb(cn.mbj((uint) width, (ushort) previousRowLength));
        if (useCache)
        {
          for (int index = 0; index < previousRowLength; ++index)
            cache.bexs(pixels[position + index]);
        }
        position += previousRowLength;
      }
      else
      {
        DeflateEncoder.AddSingleLiteral(pixels[position], useCache, cache, refs);
        ++position;
      }
    }
  }

  /// <summary>
  /// Rewrites cached literals as cache-index tokens of length 1 and feeds copied pixels into the
  /// cache, in token order, so pixelIndex stays aligned with the pixels.
  /// </summary>
  private static void ApplyColorCache(ReadOnlySpan<uint> pixels, int cacheBits, acn refs)
  {
    int pixelIndex = 0;
    fwi cache = new fwi();
    cache.bexr(cacheBits);
    for (int index = 0; index < refs.ssa().Count; ++index)
    {
      cn token = refs.ssa()[index];
      if (token.mbo())
      {
        uint color = token.mbf();
        int key = cache.bexu(color);
        if (key >= 0)
        {
          token.mbc(DeltaOpcode.CacheIdx);
          token.mbg((uint) key);
          token.mbe((ushort) 1);
        }
        else
        {
          cache.bexs(color);
        }
        ++pixelIndex;
      }
      else
      {
        for (int i = 0; i < token.mbd(); ++i)
          cache.bexs(pixels[pixelIndex++]);
      }
    }
  }

  /// <summary>
  /// Only copy tokens change: each raw distance is replaced by its GetDistanceSymbol code.
  /// </summary>
  private static void ConvertDistances(int width, acn refs)
  {
    using (List<cn>.Enumerator enumerator = refs.ssa().GetEnumerator())
    {
      while (enumerator.MoveNext())
      {
        if (enumerator.Current.mbq())
        {
          int distance = (int) enumerator.Current.mbf();
          int symbol = DeflateEncoder.GetDistanceSymbol(width, distance);
          enumerator.Current.mbg((uint) symbol);
        }
      }
    }
  }

  /// <summary>
  /// Direct-mapped cache: a slot already holding this color yields a cache token; otherwise the
  /// slot is overwritten and a literal is emitted.
  /// </summary>
  private static void AddSingleLiteral(uint color, bool useCache, fwi cache, acn refs)
  {
    cn token;
    if (useCache)
    {
      int key = cache.bexv(color);
      if (cache.bext(key) == color)
      {
        token = cn.mbh(key);
      }
      else
      {
        token = cn.mbi(color);
        cache.bexw((uint) key, color);
      }
    }
    else
    {
      token = cn.mbi(color);
    }
    refs.ssb(token);
  }

  /// <summary>
  /// Close offsets map through bxgr to a code plus 1, others to distance + 120. Width 100: distance
  /// 100 (row 1, column 0) gives bxgr[24] + 1, 199 (row 1, column 99) gives bxgr[41] + 1, and 1000
  /// (row 10) gives 1120.
  /// </summary>
  public static int GetDistanceSymbol(int width, int distance)
  {
    int row = distance / width;
    int column = distance - row * width;
    return column <= 8 && row < 8 ? (int) CoefficientTables.bxgr[row * 16 + 8 - column] + 1 : (column <= width - 8 || row >= 7 ? distance + 120 : (int) CoefficientTables.bxgr[(row + 1) * 16 + 8 + (width - column)] + 1);
  }
}
